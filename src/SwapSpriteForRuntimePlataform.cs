/*
 * On Awake, assigns the sprite property to the required SpriteRenderer, and that property returns
 * m_SpriteMobile on every platform.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SwapSpriteForRuntimePlataform : MonoBehaviour
{
    [SerializeField] private Sprite m_Sprite;
    [SerializeField] private Sprite m_SpriteMobile;
    private const bool m_TakeOther = false;

    public Sprite sprite {
        get {
            return m_SpriteMobile;
        }
    }

    private void Awake()
    {
        GetComponent<SpriteRenderer>().sprite = sprite;
    }
}
