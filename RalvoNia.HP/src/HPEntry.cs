/*
 * Sets up the host window as borderless, fixed-size, centered and transparent, with a fixed title.
 * It builds the default GUI configuration from the UTF-8 bytes of the Navigation resource string
 * and takes the startup page from NavigationManager under "StartupPage". The resource,
 * command-line and splash hooks do nothing.
 */
using System.Windows;
using System.Windows.Media;
using TorneMex;
using Microsoft.Win32;
using System.Text;
using RalvoNia.HP.Properties;
namespace RalvoNia.HP
{
    public class HPEntry : IIDTGUIEntry
    {
        #region IIDTGUIEntry Members

        public void InitMainWindowStyle(Window window)
        {
            window.WindowStyle = WindowStyle.None;
            window.ResizeMode = ResizeMode.NoResize;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.Background = Brushes.Transparent;
            // WPF requires WindowStyle.None when AllowsTransparency is true and throws otherwise,
            // so the order above matters; both must be set before the window is shown.
            window.AllowsTransparency = true;
            window.Title = "HP Premier Sound";
        } 

        public void InitResource(Application app)
        { 
        }

        public GUIConfiguration InitDefaultGUIConfiguration()
        {
            return GUIConfiguration.FromBytes(Encoding.UTF8.GetBytes(Resources.Navigation));
        }

        public BaseLayout GetStartupPage()
        {
            // The as cast gives null when the object under "StartupPage" is not a BaseLayout.
            return NavigationManager.Instance.GetNavigationObject("StartupPage") as BaseLayout;
        }

        public void ProcessCommandLine(string[] args)
        { 
        }

        #endregion


        public void BeginSplash()
        {
        }

        public void EndSplash()
        {
        }
    }

}
