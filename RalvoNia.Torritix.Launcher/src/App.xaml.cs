/*
 * Reads the first command-line argument into the shared deviceId field, which stays empty when no
 * argument is given. It then looks for other processes with this process's name. If it finds any,
 * it brings each one that has a main window to the front and shuts this instance down, so only one
 * copy keeps running.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;

namespace RalvoNia.Torritix.Launcher
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public static string deviceId = string.Empty;

        const UInt32 SWP_NOSIZE = 0x0001;
        const UInt32 SWP_NOMOVE = 0x0002;
        const UInt32 SWP_SHOWWINDOW = 0x0040;
        const Int32 HWND_TOPMOST = -1;
        const Int32 HWND_NOTOPMOST = -2;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            if (e.Args != null && e.Args.Length > 0)
            {
                deviceId = e.Args[0];
            }

            Process currentProcess = Process.GetCurrentProcess();
            Process[] ps = Process.GetProcessesByName(currentProcess.ProcessName);
            // The list includes this process itself, so more than one entry means another instance
            // with the same name is running.
            if (ps.Length > 1)
            {
                foreach (Process p in ps)
                {
                    if (p.MainWindowHandle != IntPtr.Zero)
                    {
                        // Making the window topmost, activating it, then clearing topmost raises
                        // it above other windows without leaving it pinned there.
                        Win32API.SetWindowPos(p.MainWindowHandle, new IntPtr(HWND_TOPMOST),
                                      0, 0, 0, 0,
                                      SWP_SHOWWINDOW | SWP_NOSIZE | SWP_NOMOVE);
                        Win32API.SetActiveWindow(p.MainWindowHandle);

                        Win32API.SetWindowPos(p.MainWindowHandle, new IntPtr(HWND_NOTOPMOST),
                              0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);
                    }
                }
                Current.Shutdown();
            }
        }
    }
}
