/*
 * Models one speaker channel of an audio device so a bound view can show and change it. The
 * constructor fixes the device handle, the driver channel and the helper objects. The properties
 * then go to the bass manager for speaker size and LFE crossover, to the mixer control for gain,
 * and to the play stream and speaker node for test tones. IsEnable is set internally and gates
 * size, volume and test tone work; while it is false, most reads return cached fields. Driver
 * exceptions are swallowed, and fixed fallbacks such as 0, Large or MIN_CROSSOVER_FREQ take the
 * place of a failed reading.
 */
#pragma warning disable 1591
using System;

using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Windows;
using TorneMex;
using TorneMex.Interfaces;


namespace TorneMex
{
    /// <summary>
    /// Raises PropertyChanged for IsEnable and ChannelVolumeLevel, and its own events for size and
    /// volume changes.
    /// </summary>
    public class ZALNORIASpeakerItem : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The crossover setter does not clamp to this range. Within this class, MIN_CROSSOVER_FREQ
        /// is the starting value and the value kept when a driver write throws.
        /// </summary>
        public const int MIN_CROSSOVER_FREQ = 40;
        public const int MAX_CROSSOVER_FREQ = 200;
        /// <summary>
        /// Cached size, returned unchanged when the channel is disabled or no bass manager exists;
        /// otherwise each get overwrites it from the driver.
        /// </summary>
        private eSpeakerSize _Size = eSpeakerSize.Small;
        private int _LFECrossoverHz = MIN_CROSSOVER_FREQ;

        /// <summary>
        /// Passed unchanged as the first argument of every driver and mixer call.
        /// </summary>
        private int _DeviceHandle;
        private IMixerCtrl2 _spkrMixerCtrl;
        /// <summary>
        /// Set once in the constructor. It picks the speaker pair for size calls, the mixer channel
        /// for gain, the resource key and the test tone channel number.
        /// </summary>
        private STMIX_CHANNEL _Position;
        private ZALNORIASpeakerCOMApi _spkrCOMApi;
        private ZALNORIASpeakerPlayStream _spkrPlayStream;
        private bool _IsEnable = false;
        /// <summary>
        /// Volume cache that the getter returns while the channel is disabled.
        /// </summary>
        private double _ChannelVolumeLevel;


        /// <summary>
        /// A new item starts disabled, so size, volume and test tone members do nothing with the
        /// device until IsEnable is set true.
        /// </summary>
        internal ZALNORIASpeakerItem(int DeviceHandle, ZALNORIASpeakerCOMApi spkrCOMApi,IMixerCtrl2 MixerCtrl, eSpeakerChan Position, ZALNORIASpeakerPlayStream PlayStream)
        {
            _DeviceHandle = DeviceHandle;
            _spkrMixerCtrl = MixerCtrl;
            _spkrCOMApi = spkrCOMApi;
            _spkrPlayStream = PlayStream;

            // Maps the caller's channel enum to the driver channel, for example Lrear to
            // STMIX_CHANNEL_BACK_LEFT. Any other value leaves _Position at default(STMIX_CHANNEL).
            switch (Position)
            {
                case eSpeakerChan.Lfront:
                    _Position = STMIX_CHANNEL.STMIX_CHANNEL_FRONT_LEFT;
                    break;
                case eSpeakerChan.Rfront:
                    _Position = STMIX_CHANNEL.STMIX_CHANNEL_FRONT_RIGHT;
                    break;
                case eSpeakerChan.Center:
                    _Position = STMIX_CHANNEL.STMIX_CHANNEL_FRONT_CENTER;
                    break;
                case eSpeakerChan.LFE:
                    _Position = STMIX_CHANNEL.STMIX_CHANNEL_LOW_FREQUENCY;
                    break;
                case eSpeakerChan.Lrear:
                    _Position = STMIX_CHANNEL.STMIX_CHANNEL_BACK_LEFT;
                    break;
                case eSpeakerChan.Rrear:
                    _Position = STMIX_CHANNEL.STMIX_CHANNEL_BACK_RIGHT;
                    break;
                case eSpeakerChan.Lside:
                    _Position = STMIX_CHANNEL.STMIX_CHANNEL_SIDE_LEFT;
                    break;
                case eSpeakerChan.Rside:
                    _Position = STMIX_CHANNEL.STMIX_CHANNEL_SIDE_RIGHT;
                    break;
                default:
                    break;
            }

            return;
        }



