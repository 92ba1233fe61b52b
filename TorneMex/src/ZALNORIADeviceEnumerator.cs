/*
 * Builds and keeps the lists of render and capture devices and of ports from COM-style control
 * objects, and turns their volume and mute state into master values for data binding. The first
 * read of RenderDevices or CaptureDevices runs EnumerateDevices under a lock. That method fills
 * both lists, creates a hidden window whose message hook receives change notices, registers the
 * listed devices and the event manager with that window, links ports to devices, and computes the
 * relative volumes. CallBackMethod then routes each notice to the matching devices or ports and
 * raises PropertyChanged for the master properties. When the application's main window closes,
 * MainWindow_Closed removes the registrations, detaches the hook and closes the hidden window.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Collections.ObjectModel;
using TorneMex.Interfaces;


namespace TorneMex
{
    /// <summary>
    /// Master volumes are derived values. Setting one scales each device by its stored ratio, and
    /// reading one returns the loudest device, so the device lists and the ratio arrays must stay
    /// in the same order.
    /// </summary>
    public class ZALNORIADeviceEnumerator : System.ComponentModel.INotifyPropertyChanged
    {
        #region __Private_Members__
        /// <summary>
        /// Static, so the first enumeration is serialized across every instance of the enumerator.
        /// </summary>
        private static readonly object locker = typeof(bool);

        /// <summary>
        /// Filled once by EnumerateDevices and never replaced, so bindings to the returned
        /// collections see the added devices.
        /// </summary>
        private ObservableCollection<ZALNORIADevice> _renderdevices = new ObservableCollection<ZALNORIADevice>();
        private ObservableCollection<ZALNORIADevice> _capturedevices = new ObservableCollection<ZALNORIADevice>();
        /// <summary>
        /// Appended to by the Ports getter while _PortConfig is still null; the setter can replace
        /// it.
        /// </summary>
        private ObservableCollection<ZALNORIAPort> _ports = new ObservableCollection<ZALNORIAPort>();
        /// <summary>
        /// Set only at the very end of EnumerateDevices, after the relative volumes are computed;
        /// until then each read of a device list tries enumeration again.
        /// </summary>
        private bool _IsDevicesEnumerated = false;
        private ZALNORIACommonParts _CommonParts = null;
        private ZALNORIAPwrManager _PowerMgr = null;
        private ZALNORIADeviceEnumeratorPortal _DEPortal = null;
        private ZALNORIAAdvSettings _AdvSettings = null;

        /// <summary>
        /// These stay null until the matching private property below creates the control object on
        /// first use.
        /// </summary>
        private TorneMex.Interfaces.IPortConfig2 _PortConfig = null;
        private TorneMex.Interfaces.IDeviceCtrl2 _RawDevCtrl = null;
        private TorneMex.Interfaces.IMixerCtrl2 _RawMixerCtrl = null;
        private TorneMex.Interfaces.IStorageCtrl _RawStorageCtrl = null;
        private TorneMex.Interfaces.IEventManager _RawEventMgr = null;

        /// <summary>
        /// Created by _GetWindowListenerHwnd and kept so MainWindow_Closed can unregister, remove
        /// the hook and close the window.
        /// </summary>
        private System.Windows.Interop.HwndSource _WindowListenerHwnd = null;
        private System.Windows.Interop.HwndSourceHook _HookSource = null;
        private System.Windows.Window _WindowListener = null;

        /// <summary>
        /// Ratio of each device's volume to the loudest device, indexed by position in
        /// _capturedevices and _renderdevices. UpdateRelativeVolumes writes them and
        /// SetMasterVolume reads them; each holds 50 entries.
        /// </summary>
        private double[] _RelativeCaptureVol = new double[50];
        private double[] _RelativeRenderVol = new double[50];

        //Master Volume Controls
        private double _MasterCapVolLevel;
        /// <summary>
        /// These cached master values are overwritten by each getter from the devices, and each
        /// setter compares against them to decide whether to push a change.
        /// </summary>
        private double _MasterRendVolLevel;
        private bool _MasterCapMute;
        private bool _MasterRenderMute;
        #endregion __Private_Members__

        #region __DLL_Imports__
        /// <summary>
        /// Used in CallBackMethod to release the memory lParam points to for one message kind.
        /// </summary>
        [DllImport("ole32.dll")]
        internal static extern void CoTaskMemFree(IntPtr ptr);
        #endregion __DLL_Imports__

        #region __Public_Declarations__
        /// <summary>
        /// Created on first use with this enumerator, and the same instance is handed to every
        /// device built in EnumerateDevices.
        /// </summary>
        internal ZALNORIADeviceEnumeratorPortal DEPortal
        {
            get
            {
                if (_DEPortal == null)
                {
                    _DEPortal = new ZALNORIADeviceEnumeratorPortal(this);
                }
                return _DEPortal;
            }
        }

        public ZALNORIACommonParts CommonParts
        {
            get
            {
                if (_CommonParts == null)
                {
                    _CommonParts = new ZALNORIACommonParts(this);
                }
                return _CommonParts;
            }
        }

        /// <summary>
        /// Built with the shared storage control, which is itself created on demand by
        /// _StorageCtrl.
        /// </summary>
        public ZALNORIAPwrManager PowerMgr
        {
            get
            {
                if (_PowerMgr == null)
                {
                    _PowerMgr = new ZALNORIAPwrManager(_StorageCtrl);
                }
                return _PowerMgr;
            }
        }

        /// <summary>
        /// Shares the same storage control instance as PowerMgr.
        /// </summary>
        public ZALNORIAAdvSettings AdvSettings
        {
            get
            {
                if (_AdvSettings == null)
                {
                    _AdvSettings = new ZALNORIAAdvSettings(_StorageCtrl);
                }
                return _AdvSettings;
            }
        }

        public ObservableCollection<ZALNORIADevice> RenderDevices
        {
            get
            {
                // The lock covers only the check and the enumeration, and the collection is
                // returned after the lock is released.
                lock (locker)
                {
                    //If the devices have not been enumerated yet, enumerate them.
                    if (!_IsDevicesEnumerated)
                    {
                        EnumerateDevices();
                    }
                }
                return _renderdevices;                
            }
        }

        public ObservableCollection<ZALNORIADevice> CaptureDevices
        {
            get
            {
                lock (locker)
                {
                    //If the devices have not been enumerated yet, enumerate them.
                    if (!_IsDevicesEnumerated)
                    {
                        EnumerateDevices();
                    }
                }
                return _capturedevices;                
            }
        }

        /// <summary>
        /// Ports are enumerated only while _PortConfig is null. Once the config object exists,
        /// later reads return the cached list without asking again.
        /// </summary>
        public ObservableCollection<ZALNORIAPort> Ports
        {
            get
            {
                if (_PortConfig == null)
                {
                    try
                    {
                        // The `as` cast yields null if the created object lacks IPortConfig2, and
                        // constructor exceptions are swallowed. In either case nothing is
                        // enumerated and the next read tries again.
                        _PortConfig = new _PortConfig() as TorneMex.Interfaces.IPortConfig2;
                    }
                    catch (Exception)
                    {
                    }

                    if (_PortConfig != null)
                    {
                        int[] MyArray = new int[50];    //Create array of 50 places
                        UInt32 LengthUsed = 0;	        //Create variable for Lengthused

                        // Pinned so the native call can write port IDs straight into the managed
                        // array through a raw address; the handle is freed right after the call.
                        System.Runtime.InteropServices.GCHandle ArrayHandle = System.Runtime.InteropServices.GCHandle.Alloc(MyArray, System.Runtime.InteropServices.GCHandleType.Pinned);
                        int Flags = 0;
                        try
                        {
                            // The capacity passed is the array length, 50, and LengthUsed returns
                            // how many IDs were written. If the call throws, the count is forced
                            // to 0 so no ports are added.
                            _PortConfig.EnumeratePorts(0, ArrayHandle.AddrOfPinnedObject(), Convert.ToUInt32(MyArray.Length), out LengthUsed, 0, out Flags); //Call method
                        }
                        catch (Exception)
                        {
                            LengthUsed = 0;
                        }
                        ArrayHandle.Free();

                        // Each returned ID becomes one ZALNORIAPort bound to the same config
                        // object, in the order the call returned them.
                        for (UInt32 i = 0; i < LengthUsed; i++)
                        {
                            _ports.Add(new ZALNORIAPort(_PortConfig, 0, MyArray[i]));
                        }
                    }
                }
                return _ports;
            }
            set
            {
                // Replacing the list does not reset _PortConfig, so the getter will not enumerate
                // into the new list.
                _ports = value;
            }
        }
        #endregion __Public_Declarations__

        #region __Private_Interfaces__
        /// <summary>
        /// Each private control is created on first read and cached. If the created object does not
        /// implement the interface, `as` gives null and the field stays null, so the next read
        /// creates another object.
        /// </summary>
        private TorneMex.Interfaces.IDeviceCtrl2 _DevCtrl
        {
            get
            {
                if (_RawDevCtrl == null)
                {
                    _RawDevCtrl = new _DeviceCtrl() as TorneMex.Interfaces.IDeviceCtrl2;
                }
                return _RawDevCtrl;
            }
        }

        private TorneMex.Interfaces.IMixerCtrl2 _MixerCtrl
        {
            get
            {
                if (_RawMixerCtrl == null)
                {
                    _RawMixerCtrl = new _MixerCtrl() as TorneMex.Interfaces.IMixerCtrl2;
                }
                return _RawMixerCtrl;
            }
        }

        /// <summary>
        /// Internal so other classes in the assembly reach the same storage control instance that
        /// PowerMgr and AdvSettings receive.
        /// </summary>
        internal TorneMex.Interfaces.IStorageCtrl _StorageCtrl
        {
            get
            {
                if (_RawStorageCtrl == null)
                {
                    _RawStorageCtrl = new _StorageCtrl() as TorneMex.Interfaces.IStorageCtrl;
                }
                return _RawStorageCtrl;
            }
        }
        private TorneMex.Interfaces.IEventManager _EventMgr
        {
            get
            {
                if (_RawEventMgr == null)
                {
                    _RawEventMgr = new _EventManager() as TorneMex.Interfaces.IEventManager;
                }
                return _RawEventMgr;
            }
        }
        #endregion _Private_Interfaces__

        #region __Constructor_Destructor__
        /// <summary>
        /// Does no work; control objects, lists and the listener window are all created on first
        /// use.
        /// </summary>
        public ZALNORIADeviceEnumerator()
        {
        }
        ~ZALNORIADeviceEnumerator()
        {
        }
        #endregion __Constructor_Destructor__

        #region __Private_Methods__
        /// <summary>
        /// Runs once under the lock from the device-list getters. The order matters: devices are
        /// listed first, then events are registered, ports are linked, and finally the ratios are
        /// computed from the complete lists.
        /// </summary>
        private void EnumerateDevices()
        {
            int[] MyArray = new int[50];
            UInt32 LengthUsed = 0;

            System.Runtime.InteropServices.GCHandle ArrayHandle = System.Runtime.InteropServices.GCHandle.Alloc(MyArray, System.Runtime.InteropServices.GCHandleType.Pinned);

            try
            {
                // Device IDs are written into the pinned array, up to 50 of them. Exceptions are
                // swallowed, so on failure the loop runs over LengthUsed, whose initial value is
                // 0.
                this._DevCtrl.EnumerateDevices(Convert.ToUInt32(MyArray.Length), ArrayHandle.AddrOfPinnedObject(), out LengthUsed);
            }
            catch(Exception)
            {
            }
            ArrayHandle.Free();


            // One try wraps the whole loop: an exception for any device ends the loop but keeps
            // the devices already added.
            try
            {                
                for (UInt32 i = 0; i < LengthUsed; i++)
                {
                    EDataFlow MyFlow;
                    EDeviceType MyDeviceType;

                    // A nonzero status is treated as the Other type, so the device still goes on
                    // to the direction check.
                    int StatusCode = this._DevCtrl.GetDeviceType(MyArray[i], out MyDeviceType);
                    if (StatusCode != 0)
                    {
                        MyDeviceType = EDeviceType.DeviceType_Other;
                    }
                    // Only the two digital "other" types are skipped; every other type reaches the
                    // direction check and the list filtering.
                    switch (MyDeviceType)
                    {
                        //As of right now, we DO NOT support any of the other device types 
                        case EDeviceType.DeviceType_DigitalOtherIn:
                            continue;   //Skip this device, we don't support these yet
                        case EDeviceType.DeviceType_DigitalOtherOut:
                            continue;   //Skip this device, we don't support these yet
                        default:
                            break;
                    }

                    // The returned status is ignored, so MyFlow is whatever the call left in it.
                    this._DevCtrl.GetDeviceDirection(MyArray[i], out MyFlow);

                    // A device whose flow is eAll is built twice, once for each list, so the two
                    // lists hold separate objects for the same ID. Devices whose IsZALNORIADevice
                    // is false are dropped.
                    if (MyFlow == EDataFlow.eRender || MyFlow == EDataFlow.eAll)
                    {
                        var RenderDevice = new ZALNORIADevice(DEPortal, _DevCtrl, _MixerCtrl, _StorageCtrl, MyArray[i]);
                        if (RenderDevice.IsZALNORIADevice)
                        {
                            _renderdevices.Add(RenderDevice);
                        }
                    }

                    if (MyFlow == EDataFlow.eCapture || MyFlow == EDataFlow.eAll)
                    {
                        var CaptureDevice = new ZALNORIADevice(DEPortal,_DevCtrl, _MixerCtrl, _StorageCtrl, MyArray[i]);
                        if (CaptureDevice.IsZALNORIADevice)
                        {
                            _capturedevices.Add(CaptureDevice);
                        }
                    }
                }
            }
            catch(Exception)
            {
            }
            // The hidden window exists only if the application has a main window. Without one, no
            // events are registered and no ports are linked, but the lists are still filled and
            // the ratios computed.
            _GetWindowListenerHwnd();
            if (_WindowListenerHwnd != null)
            {
                //Add the notification method for capture devices.
                int DeviceHandle;
                foreach (var myCaptureDevice in _capturedevices)
                {
                    try
                    {
                        // The same mask value is passed to UnregisterEvent in MainWindow_Closed;
                        // failures are swallowed per device.
                        this._MixerCtrl.RegisterEvent(myCaptureDevice.DeviceHandle, _WindowListenerHwnd.Handle, 0xFFFF);
                    }
                    catch (Exception)
                    {
                    }
                    // A port is linked to a device when the handle obtained for the port ID equals
                    // the device's handle. Reading Ports here may run port enumeration for the
                    // first time. The capture loop stops at the first matching port.
                    foreach (var myPort in Ports)
                    {
                        try
                        {
                            _DevCtrl.GetDeviceHandle(Convert.ToUInt32(myPort.ID), out DeviceHandle);
                            if (DeviceHandle == myCaptureDevice.DeviceHandle)
                            {
                                myPort.DeviceObj = myCaptureDevice;
                                myCaptureDevice.IsInternalDevice = myPort.JackType == EIDTJackType.IntegratedDevice;
                                break;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                //Add the notification method for render devices.
                foreach (var myRenderDevice in _renderdevices)
                {
                    try
                    {
                        this._MixerCtrl.RegisterEvent(myRenderDevice.DeviceHandle, _WindowListenerHwnd.Handle, 0xFFFF);   //Needed to get mixer events.

                    }
                    catch (Exception)
                    {
                    }
                    // Unlike the capture loop, this one does not break, so a later matching port
                    // overwrites DeviceObj links and the IsInternalDevice flag of an earlier one.
                    foreach (var myPort in Ports)
                    {
                        try
                        {
                            _DevCtrl.GetDeviceHandle(Convert.ToUInt32(myPort.ID), out DeviceHandle);
                            if (DeviceHandle == myRenderDevice.DeviceHandle)
                            {
                                myPort.DeviceObj = myRenderDevice;
                                myRenderDevice.IsInternalDevice = myPort.JackType == EIDTJackType.IntegratedDevice;
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                    // Render devices also receive the listener handle, which capture devices do
                    // not.
                    myRenderDevice.SetGeneralHwnd(_WindowListenerHwnd.Handle);
                }


                // Registered after all devices; MainWindow_Closed undoes this with
                // UnRegisterWindow.
                _EventMgr.RegisterWindow(_WindowListenerHwnd.Handle);
            }

            // Ratios are computed only after both lists are complete, so their indexes line up
            // with the final device order.
            UpdateRelativeVolumes();
            _IsDevicesEnumerated = true;
        }

        /// <summary>
        /// Builds an off-screen, borderless, zero-size window and shows it so that
        /// WindowInteropHelper can return a real native handle for the message hook.
        /// </summary>
        private void _GetWindowListenerHwnd()
        {
            if (Application.Current.MainWindow != null)
            {
                _WindowListener = new System.Windows.Window();
                //The following line hides the window and avoids using Close() (as Hide() was crashing the application)
                _WindowListener.Visibility = Visibility.Hidden;
                //This following will ensure the window does not show up in the task bar
                _WindowListener.Width = 0;
                _WindowListener.Height = 0;
                _WindowListener.WindowStyle = WindowStyle.None;
                _WindowListener.WindowStartupLocation = WindowStartupLocation.Manual;
                _WindowListener.Left = -100;
                _WindowListener.Top = -100;
                _WindowListener.Title = "TorneMex Window";
                
                _WindowListener.Show();
                WindowInteropHelper MyHelper = new WindowInteropHelper(_WindowListener);    //Get the interoptocol helper
                _WindowListenerHwnd = HwndSource.FromHwnd(MyHelper.Handle);                 //Get the Hwnd from the handle

                // The delegate is kept in a field so the same instance can be passed to RemoveHook
                // later.
                _HookSource = new HwndSourceHook(CallBackMethod);   //Set up a hook in order to be listung for the messages from MixerCtrl
                _WindowListenerHwnd.AddHook(_HookSource);

                // The listener is torn down when the main window closes, not when this object is
                // collected.
                Application.Current.MainWindow.Closed += new EventHandler(MainWindow_Closed);

            }
        }

        /// <summary>
        /// The handler unregisters every device and the event manager while the listener handle is
        /// still valid, then removes the hook, and closes the window last. Reading CaptureDevices
        /// and RenderDevices here returns the already-enumerated lists.
        /// </summary>
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            if (_WindowListener != null)
            {
                foreach (var myCaptureDevice in CaptureDevices)
                {
                    try
                    {
                        _MixerCtrl.UnregisterEvent(myCaptureDevice.DeviceHandle, _WindowListenerHwnd.Handle, 0xFFFF);
                    }
                    catch (Exception)
                    {
                    }
                }
                foreach (var myRenderDevice in RenderDevices)
                {
                    try
                    {
                        _MixerCtrl.UnregisterEvent(myRenderDevice.DeviceHandle, _WindowListenerHwnd.Handle, 0xFFFF);
                    }
                    catch (Exception)
                    {
                    }
                }

                try
                {
                    _EventMgr.UnRegisterWindow(_WindowListenerHwnd.Handle);
                }
                catch (Exception)
                {
                }
                _WindowListenerHwnd.RemoveHook(_HookSource);

                _WindowListener.Close();
            }

            // Speaker configurations are disposed for each render device even when no listener
            // window was created.
            foreach (var myRendDevice in RenderDevices)
            {
                if (myRendDevice.SpeakerConfig != null)
                {
                    myRendDevice.SpeakerConfig.Dispose();
                }
            }
        }   

        /// <summary>
        /// Hook for the listener window's messages. It always returns IntPtr.Zero, and sets handled
        /// only for the first message kind, so other messages continue to default processing.
        /// </summary>
        internal IntPtr CallBackMethod(IntPtr hwnd, int msg, [MarshalAs(UnmanagedType.AsAny)] IntPtr wParam, [MarshalAs(UnmanagedType.AsAny)] IntPtr lParam, ref bool handled)
        {
            if (msg == 0x178E)   //WM_MIXER_CONTROL_CHANGE
            {
                // wParam carries the device handle. A device with flow eAll appears in both lists,
                // so both of its objects are refreshed.
                int DeviceHandle = wParam.ToInt32();
                // Runs first so the ratios are rebuilt from the new device volumes before the
                // master properties notify their bindings.
                UpdateMasterVolMute();
                foreach (var myCaptureDevice in CaptureDevices)
                {
                    if (myCaptureDevice.DeviceHandle == DeviceHandle)
                    {
                        myCaptureDevice.UpdateVolumeMute();
                    }
                }

                foreach (var myRenderDevice in RenderDevices)
                {
                    if (myRenderDevice.DeviceHandle == DeviceHandle)
                    {
                        myRenderDevice.UpdateVolumeMute();
                    }
                }
                CoTaskMemFree(lParam);
                handled = true;
            }
            else if (msg == 0x178F)   //WM_MIXER_DEVICE_FORMAT_CHANGE
            {
                int DeviceHandle = wParam.ToInt32();
                string MyDeviceName;
                _DevCtrl.GetDeviceName(DeviceHandle, out MyDeviceName);
                // This branch and the next do the same work: notify CommonParts, then refresh the
                // state of every device in both lists, whichever device the message names.
                CommonParts.DefaultDeviceOrStateChanged();
                foreach (var myCaptureDevice in CaptureDevices)
                {
                    myCaptureDevice.UpdateDeviceState();
                }
                foreach (var myRenderDevice in RenderDevices)
                {
                    myRenderDevice.UpdateDeviceState();
                }
            }
            else if (msg == 0x1792)   //WM_MIXER_DEFAULT_DEVICE_CHANGED
            {
                int DeviceHandle = wParam.ToInt32();
                string MyDeviceName;
                _DevCtrl.GetDeviceName(DeviceHandle, out MyDeviceName);
                CommonParts.DefaultDeviceOrStateChanged();
                foreach (var myCaptureDevice in CaptureDevices)
                {
                    myCaptureDevice.UpdateDeviceState();
                }
                foreach (var myRenderDevice in RenderDevices)
                {
                    myRenderDevice.UpdateDeviceState();
                }
            }
            else if(msg == 0x1788)
            {
                // This message carries the port index in lParam rather than wParam; only the first
                // port whose ID matches is handled.
                int PortIndex = lParam.ToInt32();
                foreach (var myPort in Ports)
                {
                    if (myPort.ID == PortIndex)
                    {
                        myPort.HandleJackEvent();
                        break;
                    }
                }
            }
            else if (msg == 0x178A)	//WM_DEVICE_TYPE_CHANGED
			{
                // Every port handles the change, not just one.
                foreach (var myPort in Ports)
                {
                    myPort.HandleDeviceTypeEvent();
                }
            }
            else if (msg == 0x1793)	//WM_DEVICE_CAPABILITIES_CHANGED
            {
                // For each render-device APO with that name, the speaker flag is set to true only
                // when the device's speaker configuration is stereo, and false for any other
                // configuration.
                foreach (var myRenderDevice in RenderDevices)
                {
                    foreach (var myAPO in myRenderDevice.APOs)
                    {
                        if (myAPO.Name == "MaxxAudio")
                        {
                            IDTAPOMaxxAudio myMaxxAPO = myAPO as IDTAPOMaxxAudio;
                            eSpeakerConfig myCfg = myRenderDevice.SpeakerConfig.GetSpeakerConfiguration()  ;
                            if (myCfg == eSpeakerConfig.SPK_STEREO)
                            {
                                myMaxxAPO.MaxxAudioSpkConfig = true;
                            }
                            else
                            {
                                myMaxxAPO.MaxxAudioSpkConfig = false;
                            }
                        }
                    }
                }

            }
            return IntPtr.Zero;
        }
        #endregion __Private_Methods__

        #region PropertyChanged
        /// <summary>
        /// Reading recomputes from the devices and refreshes the cache, so the setter's comparison
        /// uses the latest level. For example, with capture devices at 0.3 and 0.6 this returns
        /// 0.6.
        /// </summary>
        public double MasterCapVolLevel
        {
            get
            {
                _MasterCapVolLevel=  GetMasterVolume(0);
                return _MasterCapVolLevel;
            }
            set
            {
                // PropertyChanged is raised only when the value differs from the cache, and it is
                // raised before the devices are updated.
                if (_MasterCapVolLevel != value)
                {
                    _MasterCapVolLevel = value;
                    OnPropertyChanged("MasterCapVolLevel");
                    SetMasterVolume(0, _MasterCapVolLevel);
                }
            }
        }

        public double MasterRendVolLevel
        {
            get
            {
                _MasterRendVolLevel = GetMasterVolume(1);
                return _MasterRendVolLevel;
            }
            set
            {
                if (_MasterRendVolLevel != value)
                {
                    _MasterRendVolLevel = value;
                    OnPropertyChanged("MasterRendVolLevel");
                    SetMasterVolume(1, _MasterRendVolLevel);
                }
            }
        }

        /// <summary>
        /// The mute setters raise no PropertyChanged; bindings learn of changes through
        /// UpdateMasterVolMute when a mixer notice arrives.
        /// </summary>
        public bool MasterCapMute
        {
            get
            {
                _MasterCapMute = GetMasterMute(0);
                return _MasterCapMute;
            }
            set
            {
                if (_MasterCapMute != value)
                {
                    _MasterCapMute = value;
                    SetMasterMute(0, _MasterCapMute);
                }
            }
        }

        public bool MasterRenderMute
        {
            get
            {
                _MasterRenderMute = GetMasterMute(1);
                return _MasterRenderMute;
            }
            set
            {
                if (_MasterRenderMute != value)
                {
                    _MasterRenderMute = value;
                    SetMasterMute(1, _MasterRenderMute);
                }
            }
        }

        /// <summary>
        /// Each device gets the master times its stored ratio, with i walking the list in the same
        /// order UpdateRelativeVolumes used. With ratios 0.5 and 1.0 and a master of 0.8, the
        /// devices get 0.4 and 0.8.
        /// </summary>
        private void SetMasterVolume(int CaptureRender, double MasterVol)
        {
            double caprelvol;

           int i;

            if (CaptureRender == 0)
            {
                i = 0;
                foreach (ZALNORIADevice mydevice in _capturedevices)
                {
                    caprelvol = MasterVol * _RelativeCaptureVol[i];
                    mydevice.VolumeLevel = caprelvol;
                    i++;
                }
            }
            else
            {
                i = 0;
                foreach (ZALNORIADevice mydevice in _renderdevices)
                {
                    caprelvol = MasterVol * _RelativeRenderVol[i];
                    mydevice.VolumeLevel = caprelvol;

                    i++;
                }
            }
        }

        /// <summary>
        /// Returns the loudest device level in the chosen list; an empty list, or one with no level
        /// above 0, gives 0.
        /// </summary>
        private double GetMasterVolume(int CaptureRender)
        {
            double temp;
            double maxvol = 0;

            if (CaptureRender == 0)
            {
                foreach (ZALNORIADevice mydevice in _capturedevices)
                {
                    temp = mydevice.VolumeLevel;
                    if (temp > maxvol)
                    {
                        maxvol = temp;
                    }
                }
            }
            else
            {
                foreach (ZALNORIADevice mydevice in _renderdevices)
                {
                    temp = mydevice.VolumeLevel;
                    if (temp > maxvol)
                    {
                        maxvol = temp;
                    }
                }
            }
            return maxvol;
        }

        /// <summary>
        /// Each ratio is the device level divided by the loudest level, floored at 0.2. With levels
        /// 0.1 and 0.8, the ratios are 0.125, raised to 0.2, and 1.0. If the maximum is 0, every
        /// ratio is 1.0.
        /// </summary>
        private void UpdateRelativeVolumes()
        {
            /*
             *Rel vol = device level / max level 
             */
            double rel;
            // One scratch array is reused for both passes; each pass writes an index before it
            // reads it back.
            double[] templevel = new double[50];
            double maxvol = 0;

            rel = maxvol;
            //For Capture Devices
            int index = 0;
            foreach (ZALNORIADevice mydevice in _capturedevices)
            {
                templevel[index] = mydevice.VolumeLevel;
                if (templevel[index] > maxvol)
                {
                    maxvol = templevel[index];
                }
                index++;
            }
            int numdevs = _capturedevices.Count;
            index = 0;
            for (; index < numdevs; index++)
            {
                if (maxvol > 0)
                {
                    rel = (templevel[index] / maxvol);
                }
                else
                {
                    rel = 1.0;
                }

                // Because of this floor, a later master set can raise a quiet device. With a
                // master of 0.8, the 0.1 device in the example above becomes 0.16.
                if (rel < 0.2f)
                {
                    rel = 0.2f;  //Make sure that the minimum relative volume is 0.2, otherwise, this can put the device in a mute state, in which case the user might not know how to bring it out of that volume state.
                }
                _RelativeCaptureVol[index] = rel;
            }

            //Now do the for the Rendering Devices
            maxvol = 0;
            rel = maxvol;
            index = 0;
            foreach (ZALNORIADevice mydevice in _renderdevices)
            {
                templevel[index] = mydevice.VolumeLevel;
                if (templevel[index] > maxvol)
                {
                    maxvol = templevel[index];
                }
                index++;
            }
            numdevs = _renderdevices.Count;
            index = 0;
            for (; index < numdevs; index++)
            {
                if (maxvol > 0)
                {
                    rel = (templevel[index] / maxvol);
                }
                else
                {
                    rel = 1.0;
                }
                if (rel < 0.2f)
                {
                    rel = 0.2f;  //Make sure that the minimum relative volume is 0.2, otherwise, this can put the device in a mute state, in which case the user might not know how to bring it out of that volume state.
                }
                _RelativeRenderVol[index] = rel;
            }
        }

        /// <summary>
        /// Every device in the chosen list gets the same mute state, with no per-device ratio.
        /// </summary>
        private void SetMasterMute(int CaptureRender, bool MasterMute)
        {
            if (CaptureRender == 0)
            {
                foreach (ZALNORIADevice mydevice in _capturedevices)
                {
                    mydevice.VolumeMute = MasterMute;
                }
            }
            else
            {
                foreach (ZALNORIADevice mydevice in _renderdevices)
                {
                    mydevice.VolumeMute = MasterMute;
                }
            }
        }

        /// <summary>
        /// True only when every device in the list is muted; an empty list also reports true.
        /// </summary>
        private bool GetMasterMute(int CaptureRender)
        {
            bool allMuted = true;
            if (CaptureRender == 0)
            {
                foreach (ZALNORIADevice mydevice in _capturedevices)
                {
                    if (mydevice.VolumeMute == false)
                    {
                        allMuted = false;
                        break;
                    }
                }
            }
            else
            {
                foreach (ZALNORIADevice mydevice in _renderdevices)
                {
                    if (mydevice.VolumeMute == false)
                    {
                        allMuted = false;
                        break;
                    }
                }
            }
            return allMuted;
        }

        /// <summary>
        /// The ratios are recomputed before the notices are raised, so bindings that read the
        /// getters in response see fresh device values, and a following master set scales from the
        /// current levels.
        /// </summary>
        private void UpdateMasterVolMute()
        {
            UpdateRelativeVolumes();
            OnPropertyChanged("MasterCapVolLevel");
            OnPropertyChanged("MasterRendVolLevel");    //Update the Volume Level
            OnPropertyChanged("MasterCapMute");  //Update the Mute State
            OnPropertyChanged("MasterRenderMute");      //Update the Mute State
        }
        #endregion PropertyChanged
        #region __INotifyPropertyChanged_Invocation__
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            // Copied to a local first so an unsubscribe between the null check and the call cannot
            // leave a null delegate.
            var ev = this.PropertyChanged;
            if (ev != null)
            {
                ev(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion __INotifyPropertyChanged_Invocation__
    }
}
