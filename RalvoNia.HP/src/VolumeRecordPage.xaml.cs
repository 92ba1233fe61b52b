/*
 * Shows capture devices in a list box and keeps each row's level meter and boost check box in step
 * with the device at the same index of ObjectProvider's CaptureDevices. Two timers, one every 100
 * ms for peaks and one every 500 ms for boost state, fire on thread-pool threads and marshal onto
 * the UI thread through the Dispatcher. Each update walks a cached list of controls found by name
 * inside the list box, and each list has its own lock. The caches are rebuilt when the device
 * collection changes, or when an update finds them empty. Loading starts the timers and bindings,
 * visibility pauses and resumes the timers, and ticking a boost box writes the device's
 * MicBoostVal.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using TorneMex;
using System.Timers;

namespace RalvoNia.HP
{
    /// <summary>
    /// Interaction logic for VolumeRecordPage.xaml
    /// </summary>
    public partial class VolumeRecordPage : UserControl
    {
        #region Commands

        /// <summary>
        /// Parameterless delegate handed to Dispatcher.Invoke by the boost timer, so that
        /// UpdateBoostValueMethod runs on the UI thread.
        /// </summary>
        public delegate void UpdateBoostValue();

        /// <summary>
        /// Routed commands whose same-named handlers below work on the device selected in
        /// deviceListBox; of these four, only the two default-device commands change anything.
        /// </summary>
        public static readonly ICommand EnableCommand = new RoutedCommand("enableCommand", typeof(VolumeRecordPage));
        public static readonly ICommand DisableCommand = new RoutedCommand("disableCommand", typeof(VolumeRecordPage));
        public static readonly ICommand SetAsDefaultCommand = new RoutedCommand("setAsDefaultCommand", typeof(VolumeRecordPage));
        public static readonly ICommand SetAsDefaultCommunicatorCommand = new RoutedCommand("setAsDefaultCommunicatorCommand", typeof(VolumeRecordPage));
        #endregion

        #region Private Var

        /// <summary>
        /// Meter bars found in the list box's item templates, paired by position with
        /// CaptureDevices; every read and rebuild happens under lockVUList.
        /// </summary>
        private List<ProgressBar> vuProgressBarList = new List<ProgressBar>();
        private object lockVUList = new object();
        /// <summary>
        /// Ticks every 100 ms once InitVUTimer has created it, and stays null until then.
        /// </summary>
        private Timer getVUTimer;

        /// <summary>
        /// Boost check boxes paired by position with CaptureDevices, each subscribed to
        /// boostCheckBox_Checked; every access is under lockBoostList.
        /// </summary>
        private List<CheckBox> boostCheckBoxList = new List<CheckBox>();
        private object lockBoostList = new object();
        private Timer updateBoostTimer;
        #endregion

        #region Constructor

        public VolumeRecordPage()
        {
            InitializeComponent();
        }

        #endregion

        #region Function

        private void InitVUTimer()
        {
            // Loaded can run more than once, so an existing timer is kept instead of creating a
            // second one that would also tick.
            if (this.getVUTimer != null)
            {
                return;
            }

            this.getVUTimer = new Timer();
            this.getVUTimer.Interval = 100;
            this.getVUTimer.Elapsed += new ElapsedEventHandler(OnGetVUTimer_Elapsed);
            this.getVUTimer.Enabled = true;
            this.getVUTimer.Start();
        }

        private void InitUpdateBoostTimer()
        {
            if (this.updateBoostTimer != null)
            {
                return;
            }

            this.updateBoostTimer = new Timer();
            this.updateBoostTimer.Interval = 500;
            this.updateBoostTimer.Elapsed += new ElapsedEventHandler(OnUpdateBoostTimer_Elapsed);
            this.updateBoostTimer.Enabled = true;
            this.updateBoostTimer.Start();
        }

        private void OnGetVUTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs off the UI thread, so the meter update is invoked synchronously on the
            // Dispatcher; the delegate type is declared on VolumePlaybackPage but here only wraps
            // this page's UpdateVUValueMethod.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new VolumePlaybackPage.UpdateVUValue(this.UpdateVUValueMethod));
        }

        private void OnUpdateBoostTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Same marshalling as the meter timer, every 500 ms, for the boost check boxes.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new VolumeRecordPage.UpdateBoostValue(this.UpdateBoostValueMethod));
        }

        /// <summary>
        /// Gives deviceListBox its items from the capture-device binding that BindingHelper builds;
        /// a null binding leaves the list box unbound, and any exception is discarded so loading
        /// continues.
        /// </summary>
        private void BindingCaptureDeviceList()
        {
            try
            {
                TimeLogger.LogStart("BindingCaptureDeviceList");
                Binding binding = BindingHelper.Instance.CreateCaptureDevicesBinding();
                if (binding == null)
                {
                    return;
                }
                this.deviceListBox.SetBinding(ListBox.ItemsSourceProperty, binding);
                TimeLogger.Log("Used time:", true);
                TimeLogger.LogEnd();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The Binding has a Source and no Path, so the whole enumerator object becomes
        /// deviceMaster's content.
        /// </summary>
        private void CreateMasterDeviceBinding()
        {
            TimeLogger.LogStart("CreateMasterDeviceBinding -- Record");
            Binding binding = new Binding();
            binding.Source = ObjectProvider.Instance.ZALNORIADeviceEnumerator;
            deviceMaster.SetBinding(ListBoxItem.ContentProperty, binding);

            TimeLogger.Log("Used time:", true);
            TimeLogger.LogEnd();
        }

        /// <summary>
        /// Mirrors each boost-capable device's MicBoostVal onto its check box, ticked when the
        /// value is above zero.
        /// </summary>
        private void UpdateBoostValueMethod()
        {
            try
            {
                lock (lockBoostList)
                {
                    // An empty cache means no search has found boxes yet, so the search repeats on
                    // each tick until some are found; the lock taken again inside
                    // UpdateBoostCheckBoxList is on this same thread, which Monitor allows.
                    if (this.boostCheckBoxList.Count == 0)
                    {
                        this.UpdateBoostCheckBoxList();
                    }

                    for (int i = 0; i < this.boostCheckBoxList.Count; i++)
                    {
                        CheckBox checkBox = boostCheckBoxList[i];

                        // Boxes beyond the device count are left alone; with 3 boxes and 2
                        // devices, the third keeps its state.
                        if (i < ObjectProvider.Instance.ZALNORIADeviceEnumerator.CaptureDevices.Count)
                        {
                            ZALNORIADevice currentDevice = ObjectProvider.Instance.ZALNORIADeviceEnumerator.CaptureDevices[i];
                            if (currentDevice.HasBoost == true)
                            {
                                if (checkBox != null && currentDevice != null)
                                {
                                    // Changing IsChecked raises Checked or Unchecked synchronously
                                    // and re-enters boostCheckBox_Checked under the same lock;
                                    // because the box now matches MicBoostVal > 0, that handler
                                    // leaves a value above zero as it is and writes 0 otherwise.
                                    checkBox.IsChecked = currentDevice.MicBoostVal > 0;
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region Event Handler

        /// <summary>
        /// Enable, Disable, BoostIncrease and BoostDecrease all report CanExecute true, and their
        /// executed handlers here take no action.
        /// </summary>
        private void OnEnableCommandExcuted(object sender, ExecutedRoutedEventArgs e)
        {


        }

        private void CanEnableCommandExcuted(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OnDisableCommandExcuted(object sender, ExecutedRoutedEventArgs e)
        {


        }

        private void CanDisableCommandExcuted(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// The selected index is used directly as an index into CaptureDevices, so the list box
        /// items are taken to be in that collection's order; with no selection (-1), nothing
        /// happens.
        /// </summary>
        private void OnSetAsDefaultCommandExcuted(object sender, ExecutedRoutedEventArgs e)
        {
            int selectedIndex = this.deviceListBox.SelectedIndex;
            if (selectedIndex < 0)
            {
                return;
            }

            ZALNORIADevice selectedDevice = ObjectProvider.Instance.ZALNORIADeviceEnumerator.CaptureDevices[selectedIndex];
            if (selectedDevice != null)
            {
                // Once DefaultDevice reads true, CanSetAsDefaultCommandExcuted reports false for
                // this device.
                selectedDevice.DefaultDevice = true;
            }
        }

        /// <summary>
        /// Enabled only for a selected device that is not already the default; returning early with
        /// no selection leaves CanExecute at its initial false.
        /// </summary>
        private void CanSetAsDefaultCommandExcuted(object sender, CanExecuteRoutedEventArgs e)
        {
            int selectedIndex = this.deviceListBox.SelectedIndex;
            if (selectedIndex < 0)
            {
                return;
            }

            ZALNORIADevice selectedDevice = ObjectProvider.Instance.ZALNORIADeviceEnumerator.CaptureDevices[selectedIndex];

            if (selectedDevice != null)
            {
                e.CanExecute = !selectedDevice.DefaultDevice;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Same selection-to-index rule as OnSetAsDefaultCommandExcuted, but it sets
        /// DefaultCommunicationDevice.
        /// </summary>
        private void OnSetAsDefaultCommunicatorCommandExcuted(object sender, ExecutedRoutedEventArgs e)
        {
            int selectedIndex = this.deviceListBox.SelectedIndex;
            if (selectedIndex < 0)
            {
                return;
            }

            ZALNORIADevice selectedDevice = ObjectProvider.Instance.ZALNORIADeviceEnumerator.CaptureDevices[selectedIndex];
            if (selectedDevice != null)
            {
                selectedDevice.DefaultCommunicationDevice = true;
            }
        }

        /// <summary>
        /// Mirrors CanSetAsDefaultCommandExcuted, checked against DefaultCommunicationDevice; no
        /// selection leaves CanExecute false.
        /// </summary>
        private void CanSetAsDefaultCommunicatorCommandExcuted(object sender, CanExecuteRoutedEventArgs e)
        {
            int selectedIndex = this.deviceListBox.SelectedIndex;
            if (selectedIndex < 0)
            {
                return;
            }

            ZALNORIADevice selectedDevice = ObjectProvider.Instance.ZALNORIADeviceEnumerator.CaptureDevices[selectedIndex];

            if (selectedDevice != null)
            {
                e.CanExecute = !selectedDevice.DefaultCommunicationDevice;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void OnBoostIncreaseCommandExcuted(object sender, ExecutedRoutedEventArgs e)
        {


        }

        private void CanBoostIncreaseCommandExcuted(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }


        private void OnBoostDecreaseCommandExcuted(object sender, ExecutedRoutedEventArgs e)
        {


        }

        private void CanBoostDecreaseCommandExcuted(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            this.OnEndLoad();
        }

        /// <summary>
        /// The timers start first, but their ticks marshal to this same UI thread, so none runs
        /// until this method returns and the list box is bound.
        /// </summary>
        private void OnEndLoad()
        {
            this.InitVUTimer();
            this.InitUpdateBoostTimer();

            try
            {
                // Removing before adding keeps exactly one subscription when Loaded fires again;
                // the catch discards any failure reaching the enumerator, so the bindings below
                // still run.
                ObjectProvider.Instance.ZALNORIADeviceEnumerator.CaptureDevices.CollectionChanged -= CaptureDevice_CollectionChanged;
                ObjectProvider.Instance.ZALNORIADeviceEnumerator.CaptureDevices.CollectionChanged += CaptureDevice_CollectionChanged;
            }
            catch { }



            this.BindingCaptureDeviceList();
            this.CreateMasterDeviceBinding();
        }


        /// <summary>
        /// Copies each capture device's VUPeakValue into the meter bar at the same index; bars past
        /// the device count keep their last value, and an exception drops only this tick.
        /// </summary>
        private void UpdateVUValueMethod()
        {

            try
            {
                lock (lockVUList)
                {
                    // As with the boost boxes, an empty cache triggers a fresh search, which
                    // repeats on later ticks while none is found.
                    if (this.vuProgressBarList.Count == 0)
                    {
                        this.UpdateVUProgressBarList();
                    }

                    for (int i = 0; i < this.vuProgressBarList.Count; i++)
                    {
                        ProgressBar progressBar = vuProgressBarList[i];

                        if (i < ObjectProvider.Instance.ZALNORIADeviceEnumerator.CaptureDevices.Count)
                        {
                            ZALNORIADevice currentDevice = ObjectProvider.Instance.ZALNORIADeviceEnumerator.CaptureDevices[i];
                            if (progressBar != null && currentDevice != null)
                            {
                                // The meter's Maximum is 1 in the XAML, the full scale of the peak.
                                progressBar.Value = currentDevice.VUPeakValue;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Stops both timers when the page is hidden and restarts them when it is shown, so a
        /// hidden page stops polling devices; before the timers exist, nothing happens.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.getVUTimer != null)
            {
                if ((bool)e.NewValue == true)
                {
                    if (!this.getVUTimer.Enabled)
                    {
                        this.getVUTimer.Enabled = true;
                        this.getVUTimer.Start();
                    }
                }
                else
                {
                    if (this.getVUTimer.Enabled)
                    {
                        this.getVUTimer.Stop();
                        this.getVUTimer.Enabled = false;
                    }
                }
            }

            if (this.updateBoostTimer != null)
            {
                if ((bool)e.NewValue == true)
                {
                    if (!this.updateBoostTimer.Enabled)
                    {
                        this.updateBoostTimer.Start();
                        this.updateBoostTimer.Enabled = true;
                    }
                }
                else
                {
                    if (this.updateBoostTimer.Enabled)
                    {
                        this.updateBoostTimer.Stop();
                        this.updateBoostTimer.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the meter cache with every ProgressBar named vuProgressBar under deviceListBox;
        /// it is called from the collection-changed handler, and also from UpdateVUValueMethod
        /// while that method already holds the lock.
        /// </summary>
        private void UpdateVUProgressBarList()
        {
            lock (lockVUList)
            {
                this.vuProgressBarList.Clear();
                this.vuProgressBarList.AddRange(GUIHelper.FindChildren<ProgressBar>(this.deviceListBox, "vuProgressBar"));
            }
        }

        /// <summary>
        /// Replaces the boost cache with every CheckBox named boostCheckBox under deviceListBox and
        /// hooks one handler to both Checked and Unchecked; an exception is discarded and leaves
        /// whatever the list holds at that point.
        /// </summary>
        private void UpdateBoostCheckBoxList()
        {
            try
            {
                lock (lockBoostList)
                {
                    this.boostCheckBoxList.Clear();
                    this.boostCheckBoxList.AddRange(GUIHelper.FindChildren<CheckBox>(this.deviceListBox, "boostCheckBox"));

                    foreach (CheckBox checkBox in boostCheckBoxList)
                    {
                        // A container kept from the last search is not subscribed twice.
                        checkBox.Checked -= boostCheckBox_Checked;
                        checkBox.Unchecked -= boostCheckBox_Checked;
                        checkBox.Checked += new RoutedEventHandler(boostCheckBox_Checked);
                        checkBox.Unchecked += new RoutedEventHandler(boostCheckBox_Checked);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Any change to the capture devices rebuilds both caches, so the pairing by position is
        /// recomputed; the two locks keep a rebuild from interleaving with a timer update.
        /// </summary>
        private void CaptureDevice_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.UpdateVUProgressBarList();
            this.UpdateBoostCheckBoxList();
        }

        /// <summary>
        /// Handles both Checked and Unchecked for every boost box: the box's position in the cache
        /// picks the device, and only a device with HasBoost is written.
        /// </summary>
        private void boostCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (e.Source is CheckBox)
            {
                CheckBox boostCheckBox = e.Source as CheckBox;
                if (boostCheckBox == null)
                {
                    return;
                }

                lock (lockBoostList)
                {
                    int index = boostCheckBoxList.IndexOf(boostCheckBox);
                    // As in UpdateBoostValueMethod, a box with no device at its index is skipped.
                    if (index < 0 || index >= ObjectProvider.Instance.ZALNORIADeviceEnumerator.CaptureDevices.Count)
                    {
                        return;
                    }
                    ZALNORIADevice currentDevice = ObjectProvider.Instance.ZALNORIADeviceEnumerator.CaptureDevices[index];
                    if (currentDevice != null && currentDevice.HasBoost == true)
                    {
                        // Checking sets boost to 10 only when it is currently 0, so a device
                        // already at, say, 20 keeps 20; unchecking always writes 0.
                        if (boostCheckBox.IsChecked == true)
                        {
                            if (currentDevice.MicBoostVal == 0)
                            {
                                currentDevice.MicBoostVal = 10;
                            }
                        }
                        else
                        {
                            currentDevice.MicBoostVal = 0;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
