/*
 * Exposes lookups over the ports, render devices and capture devices held by one
 * ZALNORIADeviceEnumerator, which every member reads through the enumerator passed to the
 * constructor. Single ports and the speaker device are found afresh on each read. The side-grouped
 * port collections, the name-filtered device lists and the APO lookups are built on first use and
 * then served from fields. AllDeviceList also reorders the enumerator's own RenderDevices and
 * CaptureDevices in place before copying them. DefaultDeviceOrStateChanged clears two cached APO
 * lookups and raises PropertyChanged so bound readers fetch them again, while RestoreAll resets
 * every device's volume and named APOs and then the enumerator's advanced and power settings.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace TorneMex
{
    public class ZALNORIACommonParts : INotifyPropertyChanged
    {
        /// <summary>
        /// Set once by the constructor and read by every member; none of them test it for null.
        /// </summary>
        ZALNORIADeviceEnumerator _DeviceEnumerator = null;

        /// <summary>
        /// The six side collections stay null until InitializePortsGroup runs, so read them only
        /// through their properties.
        /// </summary>
        private ObservableCollection<ZALNORIAPort> _PortsRear = null;
        private ObservableCollection<ZALNORIAPort> _PortsFront = null;
        private ObservableCollection<ZALNORIAPort> _PortsLeft = null;
        private ObservableCollection<ZALNORIAPort> _PortsRight = null;
        private ObservableCollection<ZALNORIAPort> _PortsTop = null;
        private ObservableCollection<ZALNORIAPort> _PortsBottom = null;

        /// <summary>
        /// Guards InitializePortsGroup so the collections are built once; nothing sets it back to
        /// false.
        /// </summary>
        private bool _PortsGroupInitialized = false;

        internal ZALNORIACommonParts(ZALNORIADeviceEnumerator DevEnum)
        {
            _DeviceEnumerator = DevEnum;
        }

        /// <summary>
        /// Linear scan of the enumerator's Ports for the first port whose ID equals NID; returns
        /// null when no port has that ID, so PortA through PortF can each be null.
        /// </summary>
        private ZALNORIAPort GetPort(int NID)
        {
            ZALNORIAPort port = null;
            int portCount = _DeviceEnumerator.Ports.Count;
            for (int idx = 0; idx < portCount; ++idx)
            {
                if (_DeviceEnumerator.Ports[idx].ID == NID)
                {
                    port = _DeviceEnumerator.Ports[idx];
                    break;
                }
            }

            return port;
        }

        /// <summary>
        /// Each port getter rescans on every read, so it follows changes in the enumerator's Ports
        /// list and caches nothing.
        /// </summary>
        public ZALNORIAPort PortA
        {
            get
            {
                return GetPort(10); // Port A of KC code is 10
            }
        }
        public ZALNORIAPort PortB
        {
            get
            {
                return GetPort(11);//Port B of KC code is 11
            }
        }
        public ZALNORIAPort PortC
        {
            get
            {
                return GetPort(12);//Port C of KC code is 12
            }
        }
        public ZALNORIAPort PortD
        {
            get
            {
                return GetPort(13);//Port D of KC code is 13
            }
        }
        public ZALNORIAPort PortE
        {
            get
            {
                return GetPort(14);//Port E of KC code is 14
            }
        }
        public ZALNORIAPort PortF
        {
            get
            {
                return GetPort(15);//Port F of KC code is 15
            }
        }

        /// <summary>
        /// Runs once. Only jacks of type ZALNORIA_JACK are grouped, and each lands in the
        /// collection for its position. A jack whose position is none of the six is skipped. Ports
        /// added after the first call are never grouped.
        /// </summary>
        private void InitializePortsGroup()
        {
            if (!_PortsGroupInitialized)
            {
                _PortsRear = new ObservableCollection<ZALNORIAPort>();
                _PortsFront = new ObservableCollection<ZALNORIAPort>();
                _PortsLeft = new ObservableCollection<ZALNORIAPort>();
                _PortsRight = new ObservableCollection<ZALNORIAPort>();
                _PortsTop = new ObservableCollection<ZALNORIAPort>();
                _PortsBottom = new ObservableCollection<ZALNORIAPort>();

                // The position checks are separate ifs rather than else-ifs, but a port has one
                // JackPosition, so at most one of them adds it.
                foreach (ZALNORIAPort port in _DeviceEnumerator.Ports)
                {
                    // Ports of any other JackType are left out of every group.
                    if (port.JackType == EIDTJackType.ZALNORIA_JACK)
                    {
                        if (port.JackPosition == EIDTJackPosition.Rear)
                        {
                            _PortsRear.Add(port);
                        }
                        if (port.JackPosition == EIDTJackPosition.Front)
                        {
                            _PortsFront.Add(port);
                        }
                        if (port.JackPosition == EIDTJackPosition.Left)
                        {
                            _PortsLeft.Add(port);
                        }
                        if (port.JackPosition == EIDTJackPosition.Right)
                        {
                            _PortsRight.Add(port);
                        }
                        if (port.JackPosition == EIDTJackPosition.Top)
                        {
                            _PortsTop.Add(port);
                        }
                        if (port.JackPosition == EIDTJackPosition.Bottom)
                        {
                            _PortsBottom.Add(port);
                        }
                    }
                }

                _PortsGroupInitialized = true;
            }
        }

        /// <summary>
        /// Every group getter calls InitializePortsGroup first, so whichever one is read first
        /// builds all six collections together.
        /// </summary>
        public ObservableCollection<ZALNORIAPort> PortsRear
        {
            get
            {
                InitializePortsGroup();
                return _PortsRear;
            }
        }
        public ObservableCollection<ZALNORIAPort> PortsFront
        {
            get
            {
                InitializePortsGroup();
                return _PortsFront;
            }
        }
        public ObservableCollection<ZALNORIAPort> PortsLeft
        {
            get
            {
                InitializePortsGroup();
                return _PortsLeft;
            }
        }
        public ObservableCollection<ZALNORIAPort> PortsRight
        {
            get
            {
                InitializePortsGroup();
                return _PortsRight;
            }
        }
        public ObservableCollection<ZALNORIAPort> PortsTop
        {
            get
            {
                InitializePortsGroup();
                return _PortsTop;
            }
        }
        public ObservableCollection<ZALNORIAPort> PortsBottom
        {
            get
            {
                InitializePortsGroup();
                return _PortsBottom;
            }
        }

        /// <summary>
        /// Recomputed on each read: returns the first render device whose DeviceName contains
        /// "Speaker", matched case-sensitively, or null when none does; for names "Headphones" then
        /// "Speakers/Headphones" the second device is returned.
        /// </summary>
        public ZALNORIADevice DeviceSpeakers
        {
            get
            {
                ZALNORIADevice dev = null;
                int count = _DeviceEnumerator.RenderDevices.Count;
                for (int iIndex = 0; iIndex < count; iIndex++)
                {
                    string name = _DeviceEnumerator.RenderDevices[iIndex].DeviceName;
                    if (name.Contains("Speaker"))
                    {
                        dev = _DeviceEnumerator.RenderDevices[iIndex];
                        break;
                    }
                }

                return dev;
            }
        }

        private ObservableCollection<ZALNORIADevice> _SonicFocusDevList = new ObservableCollection<ZALNORIADevice>();
        public ObservableCollection<ZALNORIADevice> SonicFocusDevList
        {
            get
            {
                // An empty list is the sign that the list is not built yet, so when no render
                // device has a matching APO the scan repeats on every read. A device is added once
                // per matching APO, so a device listing two such entries appears twice.
                if (_SonicFocusDevList.Count == 0)
                {
                    string name;
                    foreach (ZALNORIADevice dev in _DeviceEnumerator.RenderDevices)
                    {
                        foreach (IDTAPO fun in dev.APOs)
                        {
                            name = fun.Name;
                            if (name.CompareTo(@"SonicFocus") == 0)
                            {
                                _SonicFocusDevList.Add(dev);
                            }
                        }
                    }
                }

                return _SonicFocusDevList;
            }
        }

        private ObservableCollection<ZALNORIADevice> _AndreaDevList = new ObservableCollection<ZALNORIADevice>();
        public ObservableCollection<ZALNORIADevice> AndreaDevList
        {
            get
            {
                // Same scheme as SonicFocusDevList, but over capture devices and APOs named
                // "Andrea".
                if (_AndreaDevList.Count == 0)
                {
                    string name;
                    foreach (ZALNORIADevice dev in _DeviceEnumerator.CaptureDevices)
                    {
                        foreach (IDTAPO fun in dev.APOs)
                        {
                            name = fun.Name;
                            if (name.CompareTo(@"Andrea") == 0)
                            {
                                _AndreaDevList.Add(dev);
                            }
                        }
                    }
                }

                return _AndreaDevList;
            }
        }

        private ObservableCollection<ZALNORIADevice> _AllDeviceList = new ObservableCollection<ZALNORIADevice>();
        public ObservableCollection<ZALNORIADevice> AllDeviceList
        {
            get
            {
                // Built only while empty, and the sorting below also runs only then; if both
                // enumerator lists are empty, the whole block repeats on every read.
                if (_AllDeviceList.Count == 0)
                {
                    int rcount = _DeviceEnumerator.RenderDevices.Count;
                    // Selection sort by the integer value of DeviceTypeValue, done in place on the
                    // enumerator's RenderDevices, so every other reader of that list sees the new
                    // order. Each pass finds the smallest remaining value and swaps it into slot
                    // i; for values 3,1,2 the first pass swaps slots 0 and 1 to give 1,3,2 and the
                    // second swaps slots 1 and 2 to give 1,2,3. Lists of zero or one device are
                    // left as they are.
                    if (rcount > 1)
                    {
                        int tmpInt;
                        ZALNORIADevice tmpDev = null;
                        for (int i = 0; i < rcount; ++i)
                        {
                            tmpInt = i;
                            for (int j = i + 1; j < rcount; ++j)
                            {
                                // Strict less-than keeps the earliest of equal values as the
                                // minimum, though a swap can still move equal entries past each
                                // other.
                                if (Convert.ToInt32(_DeviceEnumerator.RenderDevices[j].DeviceTypeValue) < Convert.ToInt32(_DeviceEnumerator.RenderDevices[tmpInt].DeviceTypeValue))
                                {
                                    tmpInt = j;
                                }
                            }
                            if (tmpInt != i)
                            {
                                tmpDev = _DeviceEnumerator.RenderDevices[tmpInt];
                                _DeviceEnumerator.RenderDevices[tmpInt] = _DeviceEnumerator.RenderDevices[i];
                                _DeviceEnumerator.RenderDevices[i] = tmpDev;
                            }
                        }
                    }

                    int ccount = _DeviceEnumerator.CaptureDevices.Count;
                    // Same in-place sort, applied to CaptureDevices.
                    if (ccount > 1)
                    {
                        int tmpInt;
                        ZALNORIADevice tmpDev = null;
                        for (int i = 0; i < ccount; ++i)
                        {
                            tmpInt = i;
                            for (int j = i + 1; j < ccount; ++j)
                            {
                                if (Convert.ToInt32(_DeviceEnumerator.CaptureDevices[j].DeviceTypeValue) < Convert.ToInt32(_DeviceEnumerator.CaptureDevices[tmpInt].DeviceTypeValue))
                                {
                                    tmpInt = j;
                                }
                            }
                            if (tmpInt != i)
                            {
                                tmpDev = _DeviceEnumerator.CaptureDevices[tmpInt];
                                _DeviceEnumerator.CaptureDevices[tmpInt] = _DeviceEnumerator.CaptureDevices[i];
                                _DeviceEnumerator.CaptureDevices[i] = tmpDev;
                            }
                        }
                    }

                    // Render devices are copied before capture devices, so the combined list holds
                    // all render entries first, and each part is ordered by device type.
                    foreach (ZALNORIADevice dev in _DeviceEnumerator.RenderDevices)
                    {
                        _AllDeviceList.Add(dev);
                    }
                    foreach (ZALNORIADevice dev in _DeviceEnumerator.CaptureDevices)
                    {
                        _AllDeviceList.Add(dev);
                    }
                }
                return _AllDeviceList;
            }
        }

        private IDTAPOAndrea _andreaFun = null;
        public IDTAPOAndrea andreaFun
        {
            get
            {
                // A null cache means nothing has been found yet, so the search reruns on each read
                // until a match exists; DefaultDeviceOrStateChanged sets it back to null.
                if (_andreaFun == null)
                {
                    foreach (ZALNORIADevice dev in _DeviceEnumerator.CaptureDevices)
                    {
                        foreach (IDTAPO fun in dev.APOs)
                        {
                            if (fun.Name == "Andrea")
                            {
                                // Among capture devices with an "Andrea" APO, a MicIn device's
                                // entry is kept for now, and a later MicIn match overwrites it. A
                                // default device's entry wins at once and ends the search,
                                // whatever its type. If neither case holds, the result stays null
                                // even though matching APOs exist.
                                if (dev.DeviceTypeValue == EDeviceType.DeviceType_MicIn)
                                {
                                    _andreaFun = fun as IDTAPOAndrea;
                                }
                                if (dev.DefaultDevice)
                                {
                                    _andreaFun = fun as IDTAPOAndrea;
                                    return _andreaFun;
                                }
                            }
                        }
                    }
                }

                return _andreaFun;
            }
        }     

        private IDTAPOSonicFocus _SFFun = null;
        public IDTAPOSonicFocus SFFun
        {
            get
            {
                if (_SFFun == null)
                {
                    foreach (ZALNORIADevice dev in _DeviceEnumerator.RenderDevices)
                    {
                        foreach (IDTAPO fun in dev.APOs)
                        {
                            if (fun.Name == "SonicFocus")
                            {
                                // Same selection rule as andreaFun, with speaker devices in place
                                // of MicIn devices.
                                if (dev.DeviceTypeValue == EDeviceType.DeviceType_Speaker)
                                {
                                    _SFFun = fun as IDTAPOSonicFocus;
                                }
                                if (dev.DefaultDevice)
                                {
                                    _SFFun = fun as IDTAPOSonicFocus;
                                    return _SFFun;
                                }
                            }
                        }
                    }
                }

                return _SFFun;
            }
        }

        private IDTAPOMaxxAudio _WavesFun = null;
        public IDTAPOMaxxAudio WavesFun
        {
            get
            {
                if (_WavesFun == null)
                {
                    foreach (ZALNORIADevice dev in _DeviceEnumerator.RenderDevices)
                    {
                        foreach (IDTAPO fun in dev.APOs)
                        {
                            // Unlike the two lookups above, any render device's "MaxxAudio" entry
                            // is taken regardless of device type; without a default-device match,
                            // the last one found across all render devices is kept.
                            if (fun.Name == "MaxxAudio")
                            {
                                _WavesFun = fun as IDTAPOMaxxAudio;
                                if (dev.DefaultDevice)
                                {
                                    return _WavesFun;
                                }
                            }
                        }
                    }
                }

                return _WavesFun;
            }
        }

        private IDTAPOEq _EQFun = null;
        public IDTAPOEq EQFun
        {
            get
            {
                if (_EQFun == null)
                {
                    foreach (ZALNORIADevice dev in _DeviceEnumerator.RenderDevices)
                    {
                        foreach (IDTAPO fun in dev.APOs)
                        {
                            // Same selection as WavesFun, for entries named "Eq".
                            if (fun.Name == "Eq")
                            {
                                _EQFun = fun as IDTAPOEq;
                                if (dev.DefaultDevice)
                                {
                                    return _EQFun;
                                }
                            }
                        }
                    }
                }

                return _EQFun;
            }
        }

        /// <summary>
        /// Only the SonicFocus and Andrea lookups are cleared; WavesFun, EQFun and the cached lists
        /// keep their values. Raising PropertyChanged after each reset makes bound readers call the
        /// getters again, which then search against the current default device.
        /// </summary>
        internal void DefaultDeviceOrStateChanged()
        {
            _SFFun = null;
            OnPropertyChanged("SFFun");
            _andreaFun = null;
            OnPropertyChanged("andreaFun");
        }

        uint _LanguageID = 0;
        public uint LanguageID
        {
            get
            {
                // Starts as failure, so the cached value is left untouched unless the storage call
                // returns 0.
                int hResult = 1/*E_FAIL*/;
                uint languageId = 0;
                try
                {
                    TorneMex.Interfaces.IStorageCtrl StorageCtrl = _DeviceEnumerator._StorageCtrl;
                    string pSettingName = "Config_Lang";
                    // A null _StorageCtrl or any exception inside the call ends in the catch below
                    // instead of reaching the caller.
                    hResult = StorageCtrl.GetStorageInteger(
                        TorneMex.Interfaces.ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_CONFIG,
                        TorneMex.Interfaces.ZALNORIA_EApp.ZALNORIA_eApp_Shared,
                        null,
                        pSettingName,
                        out languageId);
                }
                catch (System.Exception)
                {
                    hResult = 1/*E_FAIL*/;
                    languageId = 0;
                }

                // Only a successful read replaces the cache, so a failed read returns the last
                // good value, or 0 if no read has succeeded yet; a read returning 7 followed by a
                // failing read returns 7 both times.
                if (hResult == 0/*S_OK*/)
                {
                    _LanguageID = languageId;
                }

                return _LanguageID;
            }
        }

        /// <summary>
        /// Resets every render device and then every capture device, volume and boost first. Each
        /// APO whose Name matches one of the listed strings is cast to its interface and told to
        /// restore itself, and APOs with other names are skipped. The enumerator's advanced and
        /// power settings are restored last, and the cached lookups in this class are left as they
        /// are.
        /// </summary>
        public void RestoreAll()
        {
            foreach (ZALNORIADevice dev in _DeviceEnumerator.RenderDevices)
            {
                dev.ResetVolumeAndBoost();
                // The checks are independent ifs, but each Name equals at most one of the strings,
                // so each APO is restored at most once.
                foreach (IDTAPO fun in dev.APOs)
                {
                    if (fun.Name == "Eq")
                    {
                        IDTAPOEq eq = fun as IDTAPOEq;
                        eq.RestoreToneControl();
                    }
                    if (fun.Name == "MaxxAudio")
                    {
                        IDTAPOMaxxAudio maxxAudio = fun as IDTAPOMaxxAudio;
                        maxxAudio.RestoreMaxxAudio();
                    }
                    if (fun.Name == "SonicFocus")
                    {
                        IDTAPOSonicFocus sonicFocus = fun as IDTAPOSonicFocus;
                        sonicFocus.RestoreSonicFocus();
                    }
                    if (fun.Name == "ToneControl")
                    {
                        IDTAPOToneControl toneControl = fun as IDTAPOToneControl;
                        toneControl.RestoreToneControl();
                    }
                    if (fun.Name == "SRS")
                    {
                        IDTAPOSRS srs = fun as IDTAPOSRS;
                        srs.RestoreSRS();
                    }
                }
            }

            foreach (ZALNORIADevice dev in _DeviceEnumerator.CaptureDevices)
            {
                dev.ResetVolumeAndBoost();
                foreach (IDTAPO fun in dev.APOs)
                {
                    // Capture devices restore only APOs named "Andrea"; any other APO they list is
                    // left alone.
                    if (fun.Name == "Andrea")
                    {
                        IDTAPOAndrea andrea = fun as IDTAPOAndrea;
                        andrea.RestoreAndrea();
                    }
                }
            }

            _DeviceEnumerator.AdvSettings.RestoreAdvSettings();
            _DeviceEnumerator.PowerMgr.RestorePwrManager();
        }

        /// <summary>
        /// Starting with an empty delegate means PropertyChanged has a handler from construction,
        /// so OnPropertyChanged invokes it without checking for null.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
