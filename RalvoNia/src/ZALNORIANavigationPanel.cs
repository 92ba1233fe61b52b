using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalvoNia
{
    /// <summary>
    /// A stack of ListBoxItem tabs of which one is selected. A click on a tab selects it before
    /// the handlers that the page sets on the panel run, so they read the new selection.
    /// </summary>
    public class ZALNORIANavigationPanel : StackPanel
    {
        private int _SelectedIndex = -1;

        static ZALNORIANavigationPanel()
        {
            EventManager.RegisterClassHandler(typeof(ZALNORIANavigationPanel), MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnTabMouseLeftButtonUp));
        }

        private static void OnTabMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ZALNORIANavigationPanel panel = (ZALNORIANavigationPanel)sender;
            ListBoxItem tab = e.Source as ListBoxItem;
            if (tab != null && panel.Children.Contains(tab))
            {
                panel.SelectedIndex = panel.Children.IndexOf(tab);
            }
        }

        /// <summary>
        /// -1 while no tab is selected.
        /// </summary>
        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                _SelectedIndex = value;
                for (int i = 0; i < Children.Count; i++)
                {
                    ListBoxItem tab = Children[i] as ListBoxItem;
                    if (tab != null)
                    {
                        tab.IsSelected = (i == value);
                    }
                }
            }
        }

        public object SelectedItem
        {
            get
            {
                if (_SelectedIndex < 0 || _SelectedIndex >= Children.Count)
                {
                    return null;
                }
                return Children[_SelectedIndex];
            }
        }
    }
}
