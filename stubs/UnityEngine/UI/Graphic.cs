// Stand-in for UnityEngine.UI Graphic, Image, RawImage, Text (Unity UI): keep what they show, draw nothing.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        public Color color { get => m_Color; set => m_Color = value; }
        /// <summary>
        /// An unset material gives null here; Unity's Graphic returns its default material instead.
        /// </summary>
        public Material material { get => m_Material; set => m_Material = value; }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public class RawImage : Graphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
