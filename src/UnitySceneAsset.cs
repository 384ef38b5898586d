using System;

/// <summary>
/// A scene picked in the inspector, kept by name.
/// </summary>
[Serializable]
public class UnitySceneAsset
{
    public string name;
}
