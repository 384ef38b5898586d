using System;
using UnityEngine;

/// <summary>
/// The level order, read from Resources/Levels: one scene name a line.
/// </summary>
public static class PackageDataHelper
{
    /// <summary>
    /// Gives the level after the given one; false when it is the last or not in the list.
    /// </summary>
    public static bool GetNextLevel(string level, out string next)
    {
        next = null;
        var asset = Resources.Load<TextAsset>("Levels");
        if (!asset)
            return false;
        string[] levels = asset.text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        int index = Array.FindIndex(levels, l => l == level);
        if (index < 0 || index + 1 >= levels.Length)
            return false;
        next = levels[index + 1];
        return true;
    }
}
