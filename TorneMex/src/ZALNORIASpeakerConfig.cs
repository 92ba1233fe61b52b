/*
 * Exposes one audio device's speaker setup to a bindable UI: eight speaker items created on first
 * use, the list of layouts that stored flags allow, and the layout the device currently reports.
 * The device's channel mask is read through IDeviceCtrl2 and reduced to an eSpeakerConfig.
 * Choosing a layout writes a channel mask back and enables the matching speaker items. The
 * channelVol array mirrors each item's volume level; when ChannelVolumeSync is on, a change on one
 * enabled channel shifts every enabled channel by the same amount. A size change on the front pair
 * sets the MaxxAudio output mode while the device is in stereo.
 */
#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

using TorneMex;
using TorneMex.Interfaces;

#endregion
namespace TorneMex
{
    /// <summary>
    /// Implements INotifyPropertyChanged for binding. Implements IDisposable so any test tone
    /// playing on the speaker items can be stopped.
    /// </summary>
    public class ZALNORIASpeakerConfig : INotifyPropertyChanged, IDisposable
    {
        #region Speaker Configuration Flag 
        /// <summary>
        /// Sets the length of channelVol and of the per-call enable array in AdjustValues, one slot
        /// per speaker item.
        /// </summary>
        public const int MAXCHAN = 8;

        /// <summary>
        /// Bit flags for the stored "Config_SpkFlags" integer that ConfigList decodes. ConfigList
        /// maps only the stereo, 3.1, quad, 5.1 and 7.1 bits to list entries, so SPK_MASK_HP and
        /// SPK_MASK_61 add nothing to it.
        /// </summary>
        public const int SPK_MASK_HP = 0x01;
        public const int SPK_MASK_STEREO = 0x02;
        public const int SPK_MASK_31 = 0x04;
        public const int SPK_MASK_QUAD = 0x08;
        public const int SPK_MASK_51 = 0x10;
        public const int SPK_MASK_61 = 0x20;
        public const int SPK_MASK_71 = 0x40;
        #endregion

        #region local variables and routines

        /// <summary>
        /// Holds the device handle, controls, APO list and MMDevice that the speaker items and the
        /// configuration read and write go through.
        /// </summary>
        private ZALNORIADevice _CurrentDevice = null;
        private IMixerCtrl2 _spkrMixerCtrl = null;
        /// <summary>
        /// One instance is passed to all eight speaker items, so they share it rather than each
        /// creating their own.
        /// </summary>
        private ZALNORIASpeakerCOMApi _spkrCOMApi = new ZALNORIASpeakerCOMApi();
        /// <summary>
        /// Built once in the constructor from the device's MMDevice and shared by every speaker
        /// item for test-tone playback.
        /// </summary>
        private ZALNORIASpeakerPlayStream _spkrPlayStream;

		// Min. and max. values for the LFE, Center and Surround channels
        private const double MinChannelVolume = 0.0;
        private const double MaxChannelVolume = 1.0;
        /// <summary>
        /// Slot order is 0 front left, 1 front right, 2 center, 3 LFE, 4 back left, 5 back right, 6
        /// side left, 7 side right. Each slot holds the level last read from its item, which
        /// AdjustValues treats as the "before" value of a change.
        /// </summary>
        private double[] channelVol = new double[MAXCHAN];
        /// <summary>
        /// When true, ChannelVolChangedHandle moves all enabled channels together instead of
        /// leaving each channel independent.
        /// </summary>
        private bool _ChannelVolumeSync = false;

        /// <summary>
        /// Backing fields for the speaker properties below. Each stays null until its property is
        /// first read, and the getter then builds it.
        /// </summary>
        private ZALNORIASpeakerItem _FRSpeaker;
        private ZALNORIASpeakerItem _FLSpeaker;
        private ZALNORIASpeakerItem _CSpeaker;
        private ZALNORIASpeakerItem _LFESpeaker;
        private ZALNORIASpeakerItem _RRSpeaker;
        private ZALNORIASpeakerItem _RLSpeaker;
        private ZALNORIASpeakerItem _SRSpeaker;
        private ZALNORIASpeakerItem _SLSpeaker;
        /// <summary>
        /// Filled on first read of ConfigList from stored flags, in a fixed order that
        /// ConfigListLocID mirrors.
        /// </summary>
        private ObservableCollection<eSpeakerConfig> _ConfigList = new ObservableCollection<eSpeakerConfig>();
        /// <summary>
        /// Parallel to _ConfigList, so an index into one names the same layout in the other.
        /// SelectedConfig relies on this.
        /// </summary>
        private ObservableCollection<string> _ConfigListLocID = new ObservableCollection<string>();
        /// <summary>
        /// Index into ConfigListLocID, not an eSpeakerConfig value.
        /// </summary>
        private int _SelectedConfig = 0;