        /// <summary>
        /// Front left and right read and write the same FRONT pair, and back and side work the same
        /// way. Changing the size of one member therefore changes what its partner reports.
        /// </summary>
        public eSpeakerSize Size
        {
            get
            {
                

                // Reading BassMgr here creates the COM object on first use. If creation fails, the
                // cached _Size is returned.
                if(this.IsEnable && _spkrCOMApi.BassMgr != null)
                {
                    int HasActualLfe = 0;
                    // Channel id 0 is passed on every bass manager call in this class.
                    uint channelId = 0;
                    // The fallback is Large. If the driver call throws, the read below reports
                    // Large (Small for the LFE, read as absent), not the cached size.
                    int value = Convert.ToInt32(BASS_MGR_SPEAKER_PAIR_SIZE.BASS_MGR_SPEAKER_PAIR_SIZE_LARGE);

                    switch (_Position)
                    {
                        case STMIX_CHANNEL.STMIX_CHANNEL_FRONT_LEFT:
                        case STMIX_CHANNEL.STMIX_CHANNEL_FRONT_RIGHT:
                            try
                            {
                                _spkrCOMApi.BassMgr.get_FullRangeSpeakerSize(_DeviceHandle, channelId, BASS_MGR_SPEAKER_PAIR.BASS_MGR_SPEAKER_PAIR_FRONT, out value);
                            }
                            catch (Exception)
                            { }                            
                            break;

                        case STMIX_CHANNEL.STMIX_CHANNEL_FRONT_CENTER:
                            try
                            {
                                _spkrCOMApi.BassMgr.get_FullRangeSpeakerSize(_DeviceHandle, channelId, BASS_MGR_SPEAKER_PAIR.BASS_MGR_SPEAKER_PAIR_CENTER, out value);
                            }
                            catch (Exception)
                            { }                             
                            break;
                            
                        case STMIX_CHANNEL.STMIX_CHANNEL_LOW_FREQUENCY:
                            try
                            {
                                _spkrCOMApi.BassMgr.get_LfePresent(_DeviceHandle, channelId, out HasActualLfe);
                            }
                            catch (Exception)
                            { }
                            // The LFE has a presence flag rather than a size. A nonzero flag
                            // becomes Large and zero becomes Small, and the result is converted to
                            // the bass integer form so SizeFromBass can treat it like a pair size.
                            value = Convert.ToInt32(SizeToBass(HasActualLfe == 0 ? eSpeakerSize.Small : eSpeakerSize.Large));
                            break;

                        case STMIX_CHANNEL.STMIX_CHANNEL_BACK_LEFT:
                        case STMIX_CHANNEL.STMIX_CHANNEL_BACK_RIGHT:
                            try
                            {
                                _spkrCOMApi.BassMgr.get_FullRangeSpeakerSize(_DeviceHandle, channelId, BASS_MGR_SPEAKER_PAIR.BASS_MGR_SPEAKER_PAIR_REAR, out value);
                            }
                            catch (Exception)
                            { }
                            break;

                        case STMIX_CHANNEL.STMIX_CHANNEL_SIDE_LEFT:
                        case STMIX_CHANNEL.STMIX_CHANNEL_SIDE_RIGHT:
                            try
                            {
                                _spkrCOMApi.BassMgr.get_FullRangeSpeakerSize(_DeviceHandle, channelId, BASS_MGR_SPEAKER_PAIR.BASS_MGR_SPEAKER_PAIR_SIDE, out value);
                            }
                            catch (Exception)
                            { }                              
                            break;

                        // An unmapped position leaves value at its Large fallback, so _Size
                        // becomes Large.
                        default:
                            break;
                    }

                    // The LFE branch leaves its reading in value, as the pair branches do.
                    _Size = SizeFromBass(value);

                }


                return _Size;
            }
            set
            {
                // While the channel is disabled, or when the value is unchanged, the assignment is
                // dropped entirely: the cache is not updated and no event is raised.
                if(this.IsEnable == true && _Size != value)
                {
                    // The cache is updated before the driver write. If the write throws, the cache
                    // holds the new size, but the next enabled get reads the driver again.
                    _Size = value;

                    if (_spkrCOMApi.BassMgr != null)
                    {
                        uint channelId = 0;

                        switch (_Position)
                        {
                            case STMIX_CHANNEL.STMIX_CHANNEL_FRONT_LEFT:
                            case STMIX_CHANNEL.STMIX_CHANNEL_FRONT_RIGHT:
                                try
                                {
                                    // SizeToBass sends the DISABLED size for
                                    // eSpeakerSize.Disabled, so a pair can be switched off through
                                    // this setter.
                                    _spkrCOMApi.BassMgr.put_FullrangeSpeakerPairSize(_DeviceHandle, channelId, BASS_MGR_SPEAKER_PAIR.BASS_MGR_SPEAKER_PAIR_FRONT, SizeToBass(_Size));
                                }
                                catch (Exception)
                                {
                                }
                                break;

                            case STMIX_CHANNEL.STMIX_CHANNEL_FRONT_CENTER:
                                try
                                {
                                    _spkrCOMApi.BassMgr.put_FullrangeSpeakerPairSize(_DeviceHandle, channelId, BASS_MGR_SPEAKER_PAIR.BASS_MGR_SPEAKER_PAIR_CENTER, SizeToBass(_Size));
                                }
                                catch (Exception)
                                {
                                }
                                break;

                            case STMIX_CHANNEL.STMIX_CHANNEL_LOW_FREQUENCY:
                                try
                                {
                                    // Only Small writes 0 (absent); Large and Disabled both write
                                    // 1.
                                    _spkrCOMApi.BassMgr.put_LfePresent(_DeviceHandle, channelId, (_Size == eSpeakerSize.Small ? 0 : 1));
                                }
                                catch (Exception)
                                {
                                }
                                break;

                            case STMIX_CHANNEL.STMIX_CHANNEL_BACK_LEFT:
                            case STMIX_CHANNEL.STMIX_CHANNEL_BACK_RIGHT:
                                try
                                {
                                    _spkrCOMApi.BassMgr.put_FullrangeSpeakerPairSize(_DeviceHandle, channelId, BASS_MGR_SPEAKER_PAIR.BASS_MGR_SPEAKER_PAIR_REAR, SizeToBass(_Size));
                                }
                                catch (Exception)
                                {
                                }
                                break;

                            case STMIX_CHANNEL.STMIX_CHANNEL_SIDE_LEFT:
                            case STMIX_CHANNEL.STMIX_CHANNEL_SIDE_RIGHT:
                                try
                                {
                                    _spkrCOMApi.BassMgr.put_FullrangeSpeakerPairSize(_DeviceHandle, channelId, BASS_MGR_SPEAKER_PAIR.BASS_MGR_SPEAKER_PAIR_SIDE, SizeToBass(_Size));
                                }
                                catch (Exception)
                                {
                                }
                                break;

                            default:
                                break;
                        }
                    }
                    // Raised for every accepted change, even when BassMgr is null or the driver
                    // write threw.
                    this.OnSpeakerSizeChanged(new EventArgs());
                }
            }
        }


