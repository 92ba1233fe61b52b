using System;
using System.Collections.Generic;
using System.Reflection;

namespace RalvoNia
{
    /// <summary>
    /// Hands out the pages of the plug-in by navigation key: each is created on its first request
    /// and the same object is returned after, since a control has one parent.
    /// </summary>
    public class NavigationManager
    {
        private static NavigationManager _Instance = new NavigationManager();

        private GUIConfiguration _Configuration;
        private Assembly _PluginAssembly;
        private Dictionary<string, object> _Pages = new Dictionary<string, object>();

        public static NavigationManager Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// Called once at start, before any page is asked for.
        /// </summary>
        public void Initialize(GUIConfiguration configuration, Assembly pluginAssembly)
        {
            _Configuration = configuration;
            _PluginAssembly = pluginAssembly;
        }

        /// <summary>
        /// Null for a key the configuration lacks.
        /// </summary>
        public object GetNavigationObject(string key)
        {
            string typeName = _Configuration.GetPageTypeName(key);
            if (typeName == null)
            {
                return null;
            }

            object page;
            if (!_Pages.TryGetValue(key, out page))
            {
                page = Activator.CreateInstance(_PluginAssembly.GetType(typeName, true));
                _Pages[key] = page;
            }
            return page;
        }
    }
}