        /// <summary>
        /// Creates no speaker items here. They appear on first access to their properties, and each
        /// then seeds its channelVol slot.
        /// </summary>
        internal ZALNORIASpeakerConfig(ZALNORIADevice selectedDevice, IMixerCtrl2 MixerCtrl)
        {
            _CurrentDevice = selectedDevice;
            _spkrMixerCtrl = MixerCtrl;
            // Dereferences selectedDevice, so a null device throws here instead of being stored.
            _spkrPlayStream = new ZALNORIASpeakerPlayStream(selectedDevice.theMMDevice);
        }

        /// <summary>
        /// Runs whenever any speaker item reports a volume change. It updates the channelVol mirror
        /// from every item's level, and with sync on first shifts all enabled channels.
        /// </summary>
        void ChannelVolChangedHandle(object sender, EventArgs e)
        {
            // With sync off, only the refresh at the end runs, so each channel keeps its own
            // level.
            if (ChannelVolumeSync)
            {
                // If the sender's ChannelNameLocID matches none of the names below, these stay 0,
                // and the front-left slot is treated as having moved to level 0.
                int channelIndex = 0;
                double npos = 0;
                ZALNORIASpeakerItem senderSpkItem = sender as ZALNORIASpeakerItem;
                // The sender's localization ID selects the channelVol slot; the slot order matches
                // the layout noted on channelVol.
                string channelName = senderSpkItem.ChannelNameLocID;

                // npos is the sender's new level, read back from its property.
                // channelVol[channelIndex] still holds the previous level, because the mirror was
                // last refreshed at the end of the previous event.
                if (channelName.CompareTo("IDS_SPK_LEFT") == 0) // Front Left
                {
                    channelIndex = 0;
                    npos = FLSpeaker.ChannelVolumeLevel;
                }
                else if (channelName.CompareTo("IDS_SPK_RIGHT") == 0)
                {
                    channelIndex = 1;
                    npos = FRSpeaker.ChannelVolumeLevel;
                }
                else if (channelName.CompareTo("IDS_SPK_CENTER") == 0)
                {
                    channelIndex = 2;
                    npos = CSpeaker.ChannelVolumeLevel;
                }
                else if (channelName.CompareTo("IDS_SPK_LFE") == 0) // Low frequency
                {
                    channelIndex = 3;
                    npos = LFESpeaker.ChannelVolumeLevel;
                }
                else if (channelName.CompareTo("IDS_SPK_BLEFT") == 0) // Back Left
                {
                    channelIndex = 4;
                    npos = RLSpeaker.ChannelVolumeLevel;
                }
                else if (channelName.CompareTo("IDS_SPK_BRIGHT") == 0) // Back Right
                {
                    channelIndex = 5;
                    npos = RRSpeaker.ChannelVolumeLevel;
                }
                else if (channelName.CompareTo("IDS_TIP_SPEAKER_SL") == 0) // Side Left
                {
                    channelIndex = 6;
                    npos = SLSpeaker.ChannelVolumeLevel;
                }
                else if (channelName.CompareTo("IDS_TIP_SPEAKER_SR") == 0) // Side Right
                {
                    channelIndex = 7;
                    npos = SRSpeaker.ChannelVolumeLevel;
                }

                // Shifts every enabled slot of channelVol by the difference between npos and the
                // old level, clamped to 0..1.
                AdjustValues(channelIndex, npos);

                // Pushes the adjusted mirror into every item, disabled ones included; disabled
                // slots were left unchanged by AdjustValues.
                FLSpeaker.SetChannelVolume(STMIX_CHANNEL.STMIX_CHANNEL_FRONT_LEFT, channelVol[0]);
                FRSpeaker.SetChannelVolume(STMIX_CHANNEL.STMIX_CHANNEL_FRONT_RIGHT, channelVol[1]);
                CSpeaker.SetChannelVolume(STMIX_CHANNEL.STMIX_CHANNEL_FRONT_CENTER, channelVol[2]);
                LFESpeaker.SetChannelVolume(STMIX_CHANNEL.STMIX_CHANNEL_LOW_FREQUENCY, channelVol[3]);
                RLSpeaker.SetChannelVolume(STMIX_CHANNEL.STMIX_CHANNEL_BACK_LEFT, channelVol[4]);
                RRSpeaker.SetChannelVolume(STMIX_CHANNEL.STMIX_CHANNEL_BACK_RIGHT, channelVol[5]);
                SLSpeaker.SetChannelVolume(STMIX_CHANNEL.STMIX_CHANNEL_SIDE_LEFT, channelVol[6]);
                SRSpeaker.SetChannelVolume(STMIX_CHANNEL.STMIX_CHANNEL_SIDE_RIGHT, channelVol[7]);



            }

            // Re-reads all eight levels so the next change has a correct "before" value in
            // channelVol. This runs whether sync is on or off.
            channelVol[0] = FLSpeaker.ChannelVolumeLevel;
            channelVol[1] = FRSpeaker.ChannelVolumeLevel;
            channelVol[2] = CSpeaker.ChannelVolumeLevel;
            channelVol[3] = LFESpeaker.ChannelVolumeLevel;
            channelVol[4] = RLSpeaker.ChannelVolumeLevel;
            channelVol[5] = RRSpeaker.ChannelVolumeLevel;
            channelVol[6] = SLSpeaker.ChannelVolumeLevel;
            channelVol[7] = SRSpeaker.ChannelVolumeLevel;
        }

