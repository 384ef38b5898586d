using UnityEngine;

/// <summary>
/// Locks a serialized field in the inspector while playing.
/// </summary>
public class NotEditableInPlaymodeAttribute : PropertyAttribute
{
}
