/*
 * Shows one tab per device from the shared all-device list, followed by a final preferences tab,
 * and loads the page for the selected tab into pageFrame. Page_Initialized defers OnEndLoad to
 * application idle. OnEndLoad fills jackFrame, builds the tabs and selects the first tab. Later
 * additions to the device list are inserted just before the preferences tab, and removals delete
 * the matching tab. Tab clicks and explicit calls queue ChangePageContent, which shows the
 * preferences page for the last tab and, for any other tab, the device page after handing it the
 * tab's device.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TorneMex;
using System.Collections.Specialized;
using System.Windows.Input;
using System.Windows.Data;
namespace RalvoNia.HP
{
    public partial class AdvancePage : Page
    {
        #region Initialization and Deleagation
        public AdvancePage()
        {
            this.InitializeComponent();
        }
        #endregion 
        #region Initialization readonly
        /// <summary>
        /// Keys passed to NavigationManager.Instance.GetNavigationObject in ChangePageContent; the
        /// object returned for devicePageKey receives the device only when it implements
        /// IDevicePage.
        /// </summary>
        private string devicePageKey = "DevicePage";
        private string preferencePageKey = "PreferencePage";
        #endregion
        #region Initialization
        private void Page_Initialized(object sender, EventArgs e)
        {

            // ApplicationIdle priority runs OnEndLoad only after the dispatcher has processed all
            // higher-priority work, so it never runs inside the Initialized event itself.
            Dispatcher.BeginInvoke(new AdditionalInitializationDelegate(OnEndLoad), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        private delegate void AdditionalInitializationDelegate();

        /// <summary>
        /// Initialize with dynamic data,usually those should be focuse at first,
        /// This function will run after page was created and inited
        /// </summary>
        private void OnEndLoad()
        {
            // make sure the current page isn't disturb
            Visibility = Visibility.Visible;
            try
            {
                // jackFrame is filled only while empty, so existing content is kept; an exception
                // from the lookup is swallowed and leaves the frame unchanged.
                if (jackFrame.Content == null)
                {
                    jackFrame.Content = NavigationManager.Instance.GetNavigationObject("JackPage");
                }
            }
            catch (Exception)
            {
            }
            TimeLogger.LogStart("BindingToDeviceList in Advance Page");
            BindingToDeviceList();
            TimeLogger.Log("Used time:", true);
            TimeLogger.LogEnd();

            // Example: with devices A and B the tabs are [A, B, Pref], and index 0 shows A. With
            // no devices only [Pref] exists, so index 0 equals Count - 1 and ChangePageContent
            // shows the preferences page.
            if (tabListBox.SelectedIndex < 0)
            {
                tabListBox.SelectedIndex = 0;
                // The SelectionChanged handler is empty, so setting SelectedIndex does not load a
                // page on its own; the content change has to be requested here.
                ListBoxItemSelected();
            }
        }
        #region Private

        /// <summary>
        /// The Count &gt; 0 guard makes this run once, so a second call neither duplicates tabs nor
        /// subscribes the handler twice. Device tabs are added first and the preferences tab last;
        /// InsertNewDevice and ChangePageContent both rely on preferences being the final child.
        /// </summary>
        private void BindingToDeviceList()
        {
            try
            {
                if (tabListBox.Children.Count>0)
                {
                    return;
                }
                System.Collections.ObjectModel.ObservableCollection<ZALNORIADevice> list =
                    ObjectProvider.Instance.ZALNORIADeviceEnumerator.CommonParts.AllDeviceList;
                foreach (ZALNORIADevice device in list)
                {
                    AppendNewDevice(device);
                }

                // for preference
                ListBoxItem tabButton = new ListBoxItem();
                // FindResource throws if the key is missing, and that exception is swallowed by
                // the catch below.
                tabButton.Style = Application.Current.FindResource("preferenceTabButtonStyle") as Style;

                // The content comes from a binding that BindingHelper creates for the string key,
                // not from a literal string.
                tabButton.SetBinding(ListBoxItem.ContentProperty, BindingHelper.Instance.CreateStringBinding("IDS_TITLE_PREFERENCES"));
                tabListBox.Children.Add(tabButton);
                // The handler is attached only after the initial tabs exist, because
                // InsertNewDevice needs the preferences tab already at the end.
                list.CollectionChanged += new NotifyCollectionChangedEventHandler(allDeviceList_CollectionChanged);
            }
            catch (Exception)
            {
            }
        }
        // add or remove from system device list
        private void allDeviceList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Each added device goes before the preferences tab; for example, [A, B, Pref] plus C
            // becomes [A, B, C, Pref].
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (ZALNORIADevice newItem in e.NewItems)
                {
                    InsertNewDevice(newItem);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                bool needSelectionChange = false;
                ListBoxItem curItem =  tabListBox.SelectedItem as ListBoxItem;
                foreach (ZALNORIADevice oldItem in e.OldItems)
                {
                    if (oldItem == curItem.DataContext)
                    {
                        needSelectionChange = true;
                    }
                    // Removes the first tab whose DataContext is the removed device. The break
                    // ends the enumeration right after the removal, so the loop does not keep
                    // walking the changed collection.
                    foreach (ListBoxItem nextItem in tabListBox.Children)
                    {
                        if (oldItem == nextItem.DataContext)
                        {
                            tabListBox.Children.Remove(nextItem);
                            break;
                        }
                    }
                }
                // If the selected device was removed, selection falls back to the first tab, and
                // its page is shown.
                if (needSelectionChange)
                {
                    tabListBox.SelectedIndex = 0;
                    ListBoxItemSelected();
                }
            }
        }
        /// <summary>
        /// insert a device
        /// </summary>
        /// <param name="device"></param>
        private void InsertNewDevice(ZALNORIADevice device)
        {
            // Inserting at Count - 1 keeps the preferences tab last; with 3 children the new tab
            // lands at index 2.
            ListBoxItem tabButton = new ListBoxItem();
            // A binding with a Source and no path makes the DataContext the device object itself,
            // which the removal check and ChangePageContent compare and cast directly.
            Binding dataContextBinding = new Binding();
            dataContextBinding.Source = device;
            tabButton.SetBinding(ListBoxItem.DataContextProperty, dataContextBinding);
            tabListBox.Children.Insert(tabListBox.Children.Count - 1, tabButton);
        }
        /// <summary>
        /// append a new device
        /// </summary>
        /// <param name="device"></param>
        private void AppendNewDevice(ZALNORIADevice device)
        {
            // Adds at the end; it is used only during the initial build, before the preferences
            // tab exists.
            ListBoxItem tabButton = new ListBoxItem();
            Binding dataContextBinding = new Binding();
            dataContextBinding.Source = device;
            tabButton.SetBinding(ListBoxItem.DataContextProperty, dataContextBinding);
            tabListBox.Children.Add(tabButton);
        }

        #endregion 
        #endregion
        #region Buttons' Events in TabListBox
        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(backButton.GetTargetContentByKey());

        }

        /// <summary>
        /// Selection changes alone do not switch content; pages change only through mouse-up and
        /// the explicit calls to ListBoxItemSelected.
        /// </summary>
        private void tabListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }
        #endregion
        #region ListBox Auto Scroll Ingore Handler
        private void tabListBox_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled stops an enclosing ScrollViewer from scrolling the list
            // to bring an item into view when it is focused or selected.
            e.Handled = true;
        }
        #endregion
        private void tabListBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only a click whose routed source is a ListBoxItem changes the page; clicks elsewhere
            // in the list are ignored.
            if (!(e.Source is ListBoxItem))
            {
                return;
            }
            ListBoxItemSelected();
        }
        
        private void ListBoxItemSelected()
        {
            // Queued at ApplicationIdle, so ChangePageContent reads the selection only after
            // pending higher-priority dispatcher work has run.
            Dispatcher.BeginInvoke(new ChangePageContentDelegate(ChangePageContent), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }
        private delegate void ChangePageContentDelegate();
        private int currentSelectedIndex = -1;
        private void ChangePageContent()
        {
            // With no selection, the frame keeps its current content.
            if (tabListBox.SelectedIndex < 0)
            {
                return;
            }
            if (tabListBox.SelectedIndex == currentSelectedIndex)
            {
                return;
            }

            // The last child is always the preferences tab; with devices A and B, Count is 3 and
            // index 2 selects preferences.
            if (tabListBox.SelectedIndex == tabListBox.Children.Count - 1)
            {
                var page = NavigationManager.Instance.GetNavigationObject(preferencePageKey) as UserControl;
                // The assignment happens only when the frame holds a different object, so the same
                // page is not set again.
                if (pageFrame.Content != page)
                {
                    pageFrame.Content = page;
                }
            }
            else
            {
                // The object fetched with devicePageKey is given the selected device through
                // SwitchDevice before it is placed in the frame.
                var page = NavigationManager.Instance.GetNavigationObject(devicePageKey) as UserControl;
                if (page is IDevicePage)
                {
                    ListBoxItem item = tabListBox.SelectedItem as ListBoxItem;
                    // If no ListBoxItem is selected, the method returns and the frame is left
                    // unchanged.
                    if (item == null)
                    {
                        return;
                    }
                    // A DataContext that is not a ZALNORIADevice gives null, and that null is
                    // passed to SwitchDevice.
                    ZALNORIADevice device = item.DataContext as ZALNORIADevice;
                    ((IDevicePage)page).SwitchDevice(device);
                }
                if (pageFrame.Content != page)
                {
                    pageFrame.Content = page;
                }
            }
        }
    }
}
