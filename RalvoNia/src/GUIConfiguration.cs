using System;
using System.Collections.Generic;
using System.Text;

namespace RalvoNia
{
    /// <summary>
    /// A plug-in's navigation: which page type each key opens. The text has one "key=type" a
    /// line, the type named in full; other lines are skipped.
    /// </summary>
    public class GUIConfiguration
    {
        private Dictionary<string, string> _PageTypes = new Dictionary<string, string>();

        public static GUIConfiguration FromBytes(byte[] bytes)
        {
            GUIConfiguration configuration = new GUIConfiguration();
            foreach (string line in Encoding.UTF8.GetString(bytes).Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    configuration._PageTypes[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }
            return configuration;
        }

        /// <summary>
        /// The full name of the page type of a key, or null for a key the configuration lacks.
        /// </summary>
        public string GetPageTypeName(string key)
        {
            string typeName;
            if (key == null || !_PageTypes.TryGetValue(key, out typeName))
            {
                return null;
            }
            return typeName;
        }
    }
}