        /// <summary>
        /// Computes delta = npos minus the old level of channelIndex, adds it to every enabled slot
        /// of channelVol and clamps each slot to 0..1. Example: FL 0.5, FR 0.9, and FL is moved to
        /// 0.8 gives delta 0.3, so FL becomes 0.8 and FR becomes 1.2, clamped to 1.0. Disabled
        /// slots are not touched.
        /// </summary>
        private void AdjustValues(int channelIndex, double npos)
        {
            int i;
            double delta;
            double currentMax, currentMin, max, min;
            // Snapshot of each item's IsEnable, indexed like channelVol. Reading the properties
            // creates any item that does not exist yet.
            bool[] spkEnable = new bool[MAXCHAN];


            for (i = 0; i < MAXCHAN; i++)
            {
                switch (i)
                {
                    case 0:
                        spkEnable[0] = FLSpeaker.IsEnable;
                        break;
                    case 1:
                        spkEnable[1] = FRSpeaker.IsEnable;
                        break;
                    case 2:
                        spkEnable[2] = CSpeaker.IsEnable;
                        break;
                    case 3:
                        spkEnable[3] = LFESpeaker.IsEnable;
                        break;
                    case 4:
                        spkEnable[4] = RLSpeaker.IsEnable;
                        break;
                    case 5:
                        spkEnable[5] = RRSpeaker.IsEnable;
                        break;
                    case 6:
                        spkEnable[6] = SLSpeaker.IsEnable;
                        break;
                    case 7:
                        spkEnable[7] = SRSpeaker.IsEnable;
                        break;
                }

            }

            // The extremes start at 1.0 and 0.0, so they move only if an enabled slot lies outside
            // 0..1. With every level in range, max becomes 1 + delta and min becomes delta.
            currentMax = 1.0;
            currentMin = 0.0;
  
            for (i = 0; i < MAXCHAN; i++)
            {
                if (spkEnable[i] == true)
                {
                    if (currentMax < channelVol[i])
                        currentMax = channelVol[i];
                    if (currentMin > channelVol[i])
                        currentMin = channelVol[i];
                }
            }

            // Because the extremes start at the ends of the range, these two limits only change
            // delta when it falls below -1 or rises above 1. Example: delta -1.4 becomes -1.0.
            delta = npos - channelVol[channelIndex];

            max = currentMax + delta;
            min = currentMin + delta;

            if (max < 0.0)
                delta = -1 * currentMax;
            if (min > 1.0)
                delta = 1.0 - currentMin;


            // Clamping each slot separately means channels that hit 0 or 1 lose their offset to
            // the others. After a large move and a move back, the earlier spacing is not restored.
            for (i = 0; i < MAXCHAN; i++)
            {
                if (spkEnable[i] == true)
                {
                    channelVol[i] += delta;
                    if (channelVol[i] < 0.0)
                        channelVol[i] = 0.0;
                    if (channelVol[i] > 1.0)
                        channelVol[i] = 1.0;
                }
            }
        }

        #endregion

        #region Bindable Properties

        /// <summary>
        /// Bound by the UI to turn linked channel volume on or off. Setting it raises
        /// PropertyChanged every time, even when the value does not change.
        /// </summary>
        public bool ChannelVolumeSync
        {
            get { return _ChannelVolumeSync; }
            set
            {
                _ChannelVolumeSync = value;
                OnPropertyChanged("ChannelVolumeSync");
            }
        }

        /// <summary>
        /// Only FL and FR subscribe to this event. Whichever of the two fires, the new output mode
        /// is chosen from FRSpeaker.Size.
        /// </summary>
        void SpeakerSizeChangedHandle(object sender, EventArgs e)
        {


            // Reads the layout from the device each time; in any non-stereo layout a size change
            // has no effect on the APOs.
            if (GetSpeakerConfiguration() == eSpeakerConfig.SPK_STEREO)
            {

                // Every APO whose Name equals "MaxxAudio" is updated, not just the first one
                // found.
                foreach (IDTAPO IDTAPOObj in _CurrentDevice.APOs)
                {
                    string IDTAPOName = IDTAPOObj.Name;
                    if (IDTAPOName.CompareTo("MaxxAudio") == 0)
                    {
                        IDTAPOMaxxAudio _MaxxAudio = IDTAPOObj as IDTAPOMaxxAudio;

                        // Small and Large are the only sizes handled. Any other size leaves
                        // OutputMode as it was.
                        if (FRSpeaker.Size == eSpeakerSize.Small)
                        {
                            _MaxxAudio.OutputMode = Convert.ToInt32(eWavesOutputMode.OUTPUTMODE_EXT_SPK);
                        }
                        if (FRSpeaker.Size == eSpeakerSize.Large)
                        {
                            _MaxxAudio.OutputMode = Convert.ToInt32(eWavesOutputMode.OUTPUTMODE_LARGE_EXT_SPK);
                        }
                    }
                }


            }
        }

