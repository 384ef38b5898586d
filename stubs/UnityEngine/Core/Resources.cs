// Stand-in for UnityEngine.Resources and TextAsset (Unity engine): files under Resources/ beside the build output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text { get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        // A .prefab file loads as a blank prefab named after it; any other file as a TextAsset.
        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object found;
            if (s_Loaded.TryGetValue(key, out found) && found) return found;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            var options = new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive };
            foreach (string file in Directory.GetFiles(dir, name + ".*", options))
            {
                if (Path.GetFileNameWithoutExtension(file).Length != name.Length || file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                Object asset = null;
                if (file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase))
                {
                    if (type.IsAssignableFrom(typeof(GameObject))) asset = Engine.Prefab(name);
                }
                else if (type.IsAssignableFrom(typeof(TextAsset))) asset = new TextAsset(File.ReadAllBytes(file)) { name = name };
                if (asset != null) return s_Loaded[key] = asset;
            }
            return null;
        }

        internal static void Reset() { s_Loaded.Clear(); }
    }
}
