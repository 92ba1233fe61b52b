/*
 * A Button whose navigation key is a dependency property, so XAML can set or bind it.
 * GetTargetContentByKey returns NavigationManager's page for the key, created once and reused, or
 * null for an unconfigured key.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalvoNia
{
    /// <summary>
    /// A button that leads to the page of its NavigationTargetKey.
    /// </summary>
    public class NavigationButton : Button
    {
        /// <summary>
        /// NavigationListBoxItem shares this property through AddOwner.
        /// </summary>
        public static readonly DependencyProperty NavigationTargetKeyProperty =
            DependencyProperty.Register("NavigationTargetKey", typeof(string), typeof(NavigationButton));

        public string NavigationTargetKey
        {
            get { return (string)GetValue(NavigationTargetKeyProperty); }
            set { SetValue(NavigationTargetKeyProperty, value); }
        }

        public object GetTargetContentByKey()
        {
            return NavigationManager.Instance.GetNavigationObject(NavigationTargetKey);
        }
    }
}
