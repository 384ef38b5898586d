// Stand-in for UnityEngine.ParticleSystem (Unity engine): main module settings, no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] Color m_StartColor = Color.white;

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            /// <summary>
            /// Read-only here; Unity's MainModule.duration can also be set.
            /// </summary>
            public float duration => m_System.m_Duration;
        }

        public MainModule main => new MainModule(this);
        public Color startColor { get => m_StartColor; set => m_StartColor = value; }
    }
}
