// Stand-in for UnityEngine.Material and Shader (Unity engine): properties kept in a table, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        public static int PropertyToID(string name)
        {
            lock (s_Ids)
            {
                if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
                return id;
            }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, object> m_Props = new Dictionary<int, object>();

        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Props = new Dictionary<int, object>(source.m_Props);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        T Get<T>(int id) => m_Props.TryGetValue(id, out var v) && v is T t ? t : default;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int id, float value) => m_Props[id] = value;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int id) => Get<float>(id);
        public void SetInt(string name, int value) => SetFloat(name, value);
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int id, Color value) => m_Props[id] = value;
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int id) => Get<Color>(id);
        // Arrays are copied in and out, as Unity does.
        public void SetVectorArray(string name, Vector4[] values) => m_Props[Shader.PropertyToID(name)] = values.Clone();
        public Vector4[] GetVectorArray(string name) => (Vector4[])Get<Vector4[]>(Shader.PropertyToID(name))?.Clone();
        public void SetColorArray(string name, Color[] values) => m_Props[Shader.PropertyToID(name)] = values.Clone();
        public Color[] GetColorArray(string name) => (Color[])Get<Color[]>(Shader.PropertyToID(name))?.Clone();
    }
}