        /// <summary>
        /// Creates the item on first read. The other seven speaker properties follow the same
        /// pattern, each seeding the channelVol slot that matches the layout on channelVol.
        /// </summary>
        public ZALNORIASpeakerItem FRSpeaker
        {
            get
            {
                if (_FRSpeaker == null)
                {
                    _FRSpeaker = new ZALNORIASpeakerItem(_CurrentDevice.DeviceHandle, _spkrCOMApi, _spkrMixerCtrl, eSpeakerChan.Rfront, _spkrPlayStream);
                    // Seeds slot 1 so the first sync adjustment has a correct "before" value for
                    // this channel.
                    channelVol[1] = _FRSpeaker.ChannelVolumeLevel;
                    // The front pair is enabled on creation. The other items keep their default
                    // until UpdateSpeakerItems sets them.
                    _FRSpeaker.IsEnable = true;

                    _FRSpeaker.ChannelVolChanged +=
                        new EventHandler(ChannelVolChangedHandle);

                    // Only the front pair forwards size changes, and SpeakerSizeChangedHandle
                    // reacts to them.
                    _FRSpeaker.SpeakerSizeChanged +=
                        new EventHandler(SpeakerSizeChangedHandle);
               }
                return _FRSpeaker;
            }
        }

        public ZALNORIASpeakerItem FLSpeaker
        {
            get
            {
                if (_FLSpeaker == null)
                {
                    _FLSpeaker = new ZALNORIASpeakerItem(_CurrentDevice.DeviceHandle, _spkrCOMApi, _spkrMixerCtrl, eSpeakerChan.Lfront, _spkrPlayStream);
                    channelVol[0] = _FLSpeaker.ChannelVolumeLevel;
                    _FLSpeaker.IsEnable = true;

                    _FLSpeaker.ChannelVolChanged +=
                        new EventHandler(ChannelVolChangedHandle);

                    _FLSpeaker.SpeakerSizeChanged +=
                        new EventHandler(SpeakerSizeChangedHandle);
                }
                return _FLSpeaker;
            }
        }

        public ZALNORIASpeakerItem CSpeaker
        {
            get
            {
                if (_CSpeaker == null)
                {
                    _CSpeaker = new ZALNORIASpeakerItem(_CurrentDevice.DeviceHandle, _spkrCOMApi, _spkrMixerCtrl, eSpeakerChan.Center, _spkrPlayStream);
                    channelVol[2] = _CSpeaker.ChannelVolumeLevel;
                    // Center, LFE, back and side items subscribe to volume changes only and are
                    // not enabled here.
                    _CSpeaker.ChannelVolChanged +=
                        new EventHandler(ChannelVolChangedHandle);
                }
                return _CSpeaker;
            }
        }

        public ZALNORIASpeakerItem LFESpeaker
        {
            get
            {
                if (_LFESpeaker == null)
                {
                    _LFESpeaker = new ZALNORIASpeakerItem(_CurrentDevice.DeviceHandle, _spkrCOMApi, _spkrMixerCtrl, eSpeakerChan.LFE, _spkrPlayStream);
                    channelVol[3] = _LFESpeaker.ChannelVolumeLevel;
                    _LFESpeaker.ChannelVolChanged +=
                        new EventHandler(ChannelVolChangedHandle);
                }
                return _LFESpeaker;
            }
        }

        public ZALNORIASpeakerItem RRSpeaker
        {
            get
            {
                if (_RRSpeaker == null)
                {
                    _RRSpeaker = new ZALNORIASpeakerItem(_CurrentDevice.DeviceHandle, _spkrCOMApi, _spkrMixerCtrl, eSpeakerChan.Rrear, _spkrPlayStream);
                    channelVol[5] = _RRSpeaker.ChannelVolumeLevel;
                    _RRSpeaker.ChannelVolChanged +=
                        new EventHandler(ChannelVolChangedHandle);
                }
                return _RRSpeaker;
            }
        }

        public ZALNORIASpeakerItem RLSpeaker
        {
            get
            {
                if (_RLSpeaker == null)
                {
                    _RLSpeaker = new ZALNORIASpeakerItem(_CurrentDevice.DeviceHandle, _spkrCOMApi, _spkrMixerCtrl, eSpeakerChan.Lrear, _spkrPlayStream);
                    channelVol[4] = _RLSpeaker.ChannelVolumeLevel;
                    _RLSpeaker.ChannelVolChanged +=
                        new EventHandler(ChannelVolChangedHandle);
                }
                return _RLSpeaker;
            }
        }

        public ZALNORIASpeakerItem SRSpeaker
        {
            get
            {
                if (_SRSpeaker == null)
                {
                    _SRSpeaker = new ZALNORIASpeakerItem(_CurrentDevice.DeviceHandle, _spkrCOMApi, _spkrMixerCtrl, eSpeakerChan.Rside, _spkrPlayStream);
                    channelVol[7] = _SRSpeaker.ChannelVolumeLevel;
                    _SRSpeaker.ChannelVolChanged +=
                        new EventHandler(ChannelVolChangedHandle);
                }
                return _SRSpeaker;
            }
        }

