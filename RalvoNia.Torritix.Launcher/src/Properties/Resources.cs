using System.Drawing;

namespace RalvoNia.Torritix.Launcher.Properties
{
    /// <summary>
    /// Files embedded in the launcher.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The tray icon, a blank placeholder.
        /// </summary>
        internal static Icon PCAudio
        {
            get
            {
                return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("RalvoNia.Torritix.Launcher.Properties.PCAudio.ico"));
            }
        }
    }
}