        /// <summary>
        /// The setter is internal and raises PropertyChanged on every assignment, including when
        /// the value does not change.
        /// </summary>
        public bool IsEnable
        {
            get { return _IsEnable; }
            internal set
            {
                _IsEnable = value;
                this.OnPropertyChanged("IsEnable");
            }
        }

        /// <summary>
        /// Unlike Size, the crossover is not gated by IsEnable: both accessors go to the driver
        /// whenever a bass manager exists.
        /// </summary>
        public int LFECrossoverHz
        {
            get
            {
                uint channelId = 0;

                if (_spkrCOMApi.BassMgr != null)
                {
                    try
                    {
                        // The driver writes straight into the cache field through the out
                        // argument; if the call throws, the cache is set to 0.
                        _spkrCOMApi.BassMgr.get_LfeCrossoverFrequency(_DeviceHandle, channelId, out _LFECrossoverHz);
                    }
                    catch(Exception)
                    {
                        _LFECrossoverHz = 0;
                    }


                }
                return _LFECrossoverHz;
            }
            set
            {
                uint channelId = 0;

                // The comparison uses the cache, which the last get refreshed from the driver. No
                // range check is made, so setting 250 sends 250. A throwing write leaves the cache
                // at 40, and no PropertyChanged is raised either way.
                if (_LFECrossoverHz != value)
                {
                    _LFECrossoverHz = value;
                    if (_spkrCOMApi.BassMgr != null)

                    {
                        try
                        {
                            _spkrCOMApi.BassMgr.put_LfeCrossoverFrequency(_DeviceHandle, channelId, _LFECrossoverHz);

                        }
                        catch (Exception)
                        {
                            _LFECrossoverHz = MIN_CROSSOVER_FREQ;
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Small maps to SMALL and Large to LARGE; any other size, including Disabled, maps to
        /// DISABLED.
        /// </summary>
        private BASS_MGR_SPEAKER_PAIR_SIZE SizeToBass(eSpeakerSize size)
        {
            BASS_MGR_SPEAKER_PAIR_SIZE bmsize = BASS_MGR_SPEAKER_PAIR_SIZE.BASS_MGR_SPEAKER_PAIR_SIZE_DISABLED;
            switch (size)
            {
                case eSpeakerSize.Small:
                    bmsize = BASS_MGR_SPEAKER_PAIR_SIZE.BASS_MGR_SPEAKER_PAIR_SIZE_SMALL;
                    break;
                case eSpeakerSize.Large:
                    bmsize = BASS_MGR_SPEAKER_PAIR_SIZE.BASS_MGR_SPEAKER_PAIR_SIZE_LARGE;
                    break;
                default:
                    bmsize = BASS_MGR_SPEAKER_PAIR_SIZE.BASS_MGR_SPEAKER_PAIR_SIZE_DISABLED;
                    break;
            }
            return bmsize;
        }

        /// <summary>
        /// Inverse of SizeToBass on integers: any value other than the SMALL and LARGE numbers,
        /// including the DISABLED value, becomes Disabled.
        /// </summary>
        private eSpeakerSize SizeFromBass(int bmsize)
        {
            eSpeakerSize size = eSpeakerSize.Disabled;

            if (bmsize == Convert.ToInt32(BASS_MGR_SPEAKER_PAIR_SIZE.BASS_MGR_SPEAKER_PAIR_SIZE_SMALL))
            {
                size = eSpeakerSize.Small;
            }
            else if (bmsize == Convert.ToInt32(BASS_MGR_SPEAKER_PAIR_SIZE.BASS_MGR_SPEAKER_PAIR_SIZE_LARGE))
            {
                size = eSpeakerSize.Large;
            }
            else
            {
                size = eSpeakerSize.Disabled;
            }
            return size;
        }


        /// <summary>
        /// While enabled, each get reads the gain from the mixer and overwrites the cache with it.
        /// A missing mixer or a throwing call stores 0.0. While disabled, the last cached value is
        /// returned.
        /// </summary>
        public double ChannelVolumeLevel
        {
            get
            {
                float vol = 0.0f;
                if (this.IsEnable)
                {

                    if (_spkrMixerCtrl != null && this.IsEnable)
                    {
                        try
                        {
                            _spkrMixerCtrl.GetGain(_DeviceHandle, _Position, out vol);
                        }
                        catch(Exception)
                        {
                            vol = 0.0f;
                        }
                    }
                    _ChannelVolumeLevel = Convert.ToDouble(vol);
                }

                return _ChannelVolumeLevel;
            }
            set
            {
                // The cache is updated even while disabled, so a disabled channel reports the
                // assigned value until it is enabled. After that, get reads the device again.
                if (value != _ChannelVolumeLevel)
                {
                    _ChannelVolumeLevel = value;

                    if (this.IsEnable)
                    {
                        float vol = (float)_ChannelVolumeLevel;

                        if (_spkrMixerCtrl != null && this.IsEnable)
                        {
                            try
                            {
                                _spkrMixerCtrl.SetChannelVolumeLevel(_DeviceHandle, _Position, vol);
                            }
                            catch(Exception)
                            {

                            }
                        }

                        // ChannelVolChanged fires only for a changed value on an enabled channel,
                        // whether or not the mixer write succeeded.
                        this.OnChannelVolChanged(new EventArgs());

                        
                    }
                    
                }

                // This sits outside the change check, so every assignment raises PropertyChanged,
                // including one that repeats the current value.
                this.OnPropertyChanged("ChannelVolumeLevel");
            }

        }

        /// <summary>
        /// Raises only the notification, so bindings call the getter again and pick up the current
        /// gain from the mixer.
        /// </summary>
        internal void UpdateVolumeLevel()
        {
            this.OnPropertyChanged("ChannelVolumeLevel");
        }


        /// <summary>
        /// Writes gain to whichever channel is passed, not necessarily this item's _Position. It
        /// does not update the cache or raise ChannelVolChanged, and PropertyChanged is raised even
        /// if the write throws. It does nothing unless the item is enabled and a mixer exists.
        /// </summary>
        internal void SetChannelVolume(STMIX_CHANNEL channelIndex,double channelVol)
        {
            if (_spkrMixerCtrl != null && this.IsEnable)
            {
                try
                {
                    _spkrMixerCtrl.SetChannelVolumeLevel(_DeviceHandle, channelIndex, (float)channelVol);
                }
                catch (Exception)
                {

                }
                this.OnPropertyChanged("ChannelVolumeLevel");
            }
        }


        public event EventHandler ChannelVolChanged;
        /// <summary>
        /// Raised only from the ChannelVolumeLevel setter.
        /// </summary>
        protected virtual void OnChannelVolChanged(EventArgs e)
        {
            if (ChannelVolChanged != null)
                ChannelVolChanged(this, e);
        }

        public event EventHandler SpeakerSizeChanged;
        /// <summary>
        /// Raised only from the Size setter, after the cache has changed.
        /// </summary>
        protected virtual void OnSpeakerSizeChanged(EventArgs e)
        {
            if (SpeakerSizeChanged != null)
                SpeakerSizeChanged(this, e);
        }

        private string _ChannelNameLocID;
        /// <summary>
        /// Returns a resource key chosen by _Position; the side channels use IDS_TIP_ keys. For an
        /// unmapped position, the previously stored key is returned, which is null if none was ever
        /// set.
        /// </summary>
        public string ChannelNameLocID
        {
            get
            {
                switch (_Position)
                {
                    case STMIX_CHANNEL.STMIX_CHANNEL_FRONT_LEFT:
                        _ChannelNameLocID = "IDS_SPK_LEFT";
                        break;
                    case STMIX_CHANNEL.STMIX_CHANNEL_FRONT_RIGHT:
                        _ChannelNameLocID = "IDS_SPK_RIGHT";
                        break;
                    case STMIX_CHANNEL.STMIX_CHANNEL_FRONT_CENTER:
                        _ChannelNameLocID = "IDS_SPK_CENTER";
                        break;
                    case STMIX_CHANNEL.STMIX_CHANNEL_LOW_FREQUENCY:
                        _ChannelNameLocID = "IDS_SPK_LFE";
                        break;
                    case STMIX_CHANNEL.STMIX_CHANNEL_BACK_LEFT:
                        _ChannelNameLocID = "IDS_SPK_BLEFT";
                        break;
                    case STMIX_CHANNEL.STMIX_CHANNEL_BACK_RIGHT:
                        _ChannelNameLocID = "IDS_SPK_BRIGHT";
                        break;
                    case STMIX_CHANNEL.STMIX_CHANNEL_SIDE_LEFT:
                        _ChannelNameLocID = "IDS_TIP_SPEAKER_SL";
                        break;
                    case STMIX_CHANNEL.STMIX_CHANNEL_SIDE_RIGHT:
                        _ChannelNameLocID = "IDS_TIP_SPEAKER_SR";
                        break;
                    default:
                        break;
                }
                return _ChannelNameLocID;
            }
        }


        /// <summary>
        /// Does nothing while disabled. Otherwise it sends this channel's numeric STMIX_CHANNEL
        /// value to SetNoiseControls with stream id 0 and a final 1, and then starts the play
        /// stream. Unlike StopTestTone, exceptions from these calls are not caught.
        /// </summary>
        public void PlayTestTone()
        {
            uint ch = 0;
            uint streamID = 0;

            //Verify that the channel is enabled
            if (!this.IsEnable)
                return;
            
            ch = Convert.ToUInt32(_Position);
            
            if (_spkrCOMApi.SpkrNode2 != null)
            {
                _spkrCOMApi.SpkrNode2.SetNoiseControls(_DeviceHandle, streamID, ch, 1);

            }
                         
            _spkrPlayStream.StartStream();
        }


        /// <summary>
        /// Returns early when disabled, so a channel disabled while its tone plays is not stopped
        /// here. Otherwise the stream stops first, and then the three speaker node calls run in
        /// order with any exception swallowed.
        /// </summary>
        public void StopTestTone()
        {
            //Verify that the channel is enabled
            if (!this.IsEnable)
                return;
            _spkrPlayStream.StopStream();

            if (_spkrCOMApi.SpkrNode2 != null)
            {
                try
                {
                    _spkrCOMApi.SpkrNode2.SetBypass(_DeviceHandle, 0, 0);
                    _spkrCOMApi.SpkrNode2.SetNoiseControls(_DeviceHandle, 0, 0, 1);
                    _spkrCOMApi.SpkrNode2.SetNoiseControls(_DeviceHandle, 0, 0, 0);

                }
                catch
                {

                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // The delegate is copied to a local so a handler removed between the null check and
            // the call cannot cause a null invocation.
            System.ComponentModel.PropertyChangedEventHandler tmp = PropertyChanged;
            if (tmp != null)
            {
                tmp(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

    }

    /// <summary>
    /// Each instance creates its two driver interfaces on first access and keeps them for later
    /// calls.
    /// </summary>
    internal class ZALNORIASpeakerCOMApi
    {
        /// <summary>
        /// Returns the HRESULT, which BassMgr ignores; a failed creation shows up only as a null
        /// object.
        /// </summary>
        [DllImport("ole32.Dll")]
        public static extern uint CoCreateInstance(
            ref Guid clsid,
            [MarshalAs(UnmanagedType.IUnknown)] Object inner,
            uint context,
            ref Guid uuid,
            [MarshalAs(UnmanagedType.IUnknown)] out Object rReturnedComObject);
        private IBassMgrHDA2 _RawBassMgr;
        private ISpkrNode2 _RawSpkrNode2;

        public IBassMgrHDA2 BassMgr
        {
            get
            {
                // A null field after a failed creation is not cached as a failure, so the next
                // access tries creation again. The null checks in ZALNORIASpeakerItem can
                // therefore each attempt creation.
                if (_RawBassMgr == null)
                {
                    Guid clsid = new Guid("14AD41B0-FE9A-4E25-8B0F-AF3742782882");
                    Guid iidBassMgr = new Guid("9997261B-F206-404D-92C3-72891B2060C1");
                    Object o = null;
                    CoCreateInstance(ref clsid, null, 23, ref iidBassMgr, out o);
                    _RawBassMgr = o as IBassMgrHDA2;

                }
                return _RawBassMgr;
            }
        }

        public ISpkrNode2 SpkrNode2
        {
            get
            {
                // Created directly with new on first access and cached. The as cast yields null if
                // the object does not implement ISpkrNode2.
                if (_RawSpkrNode2 == null)
                    _RawSpkrNode2 = new _SpkrNode2() as ISpkrNode2;
                return _RawSpkrNode2;
            }
        }
    }

}
