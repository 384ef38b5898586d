using UnityEngine;

public enum NotEditableIn
{
    All,
    PlayMode,
    EditMode
}

/// <summary>
/// Locks a serialized field in the inspector for the given mode.
/// </summary>
public class NotEditableAttribute : PropertyAttribute
{
    public readonly NotEditableIn mode;

    public NotEditableAttribute(NotEditableIn mode)
    {
        this.mode = mode;
    }
}
