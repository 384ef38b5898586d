// Stand-in for UnityEngine.Camera (Unity engine): projection maths and a Render that clears its target.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_Depth;
        [SerializeField] Color m_BackGroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
        [SerializeField] RenderTexture m_TargetTexture;

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public float depth { get => m_Depth; set => m_Depth = value; }
        public Color backgroundColor { get => m_BackGroundColor; set => m_BackGroundColor = value; }
        public RenderTexture targetTexture { get => m_TargetTexture; set => m_TargetTexture = value; }
        /// <summary>
        /// Private here; Unity's Camera exposes pixelWidth and pixelHeight as public properties.
        /// </summary>
        int pixelWidth => m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
        int pixelHeight => m_TargetTexture != null ? m_TargetTexture.height : Screen.height;
        /// <summary>
        /// Read-only here and always the ratio of the target or the screen; Unity's aspect can also
        /// be set.
        /// </summary>
        public float aspect => (float)pixelWidth / pixelHeight;

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // Draws nothing: the target is cleared to the background colour.
        public void Render()
        {
            if (m_TargetTexture == null) return;
            m_TargetTexture.Fill();
            System.Array.Fill(m_TargetTexture.m_Pixels, (Color32)m_BackGroundColor);
        }

        // position.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = m_Orthographic ? m_OrthographicSize : position.z * (float)System.Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3((position.x / pixelWidth * 2f - 1f) * h * aspect, (position.y / pixelHeight * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}
