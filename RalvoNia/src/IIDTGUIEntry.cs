using System.Windows;

namespace RalvoNia
{
    /// <summary>
    /// The entry of a plug-in. RalvoNia.exe calls it in this order: InitResource,
    /// InitDefaultGUIConfiguration, InitMainWindowStyle (before the window is shown),
    /// ProcessCommandLine, GetStartupPage.
    /// </summary>
    public interface IIDTGUIEntry
    {
        void InitMainWindowStyle(Window window);

        void InitResource(Application app);

        GUIConfiguration InitDefaultGUIConfiguration();

        BaseLayout GetStartupPage();

        void ProcessCommandLine(string[] args);
    }
}
