/*
 * Top-level layout whose navigation list swaps the content shown in a content control. Its
 * title-bar buttons minimize, close or drag the application's main window, and one opens the About
 * dialog as a modal child of that window.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Media.Animation;

namespace RalvoNia.HP
{
    /// <summary>
    /// Interaction logic for HPBeatsLayout.xaml
    /// </summary>
    public partial class HPBeatsLayout : BaseLayout
    {
        public HPBeatsLayout()
        {
            InitializeComponent();
            // Selecting index 0 makes the first navigation entry current, so its page is shown
            // once the selection handler runs.
            navigationListBox.SelectedIndex = 0;
        }
        private void navigationListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (navigationListBox.SelectedItem is NavigationListBoxItem)
            {
                NavigationListBoxItem item = navigationListBox.SelectedItem as NavigationListBoxItem;
                pageContentControl.Content = item.GetTargetContentByKey();
            }
        }

        private void minimax_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        private void close_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.Close();
        }

        /// <summary>
        /// DragMove needs the left button held down, which is why it is called from the button-down
        /// handler.
        /// </summary>
        private void BaseLayout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Application.Current.MainWindow.DragMove();
        }

        private void titleTextButton_Click(object sender, RoutedEventArgs e)
        {
            AboutWindow win = new AboutWindow();
            win.Owner = Application.Current.MainWindow;
            win.ShowDialog();
        }
    }
}
