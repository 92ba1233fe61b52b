using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace RalvoNia
{
    public static class GUIHelper
    {
        /// <summary>
        /// Every element of type T with this Name below parent in the visual tree, in tree order,
        /// so that controls made by a list's item template come in the order of the items.
        /// </summary>
        public static List<T> FindChildren<T>(DependencyObject parent, string name) where T : FrameworkElement
        {
            List<T> found = new List<T>();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T element = child as T;
                if (element != null && element.Name == name)
                {
                    found.Add(element);
                }
                found.AddRange(FindChildren<T>(child, name));
            }
            return found;
        }
    }
}
