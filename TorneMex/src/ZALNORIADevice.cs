/*
 * Wraps one audio endpoint, identified by an integer handle, so that a UI can bind to it. Most
 * properties read live state through the injected device, mixer and storage controls on each get.
 * Setters push changes back and raise PropertyChanged so bound views re-read. The NAudio MMDevice
 * is resolved lazily from the device ID and supplies state, the peak meter and the friendly name.
 * ResetVolumeAndBoost restores saved levels from storage under a key read from an endpoint
 * property. The processing-object list and input monitor are built once on first access, and
 * failed default-device changes are reported by posting a message to a stored window handle.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using TorneMex.Interfaces;
using System.Runtime.InteropServices;
using NAudio.CoreAudioApi;

namespace TorneMex
{
    /// <summary>
    /// ZALNORIADevice class represents an audio endpoint device.
    /// </summary>
    public class ZALNORIADevice : INotifyPropertyChanged
    {
        /// <summary>
        /// Created lazily by the APOs getter, not by the constructor, so it stays null until that
        /// list is first built.
        /// </summary>
        private IEQCtrl _EQCtrl = null;
        /// <summary>
        /// Device queries (type, direction, name, ID, port, default handle) all go through this
        /// control, keyed by _DeviceHandle. Most getters call it without a null test, so
        /// construction must supply it.
        /// </summary>
        private IDeviceCtrl2 _DevCtrl = null;
        /// <summary>
        /// Used for master and per-channel gain, mute, boost and channel count, and handed to the
        /// speaker configuration when that is created.
        /// </summary>
        private IMixerCtrl2 _MixerCtrl = null;
        private IStorageCtrl _StorageCtrl = null;

        /// <summary>
        /// Created per instance when the field is initialized. The `as` cast yields null if the
        /// created object lacks the interface, which is why several methods test it for null before
        /// use.
        /// </summary>
        private IEndpointPropertyCtrl _EndpointPropCtrl = new _EndpointPropertyCtrl() as IEndpointPropertyCtrl;
        /// <summary>
        /// Same construction pattern; the plugin checks skip their storage read when this is null.
        /// </summary>
        private ISkpiStorageCtrl _SkpiRegCtrl = new _SkpiRegCtrl() as ISkpiStorageCtrl;
        
        /// <summary>
        /// Set once a lookup in theMMDevice succeeds. It stays null when the lookup throws, so the
        /// next access tries again.
        /// </summary>
        private MMDevice _RawMMDevice = null;
        private MMDeviceEnumerator _DevEnumerator = null;
        /// <summary>
        /// Filled once by the APOs getter; that same collection instance is returned on every later
        /// get.
        /// </summary>
        private ObservableCollection<IDTAPO> _APOs = new ObservableCollection<IDTAPO>();

        /// <summary>
        /// Holds -1 until the constructor assigns it. Every control call in this class passes this
        /// value to pick the endpoint.
        /// </summary>
        private int _DeviceHandle = -1;
        private double _VolumeLevel;
        /// <summary>
        /// OSVersion returns this starting value unchanged when the platform major version is below
        /// 6.
        /// </summary>
        private int _OSVersion = 8;
        /// <summary>
        /// Scratch buffer of per-channel gains. Only index 0 (front left) and index 1 (front right)
        /// are read or written here.
        /// </summary>
        private float[] _VolChannel = new float[8];

        /// <summary>
        /// Only stores what the portal passes in and records whether the major version is at least
        /// 6. Everything else is fetched lazily by the properties, so constructing an instance does
        /// not touch the device.
        /// </summary>
        internal ZALNORIADevice(ZALNORIADeviceEnumeratorPortal dep, IDeviceCtrl2 DevCtrl, IMixerCtrl2 MixerCtrl, IStorageCtrl StorageCtrl, int DeviceHandle)
        {
            DEPortal = dep;
            _DevCtrl = DevCtrl;
            _DeviceHandle = DeviceHandle;
            _MixerCtrl = MixerCtrl;
            _StorageCtrl = StorageCtrl;
            // Recorded once; OSVersion reads this flag on every get.
            _IsVistaAbove = Environment.OSVersion.Version.Major >= 6;
        }

        private bool _IsVistaAbove = false;

        /// <summary>
        /// This is the property for MMDevice object.
        /// </summary>
        internal MMDevice theMMDevice
        {
            get
            {
                try
                {
                    // Resolution happens at most once per instance when it succeeds. The
                    // enumerator is created once and reused for any retry.
                    if (_RawMMDevice == null)
                    {
                        if (_DevEnumerator == null)
                        {
                            _DevEnumerator = new MMDeviceEnumerator();
                        }
                        // The lookup key is DeviceID, itself fetched from the device control on
                        // first use, so a handle whose ID cannot be resolved leaves this null.
                        _RawMMDevice = _DevEnumerator.GetDevice(DeviceID);
                    }
                }
                catch (Exception)
                {
                }
                // Any exception from creating the enumerator or from the lookup is swallowed, so
                // callers may get null. DeviceState, VUPeakValue and IsZALNORIADevice use ?. to
                // handle that.
                return _RawMMDevice;
            }
        }

        private string _DeviceName;
        private string _DeviceID;
        private bool _IsZALNORIADevice;
        private bool _APOsInitialized = false;
        private int _MinMicBoostVal;
        private int _MaxMicBoostVal;
        private int _MicBoostVal;
        private bool _HasBoost = false;
        private bool _VolumeMute = false;
        private EDeviceType _DeviceTypeValue;
        private IntPtr _GeneralHwnd = IntPtr.Zero;

        internal ZALNORIADeviceEnumeratorPortal DEPortal { set; get; }

        /// <summary>
        /// Win32 PostMessage queues the message to the window's thread and returns without waiting
        /// for it to be handled.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern int PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        /// <summary>
        /// Reset device volume and boost to the recorded value
        /// </summary>
        internal void ResetVolumeAndBoost()
        {
            // Restores the saved master level for render endpoints, or the recording level and mic
            // boost for capture endpoints, then unmutes. Which stored values are read depends on
            // the data-flow direction and the device type.
            int hr = 0;
            uint value = 0;
            string RegKey = "";
            if (_EndpointPropCtrl != null)
            {
                // The endpoint property at this key holds the string that scopes the saved values.
                // If the read fails, RegKey stays empty and the storage reads below use the empty
                // key.
                string PropKey = "{D04E05A6-594B-4FB6-A80D-01AF5EED7D1D},9";
                uint ModeFlags = Convert.ToUInt32(Interfaces.ModeFlags.Mode_DirectAccess);
                object obj;
                hr = _EndpointPropCtrl.GetPropKey(DeviceHandle, Interfaces.ZALNORIA_EEndpointProperty.ZALNORIA_eFX, ModeFlags, PropKey, out obj);
                if (hr == 0)
                {
                    // The cast requires the property value to be a string; any other type throws
                    // InvalidCastException out of this method.
                    RegKey = (string)obj;
                }
            }
            EDataFlow flow;
            // Direction picks the branch: render endpoints restore MasterVolume, and every other
            // direction is handled per device type.
            _DevCtrl.GetDeviceDirection(DeviceHandle, out flow);
            if (flow == EDataFlow.eRender)
            {
                try
                {
                    // The storage control throws when no value has been saved yet, so the catch
                    // turns that into a non-zero result and nothing is applied.
                    hr = _StorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, RegKey, "MasterVolume", out value);
                }
                catch (Exception)
                {
                    //this is because: first time. no value in registry, it will return exception from COM object
                    hr = 1;
                    value = 0;
                }

                if (hr == 0)
                {
                    // Stored values are integer percentages, so a stored 75 becomes 0.75.
                    // Assigning through the VolumeLevel setter writes the mixer, raises
                    // notifications and refreshes each speaker, but only when the value differs
                    // from the cached level.
                    VolumeLevel = Convert.ToDouble(value) / 100;
                }

            }
            else
            {
                uint PortID = 0;
                // PortID identifies this endpoint's physical port. The stored port IDs for the
                // first and second mic or line inputs are compared with it, so only the matching
                // saved slot is applied.
                _DevCtrl.GetDevicePortID(DeviceHandle, out PortID);
                switch (DeviceTypeValue)
                {
                    // Digital inputs restore nothing here but still fall through to the unmute at
                    // the end.
                    case EDeviceType.DeviceType_SpdifIn:
                    case EDeviceType.DeviceType_DigitalOtherIn:
                        break;
                    case EDeviceType.DeviceType_MicIn:
                        
                        try
                        {
                            hr = _StorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, RegKey, "MicInPort", out value);
                        }
                        catch (Exception)
                        {
                            hr = 1;
                            value = 0;
                        }

                        // The saved level and boost apply only when the stored port equals this
                        // endpoint's port. The two reads inside are not wrapped in try, so an
                        // exception from them propagates to the caller.
                        if ((hr == 0) && (value == PortID))
                        {
                            hr = _StorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, RegKey, "MicInRecVolume", out value);
                            VolumeLevel = Convert.ToDouble(value) / 100;
                            hr = _StorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, RegKey, "MicBoostLevel", out value);
                            // The MicBoostVal setter writes the boost in dB to the mixer only if
                            // it differs from the cached value.
                            MicBoostVal = Convert.ToInt32(value);
                        }

                        try
                        {
                            // The second slot is checked independently. If both slots name this
                            // port, the second slot's values win because they are applied last.
                            hr = _StorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, RegKey, "Mic2InPort", out value);
                        }
                        catch (Exception)
                        {
                            hr = 1;
                            value = 0;
                        }

                        if ((hr == 0) && (value == PortID))
                        {
                            hr = _StorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, RegKey, "Mic2InRecVolume", out value);
                            VolumeLevel = Convert.ToDouble(value) / 100;
                            hr = _StorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, RegKey, "Mic2BoostLevel", out value);
                            MicBoostVal = Convert.ToInt32(value);
                        }

                        break;
                    case EDeviceType.DeviceType_LineIn:

                        try
                        {
                            // Line inputs restore the recording level only; no boost value is read
                            // for them.
                            hr = _StorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, RegKey, "LineInPort", out value);
                        }
                        catch (Exception)
                        {
                            hr = 1;
                            value = 0;
                        }

                        if ((hr == 0) && (value == PortID))
                        {
                            hr = _StorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, RegKey, "LineInRecVolume", out value);
                            VolumeLevel = Convert.ToDouble(value) / 100;
                        }

                        try
                        {
                            hr = _StorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, RegKey, "Line2InPort", out value);
                        }
                        catch (Exception)
                        {
                            hr = 1;
                            value = 0;
                        }

                        if ((hr == 0) && (value == PortID))
                        {
                            hr = _StorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, RegKey, "Line2InRecVolume", out value);
                            VolumeLevel = Convert.ToDouble(value) / 100;
                        }
                        break;
                    default:
                        try
                        {
                            // Other capture types share one stored value and skip the port match.
                            hr = _StorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, RegKey, "PlaybackCaptureVolume", out value);
                        }
                        catch (Exception)
                        {
                            hr = 1;
                            value = 0;
                        }

                        if (hr == 0)
                        {
                            hr = _StorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, RegKey, "PlaybackCaptureVolume", out value);
                            VolumeLevel = Convert.ToDouble(value) / 100;
                        }

                        break;
                }

            }

            // Every path that reaches this line leaves the endpoint unmuted. The VolumeMute setter
            // writes the mixer only when the mixer currently reports muted.
            VolumeMute = false;
        }

        /// <summary>
        /// This is the property for DeviceState.
        /// </summary>
        public EDeviceState DeviceState
        {
            get
            {
                NAudio.CoreAudioApi.DeviceState DevState;
                // Falls back to NotPresent when no MMDevice could be resolved, and that maps to
                // eDisabled below.
                DevState = theMMDevice?.State ?? NAudio.CoreAudioApi.DeviceState.NotPresent;
                EDeviceState Dev_State = EDeviceState.eDisabled;
                // Unplugged is tested before Active, so a state carrying both flags reports
                // eUnplugged. A state with neither flag, such as NotPresent or Disabled, reports
                // eDisabled.
                if (Convert.ToBoolean(DevState & NAudio.CoreAudioApi.DeviceState.Unplugged))
                {
                    Dev_State = EDeviceState.eUnplugged;
                }
                else if (Convert.ToBoolean(DevState & NAudio.CoreAudioApi.DeviceState.Active))
                {
                    Dev_State = EDeviceState.eActive;
                }
                return Dev_State;
            }

        }
        /// <summary>
        /// Raises notifications for every property derived from the endpoint's state or default
        /// role, so bindings re-read them.
        /// </summary>
        internal void UpdateDeviceState()
        {
            OnPropertyChanged("DeviceState");
            OnPropertyChanged("DefaultDevice");
            OnPropertyChanged("DefaultCommunicationDevice");
            OnPropertyChanged("DeviceVisibility");
            OnPropertyChanged("JackSenseState");
        }

        /// <summary>
        /// This is the property for TypeValue
        /// </summary>
        public EDeviceType DeviceTypeValue
        {
            get
            {
                EDeviceType deviceType;
                // Queried from the device control on every get, so the result tracks the device. A
                // non-zero result code maps to DeviceType_Other.
                Int32 hr_value = _DevCtrl.GetDeviceType(_DeviceHandle, out deviceType);

                if (hr_value != 0)
                    deviceType = EDeviceType.DeviceType_Other;

                _DeviceTypeValue = deviceType;

                return _DeviceTypeValue;
            }
        }

        /// <summary>
        /// This is the property for OSVersion.
        /// </summary>
        public Int32 OSVersion
        {
            get
            {
                // Below major version 6 the field keeps its initial 8. From 6 up, minor 0 gives 1
                // and minor 1 or higher gives 2: 6.1 gives 2, 10.0 gives 1. The result is stored
                // back into the field.
                if (_IsVistaAbove)
                {
                    if (Environment.OSVersion.Version.Minor == 0)
                    {
                        _OSVersion = 1;
                    }

                    if (Environment.OSVersion.Version.Minor >= 1)
                    {
                        _OSVersion = 2;
                    }
                }
                return _OSVersion;
            }
        }

        /// <summary>
        /// This is the property for getting VOLUME Peak value
        /// </summary>
        public float VUPeakValue
        {
            get
            {
                // Master peak read from the endpoint's meter, or 0 when no MMDevice is available;
                // exceptions from the meter itself are not caught.
                return theMMDevice?.AudioMeterInformation.MasterPeakValue ?? 0.0F;
            }
        }

        #region notify propertychanged

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raise event when data has been changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // Handlers run synchronously on the caller's thread, before the setter that raised
            // them returns.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Compares this endpoint's handle with the default handle for the given role in the same
        /// data-flow direction. Any exception or non-zero result from the default-handle query
        /// yields false.
        /// </summary>
        private bool IsDefaultDevice(EIDTRole role)
        {
            bool isDefault = false;
            try
            {
                int deviceHandle;
                EDataFlow Dir;
                Int32 ret = 0;

                ret = _DevCtrl.GetDeviceDirection(_DeviceHandle, out Dir);

                ret = _DevCtrl.GetDefaultDeviceHandle(role, Dir, out deviceHandle);
                if ((ret == 0) && (deviceHandle == DeviceHandle))
                    isDefault = true;
            }
            catch (Exception)
            { 
            
            }

            return isDefault;
        }
        /// <summary>
        /// Default device
        /// </summary>
        public bool DefaultDevice
        {
            get 
            {
                // Evaluated live on each get through the device control, so an outside default
                // change shows up on the next read.
                return IsDefaultDevice(EIDTRole.eConsole);
            }
            set
            {
                bool exception = false;
                // Setting true when the device is already default does nothing. Setting true
                // otherwise asks the endpoint property control to make it the console default.
                bool lastValue = IsDefaultDevice(EIDTRole.eConsole);

                if (value)
                {
                    if (lastValue != value)
                    {
                        try
                        {
                            _EndpointPropCtrl.SetDefaultDevice(_DeviceHandle, EIDTRole.eConsole);
                        }
                        catch (Exception)
                        {
                            exception = true;
                        }
                    }
                }
                else
                {
                    // False is refused, because no other device is chosen here, and it is reported
                    // the same way as a failed set.
                    exception = true;
                }

                if (exception)
                {
                    // On failure or refusal, posts message 6031 with this endpoint's handle as
                    // wparam. Only headphone and speaker endpoints store a window, so other types
                    // post to IntPtr.Zero.
                    PostMessage(_GeneralHwnd, 6031, (IntPtr)_DeviceHandle, IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Default communication device
        /// </summary>
        public bool DefaultCommunicationDevice
        {
            get
            {
                return IsDefaultDevice(EIDTRole.eCommunications);
            }
            set
            {
                bool exception = false;
                // Same flow as DefaultDevice, applied to the communications role.
                bool lastValue = IsDefaultDevice(EIDTRole.eCommunications);

                if (value)
                {
                    if (lastValue != value)
                    {
                        try
                        {
                            _EndpointPropCtrl.SetDefaultDevice(_DeviceHandle, EIDTRole.eCommunications);
                        }
                        catch (Exception)
                        {
                            exception = true;
                        }
                    }
                }
                else
                {
                    //Not allow to choose other default device.
                    exception = true;
                }

                if (exception)
                {
                    // Reports through the same message and window as DefaultDevice.
                    PostMessage(_GeneralHwnd, 6031, (IntPtr)_DeviceHandle, IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Device visibility in sound control panel
        /// </summary>
        public bool DeviceVisibility
        {
            get 
            {
                // Visible means not disabled, so an unplugged endpoint still counts as visible.
                bool isVisible = true;

                if(DeviceState == EDeviceState.eDisabled)
                {
                    isVisible = false;
                }

                return isVisible;
            }
            set
            {
                // Writes only on a real transition: showing a disabled endpoint passes 1, hiding a
                // non-disabled one passes 0, and the other combinations do nothing. The middle
                // argument is always 0.
                if (DeviceState == EDeviceState.eDisabled)
                {
                    if (value)
                    {
                        _EndpointPropCtrl.SetEndpointVisibility(_DeviceHandle, 0, 1);
                       
                    }
                   
                }
                else
                {
                    if (!value)
                    {
                        _EndpointPropCtrl.SetEndpointVisibility(_DeviceHandle, 0, 0);
                    }
                }

            }
        }

        /// <summary>
        /// Hands out the stored controls typed as object for other code in the assembly to cast
        /// back.
        /// </summary>
        internal object EpPropertyCtrl
        {
            get 
            { 
                return _EndpointPropCtrl;
            }
        }
        internal object EpStorageCtrl
        {
            get
            {
                return _StorageCtrl;
            }
        }
        internal object DeviceCtrl
        {
            get
            {
                return _DevCtrl;
            }
        }

        /// <summary>
        /// The window is kept only for headphone and speaker endpoints; other types keep
        /// IntPtr.Zero.
        /// </summary>
        internal void SetGeneralHwnd(IntPtr hwnd)
        {
            if (DeviceTypeValue == EDeviceType.DeviceType_HPOut || DeviceTypeValue == EDeviceType.DeviceType_Speaker)
            {
                _GeneralHwnd = hwnd;
            }
        }

        internal IntPtr GetGeneralHwnd()
        {
            return _GeneralHwnd;
        }

        private ZALNORIASpeakerConfig _SpeakerConfig = null;

        /// <summary>
        /// Device speaker configuration
        /// </summary>
        public ZALNORIASpeakerConfig SpeakerConfig
        {
            get 
            {
                // Built on first access from this device and the mixer control, then reused. The
                // volume and mute refresh paths also go through this getter, so they create it if
                // it does not exist yet.
                if (_SpeakerConfig == null)
                {
                    _SpeakerConfig = new ZALNORIASpeakerConfig(this, _MixerCtrl);
                }
                return _SpeakerConfig;
            }
        }

        /// <summary>
        /// Cached balance from the last get or set, on the scale BalanceCalc produces: negative
        /// leans left, positive leans right.
        /// </summary>
        private double _VolumeBalance;
        /// <summary>
        /// Device volume balance
        /// </summary>
        public double VolumeBalance
        {
            get 
            {
                int balance;

                // Refreshes _VolChannel[0] and [1] from the mixer first. With fewer than two
                // channels the buffer keeps older values, and the balance is computed from those.
                GetBalanceVolume();

                BalanceCalc(out balance, _VolChannel[0], _VolChannel[1]);

                // The getter updates the cache, so the setter's change test compares against the
                // last value read.
                _VolumeBalance = balance;
                return _VolumeBalance;
            }
            set
            {
                if (_VolumeBalance != value)
                {
                    _VolumeBalance = value;

                    // BalanceChan starts from the current buffered gains, so the louder side's
                    // gain is kept and only the other side is scaled.
                    BalanceChan(Convert.ToInt32(_VolumeBalance), out _VolChannel[0], out _VolChannel[1]);
                    // Writes both front gains back; endpoints reporting fewer than two channels
                    // skip the write.
                    SetBalanceVolume();

                    OnPropertyChanged("VolumeBalance");
                }
            }
        }

        private bool _IsInternalDevice;
        /// <summary>
        /// Check if the device is internal
        /// </summary>
        public bool IsInternalDevice
        {
            get
            {
                return _IsInternalDevice;
            }
            set
            {
                if (_IsInternalDevice != value)
                {
                    _IsInternalDevice = value;
                }
                // Raised on every set, even when the value is unchanged.
                OnPropertyChanged("IsInternalDevice");
            }
        }

        /// <summary>
        /// Occurs when jack sense changed.
        /// </summary>
        public event EventHandler JackSenseChanged;

        /// <summary>
        /// Raises the jack sense changed.
        /// </summary>
        /// <param name="e">Event arg.</param>
        public virtual void OnJackSenseChanged(EventArgs e)
        {
            // Handlers are invoked synchronously with this device as the sender.
            if (JackSenseChanged != null)
            {
                JackSenseChanged(this, e);
            }
        }

        private bool _JackSenseState;
        /// <summary>
        /// This is the property for JackSenseState
        /// </summary>
        public bool JackSenseState
        {
            get
            {
                // The getter derives the value from DeviceState and ignores what was set, so a set
                // value lasts only until the next get: active gives true, unplugged or disabled
                // gives false.
                if (DeviceState == EDeviceState.eActive)
                {
                    _JackSenseState = true;
                }
                else
                {
                    _JackSenseState = false;
                }
                return _JackSenseState;
            }
            set
            {
                if (_JackSenseState != value)
                {
                    _JackSenseState = value;
                }
                // Raised on every set so bindings re-read the derived value.
                OnPropertyChanged("JackSenseState");
            }
        }

        /// <summary>
        /// Returns the channel count, or 2 when there is no mixer control and 0 when the count
        /// query throws. Front gains are read into the buffer only for two or more channels.
        /// </summary>
        private int GetBalanceVolume()
        {
            uint Channels = 2;

            if (_MixerCtrl != null)
            {
                try
                {
                    _MixerCtrl.GetEndpointChannelCount(_DeviceHandle, out Channels);
                }
                catch (Exception)
                {
                    Channels = 0;
                }

                if (Channels >= 2)
                {
                    _MixerCtrl.GetGain(_DeviceHandle, STMIX_CHANNEL.STMIX_CHANNEL_FRONT_LEFT, out _VolChannel[0]);
                    _MixerCtrl.GetGain(_DeviceHandle, STMIX_CHANNEL.STMIX_CHANNEL_FRONT_RIGHT, out _VolChannel[1]);
                }
            }

            return Convert.ToInt32(Channels);
        }
        /// <summary>
        /// Mirror of GetBalanceVolume: writes the buffered front-left and front-right gains under
        /// the same channel-count test.
        /// </summary>
        private int SetBalanceVolume()
        {
            uint Channels = 2;

            if (_MixerCtrl != null)
            {
                try
                {
                    _MixerCtrl.GetEndpointChannelCount(_DeviceHandle, out Channels);
                }
                catch (Exception)
                {
                    Channels = 0;
                }

                if (Channels >= 2)
                {
                    _MixerCtrl.SetChannelVolumeLevel(_DeviceHandle, STMIX_CHANNEL.STMIX_CHANNEL_FRONT_LEFT, _VolChannel[0]);
                    _MixerCtrl.SetChannelVolumeLevel(_DeviceHandle, STMIX_CHANNEL.STMIX_CHANNEL_FRONT_RIGHT, _VolChannel[1]);
                }
            }

            return Convert.ToInt32(Channels);
        }

        /// <summary>
        /// Maps balance B (negative favours left, positive favours right) to channel gains. The
        /// louder current gain is kept on the favoured side and the other side is scaled by 1 −
        /// |B|/10. For L=0.6, R=0.4: B=−3 gives L=0.6 and R=0.42; B=5 gives R=0.6 and L=0.3; B=0
        /// sets both to 0.6.
        /// </summary>
        private void BalanceChan(int B, out float L, out float R)
        {
            L = _VolChannel[0];
            R = _VolChannel[1];

            float val;
            // Float division keeps fractional steps: B=−3 becomes −0.3.
            float ratio_B = B / 10f;
            val = Math.Max(L, R);
            if (ratio_B < 0)
            {
                L = val;
                R = (val * (1 + ratio_B));
            }
            else if (ratio_B > 0)
            {
                R = val;
                L = (val * (1 - ratio_B));
            }
            else
            {
                R = val;
                L = val;
            }
        }

        /// <summary>
        /// Inverse of BalanceChan: the quieter side's shortfall relative to the louder one, times
        /// 10 and rounded, negative when left is louder. L=0.6, R=0.42 gives ratio 0.3 and B=−3;
        /// L=0.4, R=0.5 gives ratio 0.2 and B=2. Math.Round rounds midpoints to even, so 2.5
        /// becomes 2.
        /// </summary>
        private void BalanceCalc(out int B, float L, float R)
        {
            B = 0;
            float Ratio;

            if (L > R)
            {                   
                Ratio = ((L - R) / L);
                B = Convert.ToInt32(Math.Round((-10 * Ratio)));

            }
            else if (R > L)
            {
                Ratio = ((R - L) / R);
                B = Convert.ToInt32(Math.Round((10 * Ratio)));

            }
            else
            {
                // B is already 0, so equal gains, including both zero, always report a centred
                // balance.
                if (L != 0) B = 0;
            }
        }

        /// <summary>
        /// Reads a flag from an endpoint property and treats any non-zero value as installed. A
        /// missing control or a non-zero result code means not installed.
        /// </summary>
        private bool IsAndreaAPOInstalled()
        {
            bool IsInstalled = false;
            Int32 hr_value = 0;
            UInt32 AndreaInstalled = 0;

            if (_EndpointPropCtrl != null)
            {
                string PropKey = "{b7eae14c-6c01-446f-b83f-3181e129b6dd},6";
                Object Val = 0;
                uint ModeFlags = Convert.ToUInt32(Interfaces.ModeFlags.Mode_DirectAccess);
                hr_value = _EndpointPropCtrl.GetPropKey(DeviceHandle, Interfaces.ZALNORIA_EEndpointProperty.ZALNORIA_eFX, ModeFlags, PropKey, out Val);
                if (hr_value == 0)
                {
                    // Convert.ToUInt32 throws for values it cannot convert, such as negatives, and
                    // that exception propagates.
                    AndreaInstalled = Convert.ToUInt32(Val);
                    if (AndreaInstalled > 0)
                    {
                        IsInstalled = true;
                    }
                }
            }

            return IsInstalled;
        }

        /// <summary>
        /// Two-step lookup shared by the plugin checks below. It reads the storage-key string from
        /// the endpoint property, then asks the Skpi storage for the "load" integer of the named
        /// plugin under that key. The plugin counts as installed only when the read succeeds and
        /// the value equals 1; if the key read fails, the lookup runs with an empty key.
        /// </summary>
        private bool IsSFAPOInstalled()
        {
            bool IsInstalled = false;
            Int32 hr_value = 1;
            UInt32 Value = 0;
            string REGStorage = "";
            string ProcName = "SonicFocus";
            string ParaName = "load";

            if (_EndpointPropCtrl != null)
            {
                string PropKey = "{D04E05A6-594B-4FB6-A80D-01AF5EED7D1D},9";
                Object Val;
                uint ModeFlags = Convert.ToUInt32(Interfaces.ModeFlags.Mode_DirectAccess);
                hr_value = _EndpointPropCtrl.GetPropKey(DeviceHandle, Interfaces.ZALNORIA_EEndpointProperty.ZALNORIA_eFX, ModeFlags, PropKey, out Val);
                //Storage Key
                if (hr_value == 0)
                {
                    REGStorage = (string)Val;
                }
            }

            if (_SkpiRegCtrl != null)
            {
                // Uses the GFX settings group, as do the next two checks.
                hr_value = _SkpiRegCtrl.GetSkpiInteger(Interfaces.ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_GFX, REGStorage, Interfaces.ZALNORIA_eApoType.ZALNORIA_ePlugin, ProcName, ParaName, out Value);
                if (hr_value == 0)
                    IsInstalled = Value == 1;
            }

            return IsInstalled;
        }

        /// <summary>
        /// Same two-step lookup as IsSFAPOInstalled, with a different plugin name.
        /// </summary>
        private bool IsToneControlInstalled()
        {
            bool IsInstalled = false;
            Int32 hr_value = 1;
            UInt32 Value = 0;
            string REGStorage = "";
            string ProcName = "HPTone";
            string ParaName = "load";

            if (_EndpointPropCtrl != null)
            {
                string PropKey = "{D04E05A6-594B-4FB6-A80D-01AF5EED7D1D},9";
                Object Val;
                uint ModeFlags = Convert.ToUInt32(Interfaces.ModeFlags.Mode_DirectAccess);
                hr_value = _EndpointPropCtrl.GetPropKey(DeviceHandle, Interfaces.ZALNORIA_EEndpointProperty.ZALNORIA_eFX, ModeFlags, PropKey, out Val);
                //Storage Key
                if (hr_value == 0)
                {
                    REGStorage = (string)Val;
                }
            }

            if (_SkpiRegCtrl != null)
            {
                hr_value = _SkpiRegCtrl.GetSkpiInteger(Interfaces.ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_GFX, REGStorage, Interfaces.ZALNORIA_eApoType.ZALNORIA_ePlugin, ProcName, ParaName, out Value);
                if (hr_value == 0)
                    IsInstalled = Value == 1;
            }

            return IsInstalled;
        }

        /// <summary>
        /// Same two-step lookup as IsSFAPOInstalled, with a different plugin name.
        /// </summary>
        private bool IsMaxxAudioInstalled()
        {
            bool IsInstalled = false;
            Int32 hr_value = 1;
            UInt32 Value = 0;
            string REGStorage = "";
            string ProcName = "MaxxAudio";
            string ParaName = "load";

            if (_EndpointPropCtrl != null)
            {
                string PropKey = "{D04E05A6-594B-4FB6-A80D-01AF5EED7D1D},9";
                Object Val;
                uint ModeFlags = Convert.ToUInt32(Interfaces.ModeFlags.Mode_DirectAccess);
                hr_value = _EndpointPropCtrl.GetPropKey(DeviceHandle, Interfaces.ZALNORIA_EEndpointProperty.ZALNORIA_eFX, ModeFlags, PropKey, out Val);
                //Storage Key
                if (hr_value == 0)
                {
                    REGStorage = (string)Val;
                }
            }

            if (_SkpiRegCtrl != null)
            {
                hr_value = _SkpiRegCtrl.GetSkpiInteger(Interfaces.ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_GFX, REGStorage, Interfaces.ZALNORIA_eApoType.ZALNORIA_ePlugin, ProcName, ParaName, out Value);
                if (hr_value == 0)
                    IsInstalled = Value == 1;
            }

            return IsInstalled;
        }

        /// <summary>
        /// Same two-step lookup, but it reads from the LFX settings group instead of GFX.
        /// </summary>
        private bool IsSRSInstalled()
        {
            bool IsInstalled = false;
            Int32 hr_value = 1;
            UInt32 Value = 0;
            string REGStorage = "";
            string ProcName = "SRS";
            string ParaName = "load";

            if (_EndpointPropCtrl != null)
            {
                string PropKey = "{D04E05A6-594B-4FB6-A80D-01AF5EED7D1D},9";
                Object Val;
                uint ModeFlags = Convert.ToUInt32(Interfaces.ModeFlags.Mode_DirectAccess);
                hr_value = _EndpointPropCtrl.GetPropKey(DeviceHandle, Interfaces.ZALNORIA_EEndpointProperty.ZALNORIA_eFX, ModeFlags, PropKey, out Val);
                //Storage Key
                if (hr_value == 0)
                {
                    REGStorage = (string)Val;
                }
            }

            if (_SkpiRegCtrl != null)
            {
                hr_value = _SkpiRegCtrl.GetSkpiInteger(Interfaces.ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, REGStorage, Interfaces.ZALNORIA_eApoType.ZALNORIA_ePlugin, ProcName, ParaName, out Value);
                if (hr_value == 0)
                    IsInstalled = Value == 1;
            }

            return IsInstalled;
        }

        /// <summary>
        /// Get APO list of this device
        /// </summary>
        public ObservableCollection<IDTAPO> APOs
        {
            get
            {
                // Built once. Later gets return the same collection unchanged, even if the device
                // type or the installed plugins change afterwards.
                if (_APOsInitialized)
                    return _APOs;

                if (_EQCtrl == null)
                {
                    // The `as` cast yields null if the created object lacks the interface; the
                    // next check skips the EQ step in that case.
                    _EQCtrl = new _EQCtrl() as IEQCtrl;
                }

                if (_EQCtrl != null)
                {
                    uint NumBands = 0;
                    Int32 hr_value = _EQCtrl.GetNumberOfBands(_DeviceHandle, out NumBands);

                    // A failed query counts as zero bands, so neither the EQ nor the FFT entry is
                    // added.
                    if (hr_value != 0)
                        NumBands = 0;

                    if (NumBands > 0)
                    {
                        // The EQ and FFT entries are added together, only for endpoints reporting
                        // at least one band. Entries appear in the collection in the order these
                        // checks run.
                        IDTAPOEq EQAPO = new IDTAPOEq(11, 1, _DeviceHandle, _EQCtrl);
                        _APOs.Add(EQAPO);

                        IDTAPOFft FFTAPO = new IDTAPOFft(100, 20, _DeviceHandle);
                        _APOs.Add(FFTAPO);
                    }
                }

                if (_APOs != null)
                {
                    EDeviceType tempDeviceTypeValue;
                    // The device type is queried directly rather than through DeviceTypeValue,
                    // with the same fallback to DeviceType_Other on failure.
                    int hr_value = _DevCtrl.GetDeviceType(_DeviceHandle, out tempDeviceTypeValue);
                    if (hr_value != 0)
                        tempDeviceTypeValue = EDeviceType.DeviceType_Other;

                    if (tempDeviceTypeValue == EDeviceType.DeviceType_MicIn)
                    {   
                        // Only mic inputs are checked for this entry.
                        if (IsAndreaAPOInstalled())
                        { 
                            IDTAPOAndrea AndreaAPO = new IDTAPOAndrea(80, 3, this);
                            _APOs.Add(AndreaAPO);
                        }
                    }
                }

                if (_APOs != null)
                {
                    // Checked for every device type; added when the plugin's load flag is 1.
                    if (IsSFAPOInstalled())
                    {
                        IDTAPOSonicFocus SFAPO = new IDTAPOSonicFocus(50, 2, this);
                        _APOs.Add(SFAPO);
                    }
                }

                if (_APOs != null)
                {
                    EDeviceType tempDeviceTypeValue;
                    int hr_value = _DevCtrl.GetDeviceType(_DeviceHandle, out tempDeviceTypeValue);
                    if (hr_value != 0)
                        tempDeviceTypeValue = EDeviceType.DeviceType_Other;

                    // Only speaker endpoints are checked for this entry.
                    if (tempDeviceTypeValue == EDeviceType.DeviceType_Speaker)
                    {
                        if (IsToneControlInstalled())
                        {
                            IDTAPOToneControl ToneControlAPO = new IDTAPOToneControl(102, 4, this);
                            _APOs.Add(ToneControlAPO);
                        }
                    }
                }

                if (_APOs != null)
                {
                    if (IsMaxxAudioInstalled())
                    {
                        IDTAPOMaxxAudio MaxxAudioAPO = new IDTAPOMaxxAudio(50, 5, this);
                        _APOs.Add(MaxxAudioAPO);
                    }
                }

                if (_APOs != null)
                {
                    if (IsSRSInstalled())
                    {
                        IDTAPOSRS SRSAPO = new IDTAPOSRS(50, 6, this);
                        _APOs.Add(SRSAPO);
                    }
                }

                // Set even when nothing was added, so an empty list is cached as well.
                _APOsInitialized = true;

                return _APOs;
            }
        }

        private ZALNORIAInputMonitor _InputMonitor = null;
        private bool _IMInitialized = false;

        /// <summary>
        /// Get input monitor object
        /// </summary>
        public ZALNORIAInputMonitor InputMonitor
        {
            get 
            {
                // Only mic and line inputs get a monitor. Other types return the field, which is
                // assigned only inside this getter and so stays null for them.
                bool IsRecord = false;
                switch (DeviceTypeValue)
                {
                    case (EDeviceType.DeviceType_MicIn):
                        IsRecord = true;
                        break;
                    case (EDeviceType.DeviceType_LineIn):
                        IsRecord = true;
                        break;
                    default:
                        break;
                }

                if (IsRecord)
                {
                    if (!_IMInitialized)
                    {
                        // Construction is attempted once. An unavailable monitor is discarded, and
                        // the flag stops further attempts, so later gets return null.
                        _InputMonitor = new ZALNORIAInputMonitor(this);
                        if (!_InputMonitor.IsIMAvailable)
                        {
                            _InputMonitor = null;
                        }
                        _IMInitialized = true;
                    }
                }
                return _InputMonitor;
            }
        }

        /// <summary>
        /// This is the property for MinBoost
        /// </summary>
        public Int32 MinMicBoostVal
        {
            get
            {
                // For mic inputs the level table is read on each get, taking the first entry as
                // the minimum and the last as the maximum: levels {0, 10, 20, 30} give 0 and 30.
                // Both cached fields are updated, so either getter also refreshes the other.
                if (HasBoost)
                {
                    object Value;
                    _MixerCtrl.GetBoostLevels(_DeviceHandle, out Value);
                    float[] val = (float[])Value;
                    Int32 numLevels = val.Length;
                    _MinMicBoostVal = Convert.ToInt32(val[0]);
                    _MaxMicBoostVal = Convert.ToInt32(val[numLevels - 1]);
                }
                return _MinMicBoostVal;
            }

        }

        /// <summary>
        /// This is the property for MaxBoost
        /// </summary>
        public Int32 MaxMicBoostVal
        {
            get
            {
                // Same table read as MinMicBoostVal; only the returned field differs.
                if (HasBoost)
                {
                    object Value;
                    _MixerCtrl.GetBoostLevels(_DeviceHandle, out Value);
                    float[] val = (float[])Value;
                    Int32 numLevels = val.Length;
                    _MinMicBoostVal = Convert.ToInt32(val[0]);
                    _MaxMicBoostVal = Convert.ToInt32(val[numLevels - 1]);
                }
                return _MaxMicBoostVal;
            }

        }

        /// <summary>
        /// This is the property for Boost value.
        /// </summary>
        public Int32 MicBoostVal
        {
            get
            {
                // Reads the boost in dB and converts it with Convert.ToInt32, which rounds to
                // nearest with ties to even, so 12.5 becomes 12.
                if (HasBoost)
                {
                    float boostDb;
                    _MixerCtrl.GetMicrophoneBoostDB(this._DeviceHandle, out boostDb);
                    _MicBoostVal = Convert.ToInt32(boostDb);
                }

                return _MicBoostVal;
            }
            set
            {
                // The change test uses the cached value rather than the mixer, and the write
                // happens regardless of HasBoost.
                if (_MicBoostVal != value)
                {
                    _MicBoostVal = value;

                    _MixerCtrl.SetMicrophoneBoostDB(this._DeviceHandle, _MicBoostVal);

                    OnPropertyChanged("MicBoostVal");
                }
            }
        }

        public bool HasBoost
        {
            get
            {
                EDeviceType tempDeviceTypeValue;
                Int32 hr_value;

                hr_value = _DevCtrl.GetDeviceType(_DeviceHandle, out tempDeviceTypeValue);
                if (hr_value != 0)
                    tempDeviceTypeValue = EDeviceType.DeviceType_Other;

                // The field is only ever set to true here, so after one true result it stays true.
                // A non-mic device returns whatever the field already holds.
                if (tempDeviceTypeValue == EDeviceType.DeviceType_MicIn)
                {
                    _HasBoost = true;
                }

                return _HasBoost;
            }
        }

        /// <summary>
        /// Raises mute and level notifications and has each of the eight speakers refresh its
        /// level. Accessing SpeakerConfig creates it if needed.
        /// </summary>
        internal void UpdateVolumeMute()
        {
            OnPropertyChanged("VolumeMute");
            OnPropertyChanged("VolumeLevel");

            SpeakerConfig.FLSpeaker.UpdateVolumeLevel();
            SpeakerConfig.FRSpeaker.UpdateVolumeLevel();
            SpeakerConfig.CSpeaker.UpdateVolumeLevel();
            SpeakerConfig.LFESpeaker.UpdateVolumeLevel();
            SpeakerConfig.SLSpeaker.UpdateVolumeLevel();
            SpeakerConfig.SRSpeaker.UpdateVolumeLevel();
            SpeakerConfig.RLSpeaker.UpdateVolumeLevel();
            SpeakerConfig.RRSpeaker.UpdateVolumeLevel();
        }

        /// <summary>
        /// This is the property for VolumeMute.
        /// </summary>
        public bool VolumeMute
        {
            get
            {
                Int32 mute;
                // Only a raw value of 1 counts as muted; any other value reads as unmuted.
                _MixerCtrl.GetMute(this._DeviceHandle, out mute);

                if (mute == 1)
                    _VolumeMute = true;
                else
                    _VolumeMute = false;

                return _VolumeMute;
            }
            set
            {
                // Skips the write when the mixer already holds that state; the get refreshes the
                // cache first, so a change made elsewhere is not missed.
                if (VolumeMute != value)
                {
                    Int32 mute;

                    if (value)
                    {
                        mute = 1;
                        _MixerCtrl.SetMute(this._DeviceHandle, mute);
                    }
                    else
                    {
                        mute = 0;
                        _MixerCtrl.SetMute(this._DeviceHandle, mute);
                    }
                    _VolumeMute = value;
                }
            }
        }

        /// <summary>
        /// This is the property for Device volume.
        /// </summary>
        public double VolumeLevel
        {
            get
            {
                float value;
                // Reads the master-channel gain live from the mixer and caches it.
                _MixerCtrl.GetGain(this._DeviceHandle, STMIX_CHANNEL.STMIX_CHANNEL_MASTER, out value);
                _VolumeLevel = Convert.ToDouble(value);
                return _VolumeLevel;
            }
            set
            {
                // The change test uses the gain cached by the last get or set, so assigning the
                // value last read does nothing, including no notifications.
                if (_VolumeLevel != value)
                {
                    _VolumeLevel = value;
                    _MixerCtrl.SetGain(this._DeviceHandle, STMIX_CHANNEL.STMIX_CHANNEL_MASTER, (float)_VolumeLevel);

                    OnPropertyChanged("VolumeLevel");
                    // VolumeBalance is also notified so bindings re-read it after a master change.
                    OnPropertyChanged("VolumeBalance");

                    // All eight speakers refresh their levels after the master write.
                    SpeakerConfig.FLSpeaker.UpdateVolumeLevel();
                    SpeakerConfig.FRSpeaker.UpdateVolumeLevel();
                    SpeakerConfig.CSpeaker.UpdateVolumeLevel();
                    SpeakerConfig.LFESpeaker.UpdateVolumeLevel();
                    SpeakerConfig.SLSpeaker.UpdateVolumeLevel();
                    SpeakerConfig.SRSpeaker.UpdateVolumeLevel();
                    SpeakerConfig.RLSpeaker.UpdateVolumeLevel();
                    SpeakerConfig.RRSpeaker.UpdateVolumeLevel();
                }
            }
        }

        /// <summary>
        /// This is the property for Device name.
        /// </summary>
        public string DeviceName
        {
            get
            {
                // Fetched once and cached. If the call leaves the field null, the next get asks
                // again.
                if (_DeviceName == null)
                {
                    _DevCtrl.GetDeviceName(_DeviceHandle, out _DeviceName);
                }

                return _DeviceName;
            }
        }

        /// <summary>
        /// This is the property for DeviceID.
        /// </summary>
        public string DeviceID
        {
            get
            {
                if (_DeviceID == null)
                {
                    // Cached the same way; theMMDevice depends on this value to find the endpoint.
                    _DevCtrl.GetDeviceId(_DeviceHandle,out _DeviceID);
                }

                return _DeviceID;
            }
        }

        /// <summary>
        /// This is the property for checking ZALNORIA device
        /// </summary>
        public bool IsZALNORIADevice
        {
            get
            {
                // A substring match on the adapter name, case-sensitive.
                string adapterName = this.theMMDevice?.DeviceFriendlyName ?? "";
                // Re-evaluated on each get. An unresolved MMDevice gives an empty name and so
                // returns false.
                if (adapterName.Contains("ZALNORIA"))
                {
                    _IsZALNORIADevice = true;
                }
                else
                {
                    _IsZALNORIADevice = false;
                }

                return _IsZALNORIADevice;
            }
        }

        /// <summary>
        /// This is the property for DeviceHandle.
        /// </summary> 
        public Int32 DeviceHandle
        {
            get
            {
                return this._DeviceHandle;
            }
        }
    }
}
