/*
 * Shows the page chosen in a header list inside a content frame, and fades each newly loaded
 * navigation content in over 300 ms. Every content change first empties the frame, then loads the
 * new object from NavigationManager at ApplicationIdle priority, so the emptied frame can render
 * before the next page is built. The Advanced Settings button instead navigates the whole page to
 * the object registered under AdvancePage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace RalvoNia.HP
{
    /// <summary>
    /// Interaction logic for WorkingAreaPage.xaml
    /// </summary>
    public partial class WorkingAreaPage : System.Windows.Controls.Page
    {
        private delegate void ChangePageContentDelegate();
        public WorkingAreaPage()
        {
            InitializeComponent();
        }

        private void Advanced_Settings_Click(object sender, RoutedEventArgs e)
        {
            contentFrame.Content = null;
            Dispatcher.BeginInvoke(new ChangePageContentDelegate(ChangeToAdvancePage), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        private void ChangeToAdvancePage()
        {
            NavigationService.Navigate(NavigationManager.Instance.GetNavigationObject("AdvancePage"));
        }

        private void ChangePageContent()
        {
            // This runs later from the dispatcher, so it rechecks the selection. With nothing
            // selected, or with a selected item that is not a NavigationListBoxItem, the frame
            // stays empty.
            if (headerList.SelectedIndex < 0)
                return;

            NavigationListBoxItem item = headerList.SelectedItem as NavigationListBoxItem;
            if (item == null)
                return;

            contentFrame.Content = NavigationManager.Instance.GetNavigationObject(item.NavigationTargetKey);
        }

        private void headerList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            contentFrame.Content = null;
            Dispatcher.BeginInvoke(new ChangePageContentDelegate(ChangePageContent), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        private void NavigationService_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            if (e.Content is FrameworkElement)
            {
                FrameworkElement container = e.Content as FrameworkElement;
                container.BeginAnimation(Control.OpacityProperty, new DoubleAnimation(0.0, 1.0, new Duration(TimeSpan.FromMilliseconds(300.0))));
            }

        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing the handler before adding it keeps a single subscription when Loaded fires
            // more than once, as it does each time the page is shown again.
            NavigationService.LoadCompleted -= NavigationService_LoadCompleted;
            NavigationService.LoadCompleted += new System.Windows.Navigation.LoadCompletedEventHandler(NavigationService_LoadCompleted);

            // On first load, setting index 0 raises the selection change that loads content. When
            // a selection already exists no change would fire, so the load is queued directly.
            if (headerList.SelectedIndex < 0)
            {
                headerList.SelectedIndex = 0;
            }
            else
            {
                Dispatcher.BeginInvoke(new ChangePageContentDelegate(ChangePageContent), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }
    }
}
