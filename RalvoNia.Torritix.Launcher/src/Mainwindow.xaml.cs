/*
 * Shows a small device-picker window anchored to the bottom-right of the working area, together
 * with a tray icon whose menu can reopen the window or exit. When the window loads, it slides up
 * from the bottom edge over 800 ms. When that animation ends, the render-device list is bound and
 * a 30-second timer starts; if the timer elapses, the whole application shuts down. Choosing a
 * device starts RalvoNia.exe with that device's ID and exits. The window closes only when the
 * closed flag has been set first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Timers;
using TorneMex;
using Application = System.Windows.Application;
using ListBox = System.Windows.Controls.ListBox;
using RadioButton = System.Windows.Controls.RadioButton;

namespace RalvoNia.Torritix.Launcher
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private const double AUTO_HIDE_TIME_IN_MS = 30000d;

        private NotifyIcon notifyIcon;
        private bool closed = false;
        private System.Timers.Timer autoHideTimer;
        /// <summary>
        /// One converter instance is created once and shared by every window through this read-only
        /// property.
        /// </summary>
        public static SelectedDeviceConverter SelectedDeviceConverter => MainWindow.selectedDeviceConverter;
        private static SelectedDeviceConverter selectedDeviceConverter = new SelectedDeviceConverter();

        public MainWindow()
        {
            InitializeComponent();
            // Places the window 5 px in from the right edge of the working area, using the Width
            // already set by InitializeComponent.
            this.Left = SystemInformation.WorkingArea.Right - this.Width - 5;
            InitTray();
        }

        private void InitTray()
        {
            this.Visibility = Visibility.Hidden;
            notifyIcon = new NotifyIcon();
            notifyIcon.Text = "Torritix Audio By Fabrikam";
            notifyIcon.Icon = Properties.Resources.PCAudio;
            notifyIcon.Visible = true;
            notifyIcon.MouseClick += notifyIcon_MouseClick;
            notifyIcon.DoubleClick += notifyIcon_DoubleClick;

            System.Windows.Forms.MenuItem openItem = new System.Windows.Forms.MenuItem("Open");
            var exitItem = new System.Windows.Forms.MenuItem("Exit");
            openItem.Click += new EventHandler(open_Click);
            exitItem.Click += new EventHandler(exit_Click);
            notifyIcon.ContextMenu = new ContextMenu(new System.Windows.Forms.MenuItem[] { openItem, exitItem });
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void close_Click(object sender, RoutedEventArgs e)
        {
            closed = true;
            Close();
        }

        private void openTorritixAudio_Click(object sender, RoutedEventArgs e)
        {
            // Radio buttons are taken in visual order, and a button's position is used as the
            // index into RenderDevices.
            List<RadioButton> radioButtons = GUIHelper.FindChildren<RadioButton>(deviceListBox, "deviceRadioButton");
            if (radioButtons == null || radioButtons.Count == 0)
            {
                return;
            }

            ZALNORIADevice selectedDevice = null;
            int selectedIndex = 0;
            int x;
            // For example, if the third button is checked, selectedIndex is 2 and RenderDevices[2]
            // is chosen. If that index is past the end of the list, selectedDevice stays null and
            // the method returns.
            foreach (RadioButton radioButton in radioButtons)
            {
                // IsChecked is a nullable bool, and a null value is treated as unchecked.
                if (radioButton.IsChecked != null)
                {
                    if (radioButton.IsChecked.Value == true)
                    {
                        for (x = 0; x < ObjectProvider.Instance.ZALNORIADeviceEnumerator.RenderDevices.Count; x++)
                        {
                            if (x == selectedIndex)
                            {
                                selectedDevice = ObjectProvider.Instance.ZALNORIADeviceEnumerator.RenderDevices[x];
                            }
                        }
                    }
                }
                // Breaking before the increment keeps selectedIndex equal to the matched position.
                if (selectedDevice != null)
                {
                    break;
                }
                selectedIndex++;
            }

            if (selectedDevice == null)
            {
                return;
            }

            Assembly assembly = Assembly.GetExecutingAssembly();
            // RalvoNia.exe must sit in the same folder as this assembly. It receives the device
            // ID as its only argument, and the launcher then exits.
            string GUIExe = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(assembly.Location), "RalvoNia.exe");
            Process.Start(GUIExe, selectedDevice.DeviceID);
            Application.Current.Shutdown();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DoubleAnimation transition = new DoubleAnimation();
            transition.Completed += OnAnimationCompleted;
            transition.From = SystemInformation.WorkingArea.Bottom;
            // The slide ends 5 px above the bottom of the working area, which matches the 5 px
            // right margin set in the constructor.
            transition.To = SystemInformation.WorkingArea.Bottom - this.Height - 5;
            transition.Duration = new Duration(TimeSpan.FromMilliseconds(800d));
            this.BeginAnimation(MainWindow.TopProperty, transition);
        }

        private void OnAnimationCompleted(object sender, EventArgs e)
        {
            try
            {
                // If building the binding throws, the exception is ignored and the list is left
                // unbound.
                deviceListBox.SetBinding(ListBox.ItemsSourceProperty, BindingHelper.Instance.CreateRenderDevicesBinding());
            }
            catch (Exception)
            {
            }
            // Started even when the list could not be bound, so the launcher still goes away.
            StartAutoHideTimer();
        }

        private void notifyIcon_MouseClick(object sender, EventArgs e)
        {
        }

        private void notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            this.Visibility = Visibility.Visible;
        }

        private void open_Click(object sender, EventArgs e)
        {
            this.Visibility = Visibility.Visible;
        }

        private void exit_Click(object sender, EventArgs e)
        {
            closed = true;
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing is cancelled unless close_Click or exit_Click set closed first. The tray
            // icon is disposed only on a real close, so it does not remain in the tray after exit.
            e.Cancel = !closed;
            if (closed == true && notifyIcon != null)
            {
                notifyIcon.Dispose();
            }
        }

        private void StartAutoHideTimer()
        {
            // The timer is created only once, and later calls only restart the existing timer. The
            // interval of 30000 ms gives 30 seconds before shutdown.
            if (autoHideTimer == null)
            {
                autoHideTimer = new System.Timers.Timer();
                autoHideTimer.Interval = AUTO_HIDE_TIME_IN_MS;
                autoHideTimer.Elapsed += OnAutoHideTimer_Elapsed;
                autoHideTimer.Enabled = true;
            }
            autoHideTimer.Start();
        }

        private delegate void AutoHideDelegate();
        private void OnAutoHideTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread, so the work is sent to the window's dispatcher
            // and runs on the UI thread. Invoke waits until it finishes.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new AutoHideDelegate(SafeAutoHide));
        }

        /// <summary>
        /// Stops, disposes and clears the timer, then shuts down the application. Any exception is
        /// ignored.
        /// </summary>
        private void SafeAutoHide()
        {
            try
            {
                autoHideTimer.Stop();
                autoHideTimer.Dispose();
                autoHideTimer = null;

                App.Current.Shutdown();
            }
            catch (Exception)
            {
            }
        }
    }
}
