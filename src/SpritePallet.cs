using UnityEngine;

public class SpritePallet : ScriptableObject
{
    public Sprite[] sprites = new Sprite[0];

    /// <summary>
    /// Wraps around the array, so any index picks a sprite.
    /// </summary>
    public Sprite GetAt(int index)
    {
        int n = sprites.Length;
        return sprites[(index % n + n) % n];
    }
}
