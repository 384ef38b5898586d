// Stand-in for UnityEngine.Material and Shader (Unity engine): properties kept in a table, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, object> m_Props = new Dictionary<int, object>();

        /// <summary>
        /// The shader is dropped and this stub keeps no shader property, while Unity's Material
        /// holds its shader and exposes it.
        /// </summary>
        public Material(Shader shader) { }
        public Material(Material source)
        {
            name = source.name;
            m_Props = new Dictionary<int, object>(source.m_Props);
        }

        public Color color { get => Get<Color>("_Color"); set => SetColor("_Color", value); }

        T Get<T>(string name) => m_Props.TryGetValue(Shader.PropertyToID(name), out var v) && v is T t ? t : default;
        void Set(string name, object value) => m_Props[Shader.PropertyToID(name)] = value;
        public void SetFloat(string name, float value) => Set(name, value);
        public void SetFloat(int id, float value) => m_Props[id] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetInt(string name, int value) => SetFloat(name, value);
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetColor(string name, Color value) => Set(name, value);
        // Arrays are copied in and out, as Unity does.
        public void SetVectorArray(string name, Vector4[] values) => Set(name, values.Clone());
        public Vector4[] GetVectorArray(string name) => (Vector4[])Get<Vector4[]>(name)?.Clone();
        public void SetColorArray(string name, Color[] values) => Set(name, values.Clone());
        public Color[] GetColorArray(string name) => (Color[])Get<Color[]>(name)?.Clone();
    }
}
