// Stand-in for UnityEngine.Resources and TextAsset (Unity engine): files under Resources/ beside the build output.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        /// <summary>
        /// The constructor is internal, so only Resources.Load makes a TextAsset here; Unity's
        /// TextAsset(string) constructor is public.
        /// </summary>
        internal TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        // A .prefab file loads as a blank prefab named after it; any other file as a TextAsset.
        public static T Load<T>(string path) where T : Object
        {
            Type type = typeof(T);
            string key = type.FullName + ":" + path;
            Object found;
            if (s_Loaded.TryGetValue(key, out found) && found) return found as T;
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
                else if (type.IsAssignableFrom(typeof(TextAsset))) asset = new TextAsset(File.ReadAllText(file)) { name = name };
                if (asset != null) return (s_Loaded[key] = asset) as T;
            }
            return null;
        }

        internal static void Reset() { s_Loaded.Clear(); }
    }
}
