using System;
using TorneMex;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Reflection;
using System.IO;

namespace RalvoNia.HP
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        /// <summary>
        /// Reads the first AssemblyCopyrightAttribute declared on the executing assembly, ignoring
        /// inherited ones, and falls back to an empty string when none is declared.
        /// </summary>
        private string Copyright
        {
            get
            {
                object[] attributes =
                   Assembly.GetExecutingAssembly().GetCustomAttributes(
                          typeof(AssemblyCopyrightAttribute), false);

                if (attributes.Length == 0)
                {
                    return "";
                }

                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        public AboutWindow()
        {
            InitializeComponent();

            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyName assemblyName = assembly.GetName();
            versionLabel.Text = assemblyName.Version.ToString();
            copyRightLable.Text = Copyright;

            // The file's creation time is read from disk. If that fails, the exception is
            // swallowed and the date and time labels keep their markup values.
            try
            {
                FileInfo fileInfo = new FileInfo(assembly.Location);
                DateTime dateTime = fileInfo.CreationTime;
                // Fields are zero-padded, so month 7 becomes 07 and a time of 9:05:03 becomes
                // 09:05:03.
                dateLabel.Text = String.Format("{0}.{1}.{2}",
                   dateTime.Date.Year.ToString("0000"),
                   dateTime.Date.Month.ToString("00"),
                   dateTime.Date.Day.ToString("00")
                   );
                timeLabel.Text = String.Format("{0}:{1}:{2}",
                   dateTime.Hour.ToString("00"),
                   dateTime.Minute.ToString("00"),
                   dateTime.Second.ToString("00")
                   );
            }
            catch
            {

            }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
