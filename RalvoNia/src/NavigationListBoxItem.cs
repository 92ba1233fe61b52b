/*
 * The ListBoxItem counterpart of NavigationButton. It has the same key property, and
 * GetTargetContentByKey returns NavigationManager's cached page or null for an unconfigured key.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalvoNia
{
    /// <summary>
    /// A list item that leads to the page of its NavigationTargetKey.
    /// </summary>
    public class NavigationListBoxItem : ListBoxItem
    {
        /// <summary>
        /// AddOwner reuses NavigationButton's property, so both types share one registered property
        /// name and metadata.
        /// </summary>
        public static readonly DependencyProperty NavigationTargetKeyProperty =
            NavigationButton.NavigationTargetKeyProperty.AddOwner(typeof(NavigationListBoxItem));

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
