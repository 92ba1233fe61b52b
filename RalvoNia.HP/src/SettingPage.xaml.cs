/*
 * Builds the settings page markup. The tab list's selection handler has no body, so choosing a tab
 * runs no code here.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using TorneMex;

namespace RalvoNia.HP
{
    /// <summary>
    /// Interaction logic for SettingPage.xaml
    /// </summary>
    public partial class SettingPage : UserControl
    {
        public SettingPage()
        {
            InitializeComponent();
        }

        private void tabListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
