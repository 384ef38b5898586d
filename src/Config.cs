/*
 * The config text is parsed into a string table on the first lookup, and values are converted on
 * each request. A missing asset or key throws KeyNotFoundException.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Tuning values read once from Resources/Config, one "key=value" a line; "#" starts a comment.
/// </summary>
public static class Config
{
    static Dictionary<string, string> values;

    static string Look(string key)
    {
        if (values == null)
        {
            values = new Dictionary<string, string>();
            var asset = Resources.Load<TextAsset>("Config");
            if (!asset)
                throw new KeyNotFoundException("Resources/Config is missing");
            foreach (var raw in asset.text.Split('\n'))
            {
                string line = raw.Trim();
                // The line splits at its first '=', so "a=b=c" gives key a and value "b=c". A
                // repeated key keeps its last value.
                int eq = line.IndexOf('=');
                if (line.Length == 0 || line[0] == '#' || eq < 0)
                    continue;
                values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }
        string value;
        if (!values.TryGetValue(key, out value))
            throw new KeyNotFoundException("Config has no key " + key);
        return value;
    }

    public static float LookFloat(string key)
    {
        // InvariantCulture makes "0.5" parse as one half whatever the device locale is.
        return float.Parse(Look(key), CultureInfo.InvariantCulture);
    }

    public static bool LookBool(string key)
    {
        // This accepts true or false in any letter case and throws FormatException on anything
        // else, such as 1.
        return bool.Parse(Look(key));
    }
}
