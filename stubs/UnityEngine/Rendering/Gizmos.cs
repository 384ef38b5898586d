// Stand-in for UnityEngine.Gizmos (Unity engine): keeps colour and matrix, draws nothing (there is no editor view).
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.onReset += () => { color = Color.white; matrix = Matrix4x4.identity; };
    }
}