        public ZALNORIASpeakerItem SLSpeaker
        {
            get
            {
                if (_SLSpeaker == null)
                {
                    _SLSpeaker = new ZALNORIASpeakerItem(_CurrentDevice.DeviceHandle, _spkrCOMApi, _spkrMixerCtrl, eSpeakerChan.Lside, _spkrPlayStream);
                    channelVol[6] = _SLSpeaker.ChannelVolumeLevel;
                    _SLSpeaker.ChannelVolChanged +=
                        new EventHandler(ChannelVolChangedHandle);
                }
                return _SLSpeaker;
            }
        }

        /// <summary>
        /// Sets IsEnable on all eight items for the given layout, then has each item refresh its
        /// level. Any layout not listed, such as SPK_71W, leaves the enable flags as they were but
        /// still runs the refresh.
        /// </summary>
        void UpdateSpeakerItems(eSpeakerConfig spkConfig)
        {
            switch (spkConfig)
            {
                case eSpeakerConfig.SPK_STEREO:
                    FLSpeaker.IsEnable = true;
                    FRSpeaker.IsEnable = true;
                    CSpeaker.IsEnable = false;
                    LFESpeaker.IsEnable = false;
                    RLSpeaker.IsEnable = false;
                    RRSpeaker.IsEnable = false;
                    SLSpeaker.IsEnable = false;
                    SRSpeaker.IsEnable = false;
                    break;
                case eSpeakerConfig.SPK_31:
                    FLSpeaker.IsEnable = true;
                    FRSpeaker.IsEnable = true;
                    CSpeaker.IsEnable = true;
                    LFESpeaker.IsEnable = true;
                    RLSpeaker.IsEnable = false;
                    RRSpeaker.IsEnable = false;
                    SLSpeaker.IsEnable = false;
                    SRSpeaker.IsEnable = false;
                    break;
                case eSpeakerConfig.SPK_QUAD:
                    FLSpeaker.IsEnable = true;
                    FRSpeaker.IsEnable = true;
                    CSpeaker.IsEnable = false;
                    LFESpeaker.IsEnable = false;
                    RLSpeaker.IsEnable = true;
                    RRSpeaker.IsEnable = true;
                    SLSpeaker.IsEnable = false;
                    SRSpeaker.IsEnable = false;
                    break;
                case eSpeakerConfig.SPK_51:
                    FLSpeaker.IsEnable = true;
                    FRSpeaker.IsEnable = true;
                    CSpeaker.IsEnable = true;
                    LFESpeaker.IsEnable = true;
                    RLSpeaker.IsEnable = true;
                    RRSpeaker.IsEnable = true;
                    SLSpeaker.IsEnable = false;
                    SRSpeaker.IsEnable = false;
                    break;
                // SPK_71H enables front, center, LFE, back and side: all eight items.
                case eSpeakerConfig.SPK_71H:
                    FLSpeaker.IsEnable = true;
                    FRSpeaker.IsEnable = true;
                    CSpeaker.IsEnable = true;
                    LFESpeaker.IsEnable = true;
                    RLSpeaker.IsEnable = true;
                    RRSpeaker.IsEnable = true;
                    SLSpeaker.IsEnable = true;
                    SRSpeaker.IsEnable = true;
                    break;
            }

            // Runs after the flags are set, so each item refreshes with its new enable state.
            FLSpeaker.UpdateVolumeLevel();
            FRSpeaker.UpdateVolumeLevel();
            CSpeaker.UpdateVolumeLevel();
            LFESpeaker.UpdateVolumeLevel();
            RLSpeaker.UpdateVolumeLevel();
            RRSpeaker.UpdateVolumeLevel();
            SLSpeaker.UpdateVolumeLevel();
            SRSpeaker.UpdateVolumeLevel();

        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Converts the device channel bits into the SPK_MAP mask. It starts at left and right, so
        /// the front pair always counts as present. If GetDeviceChannels throws, channelID keeps
        /// its preset of left and right and the result is stereo.
        /// </summary>
        private uint spkMapping()
        {
            uint maskVal = ZALNORIAAudioConst.SPK_MAP_LEFT | ZALNORIAAudioConst.SPK_MAP_RIGHT;
            // When the device control is not an IDeviceCtrl2, the device is never asked, and the
            // result is left plus right, which GetSpeakerConfiguration reads as stereo.
            IDeviceCtrl2 _IDeviceCtrl2 = _CurrentDevice.DeviceCtrl as IDeviceCtrl2;
            if (_IDeviceCtrl2 != null)
            {
                uint channelID = (uint)(STMIX_CHANNEL.STMIX_CHANNEL_FRONT_LEFT | STMIX_CHANNEL.STMIX_CHANNEL_FRONT_RIGHT);
                try
                {
                    _IDeviceCtrl2.GetDeviceChannels(_CurrentDevice.DeviceHandle, out channelID);
                }
                catch (Exception)
                {
                    maskVal = ZALNORIAAudioConst.SPK_MAP_LEFT | ZALNORIAAudioConst.SPK_MAP_RIGHT;
                }

                // Each STMIX channel bit sets one SPK_MAP bit. Front left/right of center map to
                // the wide bits, and side left/right map to the side bits.
                if ((channelID & Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_FRONT_LEFT)) > 0)
                {
                    maskVal |= ZALNORIAAudioConst.SPK_MAP_LEFT;
                }

                if ((channelID & Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_FRONT_RIGHT)) > 0)
                {
                    maskVal |= ZALNORIAAudioConst.SPK_MAP_RIGHT;
                }
                if ((channelID & Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_FRONT_CENTER)) > 0)
                {
                    maskVal |= ZALNORIAAudioConst.SPK_MAP_CENT;
                }
                if ((channelID & Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_LOW_FREQUENCY)) > 0)
                {
                    maskVal |= ZALNORIAAudioConst.SPK_MAP_LFE;
                }
                if ((channelID & Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_BACK_LEFT)) > 0)
                {
                    maskVal |= ZALNORIAAudioConst.SPK_MAP_LBACK;
                }
                if ((channelID & Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_BACK_RIGHT)) > 0)
                {
                    maskVal |= ZALNORIAAudioConst.SPK_MAP_RBACK;
                }
                if ((channelID & Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_FRONT_LEFT_OF_CENTER)) > 0)
                {
                    maskVal |= ZALNORIAAudioConst.SPK_MAP_LWIDE;
                }
                if ((channelID & Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_FRONT_RIGHT_OF_CENTER)) > 0)
                {
                    maskVal |= ZALNORIAAudioConst.SPK_MAP_RWIDE;
                }
                if ((channelID & Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_SIDE_LEFT)) > 0)
                {
                    maskVal |= ZALNORIAAudioConst.SPK_MAP_LSIDE;
                }
                if ((channelID & Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_SIDE_RIGHT)) > 0)
                {
                    maskVal |= ZALNORIAAudioConst.SPK_MAP_RSIDE;
                }

            }

            return maskVal;
        }

        /// <summary>
        /// Reduces the device mask to a layout using only the left-side bits plus center. The
        /// right-side and LFE bits are read but never tested. The conditions below are mutually
        /// exclusive, so at most one of them assigns a value.
        /// </summary>
        internal eSpeakerConfig GetSpeakerConfiguration()
        {

            // Only isSideLeft is explicitly initialized, but all five are assigned below before
            // use.
            bool isFrontLeft, isFrontCenter, isBackLeft, isFrontLeftOfCenter, isSideLeft = false;
            eSpeakerConfig spkConfig = eSpeakerConfig.SPK_STEREO;

            // Left is always set by spkMapping, so isFrontLeft is true on every call.
            uint maskVal = spkMapping();

            isFrontLeft = (maskVal & ZALNORIAAudioConst.SPK_MAP_LEFT) > 0;
            isFrontCenter = (maskVal & ZALNORIAAudioConst.SPK_MAP_CENT) > 0;
            isBackLeft = (maskVal & ZALNORIAAudioConst.SPK_MAP_LBACK) > 0;
            isFrontLeftOfCenter = (maskVal & ZALNORIAAudioConst.SPK_MAP_LWIDE) > 0;
            isSideLeft = (maskVal & ZALNORIAAudioConst.SPK_MAP_LSIDE) > 0;


            // A front wide pair with no side pair is read as SPK_71W. SetSpeakerConfiguration,
            // UpdateSpeakerItems and the lists do not handle that value.
            if (isFrontLeft && isFrontCenter && isBackLeft && isFrontLeftOfCenter && !isSideLeft)
            {
                spkConfig = eSpeakerConfig.SPK_71W;
            }
            if (isFrontLeft && isFrontCenter && isBackLeft && !isFrontLeftOfCenter && isSideLeft)
            {
                spkConfig = eSpeakerConfig.SPK_71H;
            }
            if (isFrontLeft && isFrontCenter && isBackLeft && !isFrontLeftOfCenter && !isSideLeft)
            {
                spkConfig = eSpeakerConfig.SPK_51;
            }
            // Example: the device reports FL, FR, FC, LFE, SL, SR. That sets left, center and
            // side-left with no back or wide bit, so this branch matches and the result is SPK_51.
            if (isFrontLeft && isFrontCenter && !isBackLeft && !isFrontLeftOfCenter && isSideLeft)
            {
                spkConfig = eSpeakerConfig.SPK_51;
            }
            if (isFrontLeft && isFrontCenter && !isBackLeft && isFrontLeftOfCenter && !isSideLeft)
            {
                spkConfig = eSpeakerConfig.SPK_51;
            }
            if (isFrontLeft && isFrontCenter && !isBackLeft && !isFrontLeftOfCenter && !isSideLeft)
            {
                spkConfig = eSpeakerConfig.SPK_31;
            }
            // Any combination not matched above, including center alone with both back and wide,
            // or every bit set, stays SPK_STEREO.
            if (isFrontLeft && !isFrontCenter && isBackLeft && !isFrontLeftOfCenter && !isSideLeft)
            {
                spkConfig = eSpeakerConfig.SPK_QUAD;
            }
       

            return spkConfig;
        }

        /// <summary>
        /// Turns a layout into an STMIX channel mask and sends it to the device. Each mask builds
        /// on the previous one: stereo, then 3.1, then 5.1, then 5.1 plus the side pair.
        /// </summary>
        private void SetSpeakerConfiguration(eSpeakerConfig spkConfig)
        {
            uint channelMask;
            uint hpMask = Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_FRONT_LEFT) | Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_FRONT_RIGHT);
            uint quadMask = hpMask | Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_BACK_LEFT) | Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_BACK_RIGHT);
            uint _31Mask = hpMask | Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_FRONT_CENTER) | Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_LOW_FREQUENCY);
            uint _51Mask = _31Mask | Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_BACK_LEFT) | Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_BACK_RIGHT);
            uint _61Mask = _51Mask | Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_SIDE_LEFT) | Convert.ToUInt32(STMIX_CHANNEL.STMIX_CHANNEL_SIDE_RIGHT);
            IDeviceCtrl2 _IDeviceCtrl2;

            switch (spkConfig)
            {
                case eSpeakerConfig.SPK_STEREO:
                    channelMask = hpMask;
                    break;
                case eSpeakerConfig.SPK_31:
                    channelMask = _31Mask;
                    break;
                case eSpeakerConfig.SPK_QUAD:
                    channelMask = quadMask;
                    break;
                case eSpeakerConfig.SPK_51:
                    channelMask = _51Mask;
                    break;
                // SPK_71H is written as _61Mask: front pair, center, LFE, back pair and side pair.
                case eSpeakerConfig.SPK_71H:
                    channelMask = _61Mask;
                    break;
                // SPK_71W and any other value not listed are written as plain stereo.
                default:
                    channelMask = hpMask;
                    break;
            }

            // If the control is not an IDeviceCtrl2 nothing is sent. An exception from the call is
            // caught, so the caller cannot tell whether the device accepted the mask.
            _IDeviceCtrl2 = _CurrentDevice.DeviceCtrl as IDeviceCtrl2;
            if (_IDeviceCtrl2 != null)
            {
                try
                {
                    _IDeviceCtrl2.SetSpeakerConfig(_CurrentDevice.DeviceHandle, channelMask);
                }
                catch (Exception)
                {
                }
            }



        }

        /// <summary>
        /// Builds the selectable layouts from the stored flags on first read. If the read fails, or
        /// no handled bit is set, the list stays empty, and the next read of the property tries
        /// storage again.
        /// </summary>
        public ObservableCollection<eSpeakerConfig> ConfigList
        {
            get
            {
                if (_ConfigList.Count == 0)
                {
                    int rt = 1; uint config = 0;
                    // A null result from the cast makes the call below throw
                    // NullReferenceException, which the catch turns into a failed read.
                    IStorageCtrl _IStorageCtrl = _CurrentDevice.EpStorageCtrl as IStorageCtrl;
                    try
                    {

                        string strRegKey_Config = "Config_SpkFlags";
                        rt = _IStorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_CONFIG,
                            ZALNORIA_EApp.ZALNORIA_eApp_UI,
                             null,
                             strRegKey_Config,
                             out config);

                    }
                    catch (Exception)
                    {
                        rt = 1; config = 0;
                    }

                    // A return value of 0 counts as success. Any other value leaves the list
                    // empty.
                    if (rt == 0)
                    {
                        _ConfigList.Clear();

                        // Entries are added in the fixed order stereo, 3.1, quad, 5.1, 7.1,
                        // regardless of the order of the bits. Example: a config of 0x12 yields
                        // [SPK_STEREO, SPK_51].
                        if ((config & SPK_MASK_STEREO) > 0)
                            _ConfigList.Add(eSpeakerConfig.SPK_STEREO);
                        if ((config & SPK_MASK_31) > 0)
                            _ConfigList.Add(eSpeakerConfig.SPK_31);
                        if ((config & SPK_MASK_QUAD) > 0)
                            _ConfigList.Add(eSpeakerConfig.SPK_QUAD);
                        if ((config & SPK_MASK_51) > 0)
                            _ConfigList.Add(eSpeakerConfig.SPK_51);
                        // The 7.1 flag is listed as SPK_71H, matching the layout
                        // SetSpeakerConfiguration writes for 7.1.
                        if ((config & SPK_MASK_71) > 0)
                            _ConfigList.Add(eSpeakerConfig.SPK_71H);
                    }
                }
                return _ConfigList;
            }
        }

        /// <summary>
        /// Holds one localization ID per ConfigList entry, at the same index. It is built only
        /// while empty, so it does not follow later changes to ConfigList.
        /// </summary>
        public ObservableCollection<string> ConfigListLocID
        {
            get
            {
                if (_ConfigListLocID.Count == 0)
                {
                    _ConfigListLocID.Clear();

                    // Reading ConfigList here can trigger the storage read if it has not happened
                    // yet.
                    foreach (eSpeakerConfig spkConfig in ConfigList)
                    {
                        if (spkConfig == eSpeakerConfig.SPK_STEREO)
                            _ConfigListLocID.Add("IDS_DOLBY_STEREO");
                        else if (spkConfig == eSpeakerConfig.SPK_31)
                            _ConfigListLocID.Add("IDS_DOLBY_31");
                        else if (spkConfig == eSpeakerConfig.SPK_QUAD)
                            _ConfigListLocID.Add("IDS_DOLBY_QUAD");
                        else if (spkConfig == eSpeakerConfig.SPK_51)
                            _ConfigListLocID.Add("IDS_DOLBY_51");
                        else if (spkConfig == eSpeakerConfig.SPK_71H)
                            _ConfigListLocID.Add("IDS_DOLBY_71");
                    }
                }

                return _ConfigListLocID;
            }
        }

        /// <summary>
        /// The getter always reflects the device, not the last value set. Each read queries the
        /// device and also resets the speaker items' enable flags and levels.
        /// </summary>
        public int SelectedConfig
        {

            get
            {
                eSpeakerConfig spkConfig;
                spkConfig = GetSpeakerConfiguration();
                UpdateSpeakerItems(spkConfig);
                switch (spkConfig)
                {
                    case eSpeakerConfig.SPK_STEREO:
                        // IndexOf returns -1 when the device's layout is not among the allowed
                        // entries.
                        _SelectedConfig = ConfigListLocID.IndexOf("IDS_DOLBY_STEREO");
                        break;
                    case eSpeakerConfig.SPK_31:
                        _SelectedConfig = ConfigListLocID.IndexOf("IDS_DOLBY_31");
                        break;
                    case eSpeakerConfig.SPK_QUAD:
                        _SelectedConfig = ConfigListLocID.IndexOf("IDS_DOLBY_QUAD");
                        break;
                    case eSpeakerConfig.SPK_51:
                        _SelectedConfig = ConfigListLocID.IndexOf("IDS_DOLBY_51");
                        break;
                    case eSpeakerConfig.SPK_71H:
                        _SelectedConfig = ConfigListLocID.IndexOf("IDS_DOLBY_71");
                        break;
                }
                // For SPK_71W no case matches, so the previous index is returned unchanged.
                return _SelectedConfig;
            }
            // Converts a list index back to a layout through its localization ID, writes that
            // layout to the device and updates the speaker items.
            set
            {
                // Compared against the cached index, which the getter refreshes on every read.
                // Setting the same index again skips the device write.
                if (_SelectedConfig != value)
                {
                    _SelectedConfig = value;
                    // A negative index, such as -1 from an empty UI selection, becomes 0. The
                    // indexer below still requires ConfigListLocID to have more entries than the
                    // index.
                    if (_SelectedConfig < 0){ _SelectedConfig = 0; }
                    eSpeakerConfig se = eSpeakerConfig.SPK_STEREO;
                    string ss = ConfigListLocID[_SelectedConfig];
                    if (ss.CompareTo("IDS_DOLBY_STEREO") == 0)
                        se = eSpeakerConfig.SPK_STEREO;
                    else if (ss.CompareTo("IDS_DOLBY_31") == 0)
                        se = eSpeakerConfig.SPK_31;
                    else if (ss.CompareTo("IDS_DOLBY_QUAD") == 0)
                        se = eSpeakerConfig.SPK_QUAD;
                    else if (ss.CompareTo("IDS_DOLBY_51") == 0)
                        se = eSpeakerConfig.SPK_51;
                    else if (ss.CompareTo("IDS_DOLBY_71") == 0)
                        se = eSpeakerConfig.SPK_71H;

                    // The device is written before the items are updated, so the items' refreshed
                    // levels come from the new layout.
                    SetSpeakerConfiguration(se);
                    UpdateSpeakerItems(se);
                }
                // Raised even when the index did not change, so bindings re-read the getter and
                // pick up the device state.
                OnPropertyChanged("SelectedConfig");
            }
        }

        /// <summary>
        /// Stops test tones on all eight speaker items. Items that were never read are created here
        /// just to be stopped.
        /// </summary>
        public void Dispose()
        {
            FLSpeaker.StopTestTone();
            FRSpeaker.StopTestTone();
            CSpeaker.StopTestTone();
            LFESpeaker.StopTestTone();
            RLSpeaker.StopTestTone();
            RRSpeaker.StopTestTone();
            SLSpeaker.StopTestTone();
            SRSpeaker.StopTestTone();

            GC.SuppressFinalize(this);
        }

        #endregion

        #region INotifyPropertyChanged implementation

        /// <summary>
        /// Raised by ChannelVolumeSync and SelectedConfig. Other properties do not report changes
        /// through it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed after the null check cannot make
            // the call fail.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
