using UnityEngine;

public class ColorPallet : ScriptableObject
{
    public Color[] colors = new Color[0];

    /// <summary>
    /// Wraps around the array, so any index picks a colour.
    /// </summary>
    public Color Get(int index)
    {
        int n = colors.Length;
        return colors[(index % n + n) % n];
    }
}
