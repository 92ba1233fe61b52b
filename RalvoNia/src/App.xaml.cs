using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace RalvoNia
{
    /// <summary>
    /// Loads the plug-in RalvoNia.HP.dll from the program's folder and shows its start page.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            Assembly plugin = Assembly.LoadFrom(Path.Combine(folder, "RalvoNia.HP.dll"));
            Type entryType = plugin.GetExportedTypes().First(t => typeof(IIDTGUIEntry).IsAssignableFrom(t) && !t.IsAbstract);
            IIDTGUIEntry entry = (IIDTGUIEntry)Activator.CreateInstance(entryType);

            entry.InitResource(this);
            NavigationManager.Instance.Initialize(entry.InitDefaultGUIConfiguration(), plugin);

            // The plug-in styles the window before it is shown, as AllowsTransparency can not
            // change after.
            Window window = new Window();
            window.SizeToContent = SizeToContent.WidthAndHeight;
            MainWindow = window;
            entry.InitMainWindowStyle(window);

            entry.ProcessCommandLine(e.Args);
            window.Content = entry.GetStartupPage();
            window.Show();
        }
    }
}
