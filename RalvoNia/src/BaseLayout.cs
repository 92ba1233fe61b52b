using System.Windows.Controls;

namespace RalvoNia
{
    /// <summary>
    /// The root of a plug-in's start page, which the main window shows.
    /// </summary>
    public class BaseLayout : UserControl
    {
    }
}
