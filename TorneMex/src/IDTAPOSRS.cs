/*
 * Exposes one device's SRS effect settings as bindable properties and moves them between an SRS
 * control object and endpoint storage. Every level and bass-size call reads or writes the slot
 * chosen by three shared fields: _CurrentContent, _CurrentTech and _IsHeadphone. The content
 * getters, UpdateSRSModes and the store and restore methods all overwrite those fields, so the
 * order of calls decides which slot a read reaches. UpdateSRSModes recomputes _IsHeadphone from
 * the device type and pushes enable, tech, output mode, speaker mode and bass size to the control;
 * the constructor, jack-sense events and content or enable changes all call it. StoreSRS and
 * StoreSRSOrignal copy five levels from each of six slots into storage keys while a shared flag is
 * unset. RestoreSRS and RestoreSRSOrignal write those levels back once the flag reads 1.
 */
using System;
using System.ComponentModel;
using TorneMex.Interfaces;

namespace TorneMex
{
    /// <summary>
    /// An effect entry named "SRS" that also raises PropertyChanged, so bound views re-read after
    /// content or jack changes. The getters call _srsCtrl on every read instead of returning the
    /// private fields, which serve only as caches that the setters compare against.
    /// </summary>
    public class IDTAPOSRS : IDTAPO, INotifyPropertyChanged
    {
        /// <summary>
        /// Only SRS_MODE_DISABLE is passed anywhere in this class: it fills the same argument of
        /// GetEnable and SetEnable that the WOWHD enable call in UpdateSRSModes fills with
        /// _IsHeadphone.
        /// </summary>
        private const uint SRS_MODE_DISABLE = 0;
        private const uint SRS_MODE_INTERNAL = 1;
        private const uint SRS_MODE_HP = 2;
        private const uint SRS_MODE_STEREO = 3;
        private const uint SRS_MODE_SURROUND = 4;
        private const uint SRS_MODE_LINEOUT = 5;
        private const uint SRS_LEVEL_MIN = 0;
        private const uint SRS_LEVEL_MAX = 100;
        private const uint SRS_SPEAKER_MIN = 0;
        /// <summary>
        /// UpdateSRSModes pairs speaker mode SRS_SPEAKER_MEDIUM with bass size SRS_SPEAKER_LARGE
        /// when _IsHeadphone is 1, and the reverse when it is 0. The store and restore methods use
        /// mode LARGE for the _IsHeadphone 0 slots and MEDIUM for the 1 slots.
        /// </summary>
        private const uint SRS_SPEAKER_LARGE = 1;
        private const uint SRS_SPEAKER_MEDIUM = 2;
        private const uint SRS_SPEAKER_SMALL = 4;
        private const uint SRS_SPEAKER_MAX = 7;
        /// <summary>
        /// Content values exchanged with GetContent and SetContent and written as the first number
        /// of every storage key. SRSVoice maps to SRS_CONTENT_GAMES, so the voice slots are stored
        /// under 4.
        /// </summary>
        private const uint SRS_CONTENT_GLOBAL = 0;
        private const uint SRS_CONTENT_MUSIC = 1;
        private const uint SRS_CONTENT_MOVIE = 2;
        private const uint SRS_CONTENT_GAMES = 4;

        /// <summary>
        /// Every control and storage call targets this device's handle. Its JackSenseChanged event
        /// is subscribed in the constructor.
        /// </summary>
        private ZALNORIADevice _SelectedDevice;
        /// <summary>
        /// Created in the constructor and used by every property and method of the class.
        /// </summary>
        private ISRSCtrl _srsCtrl;
        /// <summary>
        /// Together with _IsHeadphone and _CurrentTech, this picks the slot for each level and
        /// bass-size call. Reading SRSMusic, SRSVoice or SRSMovie overwrites it with the control's
        /// current content.
        /// </summary>
        private uint _CurrentContent;
        /// <summary>
        /// 1 or 0, passed to the control as part of the slot. UpdateSRSModes sets it from the
        /// device type, and the store and restore methods overwrite it for each slot they visit.
        /// </summary>
        private uint _IsHeadphone;
        /// <summary>
        /// Starts at TSHD, but the constructor ends with UpdateSRSModes, which sets WOWHD. So after
        /// construction the level properties address WOWHD slots.
        /// </summary>
        private SRStechT _CurrentTech = SRStechT.e_SRS_TSHD;
        /// <summary>
        /// Cache behind TCFun; stays null until a matching effect is found.
        /// </summary>
        private IDTAPOToneControl _TCFun;

        /// <summary>
        /// Looks up the device effect named "ToneControl" and caches it. The loop does not break,
        /// so if several match, the last one wins. If none matches, or the match is not an
        /// IDTAPOToneControl, the cache stays null and the next access scans again.
        /// </summary>
        private IDTAPOToneControl TCFun
        {
            get
            {
                if (null == _TCFun)
                {
                    // Runs only while the cache is null, so a found effect is reused without
                    // rescanning the device's effect list.
                    foreach (IDTAPO eff in _SelectedDevice.APOs)
                    {
                        if ("ToneControl" == eff.Name)
                        {
                            _TCFun = eff as IDTAPOToneControl;
                        }
                    }
                }
                return _TCFun;
            }
        }

        //SRS API (enable, music, voice and movie)
        private bool _SRSEnable, _SRSMusic, _SRSVoice, _SRSMovie;
        //SRS API (TruBass level, definition, center, space, focus)
        private double _SRSBassLevel, _SRSDefinitionLevel, _SRSCenterLevel, _SRSSpaceLevel, _SRSFocusLevel;
        /// <summary>
        /// The SRSBassSize setter compares against this value, so it holds the last size read or
        /// written, whichever slot that was.
        /// </summary>
        private uint _SRSBassSize;

        /// <summary>
        /// The order matters here. The control is created before StoreSRS, which needs it to read
        /// levels. SRSEnable is read before the final UpdateSRSModes so that call writes the real
        /// enable state.
        /// </summary>
        internal IDTAPOSRS(int EffectID, int Order, ZALNORIADevice selectedDevice)
            : base(1, EffectID, Order, "SRS")
        {
            _SelectedDevice = selectedDevice;
            // The handler recomputes _IsHeadphone whenever the device reports a jack change, which
            // moves all level reads to the other slot.
            _SelectedDevice.JackSenseChanged += new EventHandler(JackSenseChangedHandle);
            
            if (null == _srsCtrl)
            {
                // If creating the control throws, the exception is caught and _srsCtrl is left
                // null.
                try
                {
                    _srsCtrl = new _SRSCtrl() as ISRSCtrl;
                }
                catch (Exception)
                {
                    _srsCtrl = null;
                }
            }
            //Store orginal value
            StoreSRS();
            // Read only for the getter's side effect of loading _SRSEnable from the control.
            // Without it, UpdateSRSModes below would send the field's default false, so 0 would go
            // out as the global enable.
            _ = SRSEnable;
            // Applies enable, tech, output mode, speaker mode and bass size for the detected
            // device type, and leaves _CurrentTech at WOWHD.
            UpdateSRSModes();
        }

        /// <summary>
        /// UpdateSRSModes runs first because a jack change can flip _IsHeadphone, and the
        /// notifications after it make bound views re-read from the new slot. SRSBassSize is not
        /// listed because UpdateSRSModes assigns it through its setter, which raises that event
        /// itself.
        /// </summary>
        internal void JackSenseChangedHandle(object sender, EventArgs e)
        {
            UpdateSRSModes();
            OnPropertyChanged("SRSMusic");
            OnPropertyChanged("SRSVoice");
            OnPropertyChanged("SRSMovie");
            OnPropertyChanged("SRSBassLevel");
            OnPropertyChanged("SRSDefinitionLevel");
            OnPropertyChanged("SRSCenterLevel");
            OnPropertyChanged("SRSSpaceLevel");
            OnPropertyChanged("SRSFocusLevel");
        }

        /// <summary>
        /// Reads the global enable under the key "PKEY_SRS_Enable_LFX" and treats any nonzero value
        /// as on; for example, 1 gives true and 0 gives false.
        /// </summary>
        public bool SRSEnable
        {
            get
            {
                uint bEnabled = SRS_MODE_DISABLE;
                string stg = "PKEY_SRS_Enable_LFX";
                // Global reads use content SRS_CONTENT_GLOBAL and tech e_SRS_Global instead of the
                // current slot fields, so they give the same answer whatever content is selected.
                _srsCtrl.GetEnable(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_CONTENT_GLOBAL, SRStechT.e_SRS_Global, SRS_MODE_DISABLE, stg, out bEnabled);
                _SRSEnable = bEnabled > 0;
                return _SRSEnable;
            }
            // Acts only on a change. The field is set before UpdateSRSModes because that method
            // sends _SRSEnable to the control. Turning on also sets TCBypass on the tone control,
            // while turning off leaves it as it was. This setter raises no PropertyChanged.
            set
            {
                if (_SRSEnable != value)
                {
                    _SRSEnable = value;
                    UpdateSRSModes();
                    if (_SRSEnable)
                    {
                        TCFun.TCBypass = true;
                    }
                }
            }
        }

        /// <summary>
        /// True only when the control reports SRS_CONTENT_MUSIC. Each read also stores the reported
        /// content in _CurrentContent, so merely reading this property can change which slot later
        /// level calls use.
        /// </summary>
        public bool SRSMusic
        {
            get
            {
                _srsCtrl.GetContent(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, out _CurrentContent);
                _SRSMusic = SRS_CONTENT_MUSIC == _CurrentContent;
                return _SRSMusic;
            }
            // Only a change to true writes anything. It clears the two sibling caches, sets the
            // content on the control, reapplies the modes and selects music on the tone control.
            // Setting false only changes the cache; the control keeps its content.
            set
            {
                if (_SRSMusic != value)
                {
                    _SRSMusic = value;
                    if (_SRSMusic == true)
                    {
                        _SRSVoice = false;
                        _SRSMovie = false;
                        _CurrentContent = SRS_CONTENT_MUSIC;
                        // _CurrentContent is assigned just before this call because UpdateSRSModes
                        // passes it to SetEnable, SetTech and SetSRSdword for the new content.
                        _srsCtrl.SetContent(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent);
                        UpdateSRSModes();
                        TCFun.TCMusic = true;
                    }
                }
                // Raised on every assignment, even one that changed nothing, because the sibling
                // flags and all five levels depend on the content. A view re-reading them now
                // reaches the new slot. SRSMusic itself is not raised.
                OnPropertyChanged("SRSVoice");
                OnPropertyChanged("SRSMovie");
                OnPropertyChanged("SRSBassLevel");
                OnPropertyChanged("SRSDefinitionLevel");
                OnPropertyChanged("SRSCenterLevel");
                OnPropertyChanged("SRSSpaceLevel");
                OnPropertyChanged("SRSFocusLevel");
            }
        }

        /// <summary>
        /// True only when the control reports SRS_CONTENT_GAMES (4). The getter compares against
        /// that single value, so at most one of the three content flags reads true at a time.
        /// </summary>
        public bool SRSVoice
        {
            get
            {
                _srsCtrl.GetContent(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, out _CurrentContent);
                _SRSVoice = SRS_CONTENT_GAMES == _CurrentContent;
                return _SRSVoice;
            }
            // Same pattern as SRSMusic, but it writes content SRS_CONTENT_GAMES and selects
            // TCVoice on the tone control. A change to false writes nothing to the control.
            set
            {
                if (_SRSVoice != value)
                {
                    _SRSVoice = value;
                    if (_SRSVoice == true)
                    {
                        _SRSMusic = false;
                        _SRSMovie = false;
                        _CurrentContent = SRS_CONTENT_GAMES;
                        _srsCtrl.SetContent(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent);
                        UpdateSRSModes();
                        TCFun.TCVoice = true;
                    }
                }
                // Music and movie are notified because after a content write at most one flag can
                // be true. The five levels are notified because they now read from the voice slot.
                OnPropertyChanged("SRSMusic");
                OnPropertyChanged("SRSMovie");
                OnPropertyChanged("SRSBassLevel");
                OnPropertyChanged("SRSDefinitionLevel");
                OnPropertyChanged("SRSCenterLevel");
                OnPropertyChanged("SRSSpaceLevel");
                OnPropertyChanged("SRSFocusLevel");
            }
        }

        /// <summary>
        /// True only when the control reports SRS_CONTENT_MOVIE (2). Like the other content
        /// getters, it overwrites _CurrentContent as it reads.
        /// </summary>
        public bool SRSMovie
        {
            get
            {
                _srsCtrl.GetContent(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, out _CurrentContent);
                _SRSMovie = SRS_CONTENT_MOVIE == _CurrentContent;
                return _SRSMovie;
            }
            // Mirrors SRSMusic with content SRS_CONTENT_MOVIE and TCMovie. Assigning true when the
            // cache already holds true skips the control but still raises the notifications below.
            set
            {
                if (_SRSMovie != value)
                {
                    _SRSMovie = value;
                    if (_SRSMovie == true)
                    {
                        _SRSMusic = false;
                        _SRSVoice = false;
                        // Set before SetContent and UpdateSRSModes so both use the movie content
                        // instead of the previous one.
                        _CurrentContent = SRS_CONTENT_MOVIE;
                        _srsCtrl.SetContent(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent);
                        UpdateSRSModes();
                        TCFun.TCMovie = true;
                    }
                }
                OnPropertyChanged("SRSMusic");
                OnPropertyChanged("SRSVoice");
                OnPropertyChanged("SRSBassLevel");
                OnPropertyChanged("SRSDefinitionLevel");
                OnPropertyChanged("SRSCenterLevel");
                OnPropertyChanged("SRSSpaceLevel");
                OnPropertyChanged("SRSFocusLevel");
            }
        }

        /// <summary>
        /// Reads the bass level of the slot (_CurrentContent, _CurrentTech, _IsHeadphone) as a uint
        /// and returns it as a double; for example, 37 becomes 37.0. The getter then writes the
        /// same value back to that slot, so every read is also a write to the control.
        /// </summary>
        public double SRSBassLevel
        {
            get
            {
                uint temp = 0;
                _srsCtrl.GetBassLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, out temp);
                _SRSBassLevel = System.Convert.ToDouble(temp);
                // Writes back the value just read. The store methods read levels through these
                // getters, so taking a snapshot also rewrites each slot it visits.
                _srsCtrl.SetBassLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, temp);
                return _SRSBassLevel;
            }
            // Skips the control when the value equals the cache, which the last get or set
            // refreshed, but raises PropertyChanged either way.
            set
            {
                if (_SRSBassLevel != value)
                {
                    _SRSBassLevel = value;
                    // Convert.ToUInt32 rounds to the nearest integer with ties to even, so 42.5
                    // sends 42 and 43.5 sends 44. A value that rounds below zero throws
                    // OverflowException before the control is called, with the cache already
                    // changed.
                    uint temp = System.Convert.ToUInt32(_SRSBassLevel);
                    _srsCtrl.SetBassLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, temp);
                }
                OnPropertyChanged("SRSBassLevel");
            }
        }

        /// <summary>
        /// Uses the same slot-based read and write-back as the levels, but keeps the raw uint with
        /// no conversion. UpdateSRSModes assigns it SRS_SPEAKER_LARGE or SRS_SPEAKER_MEDIUM.
        /// </summary>
        public uint SRSBassSize
        {
            get
            {
                uint temp = 0;
                _srsCtrl.GetBassSize(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, out temp);
                _SRSBassSize = temp;
                _srsCtrl.SetBassSize(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, temp);
                return _SRSBassSize;
            }
            set
            {
                if (_SRSBassSize != value)
                {
                    _SRSBassSize = value;
                    _srsCtrl.SetBassSize(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, _SRSBassSize);
                }
                // Raised on every assignment, which is why UpdateSRSModes setting this property is
                // enough to notify bound views of the size.
                OnPropertyChanged("SRSBassSize");
            }
        }

        /// <summary>
        /// Same pattern as SRSBassLevel for the definition level, which is index 1 in the store and
        /// restore arrays and the last number of its storage key.
        /// </summary>
        public double SRSDefinitionLevel
        {
            get
            {
                uint temp = 0;
                _srsCtrl.GetDefinitionLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, out temp);
                _SRSDefinitionLevel = System.Convert.ToDouble(temp);
                _srsCtrl.SetDefinitionLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, temp);
                return _SRSDefinitionLevel;
            }
            set
            {
                if (_SRSDefinitionLevel != value)
                {
                    _SRSDefinitionLevel = value;
                    // Rounds the same way as the bass level: 50.5 sends 50 and 51.5 sends 52.
                    uint temp = System.Convert.ToUInt32(_SRSDefinitionLevel);
                    _srsCtrl.SetDefinitionLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, temp);
                }
                OnPropertyChanged("SRSDefinitionLevel");
            }
        }

        /// <summary>
        /// Same pattern for the center level, index 2. For example, the speaker-slot center level
        /// for music is stored under "SRS1,1,&lt;tech&gt;,2".
        /// </summary>
        public double SRSCenterLevel
        {
            get
            {
                uint temp = 0;
                _srsCtrl.GetCenterLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, out temp);
                // The double is exact because it comes from a uint, so converting it back in the
                // store methods returns the same number.
                _SRSCenterLevel = System.Convert.ToDouble(temp);
                _srsCtrl.SetCenterLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, temp);
                return _SRSCenterLevel;
            }
            set
            {
                if (_SRSCenterLevel != value)
                {
                    _SRSCenterLevel = value;
                    uint temp = System.Convert.ToUInt32(_SRSCenterLevel);
                    _srsCtrl.SetCenterLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, temp);
                }
                OnPropertyChanged("SRSCenterLevel");
            }
        }

        /// <summary>
        /// Same pattern for the space level, index 3 in the store and restore arrays.
        /// </summary>
        public double SRSSpaceLevel
        {
            get
            {
                uint temp = 0;
                _srsCtrl.GetSpaceLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, out temp);
                // The value read is written back to the same slot before it is returned.
                _SRSSpaceLevel = System.Convert.ToDouble(temp);
                _srsCtrl.SetSpaceLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, temp);
                return _SRSSpaceLevel;
            }
            set
            {
                if (_SRSSpaceLevel != value)
                {
                    _SRSSpaceLevel = value;
                    uint temp = System.Convert.ToUInt32(_SRSSpaceLevel);
                    _srsCtrl.SetSpaceLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, temp);
                }
                OnPropertyChanged("SRSSpaceLevel");
            }
        }

        /// <summary>
        /// Same pattern for the focus level, index 4. For example, the speaker-slot focus level for
        /// movie is stored under "SRS2,1,&lt;tech&gt;,4".
        /// </summary>
        public double SRSFocusLevel
        {
            get
            {
                uint temp = 0;
                _srsCtrl.GetFocusLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, out temp);
                _SRSFocusLevel = System.Convert.ToDouble(temp);
                _srsCtrl.SetFocusLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, temp);
                return _SRSFocusLevel;
            }
            set
            {
                if (_SRSFocusLevel != value)
                {
                    _SRSFocusLevel = value;
                    // Rounds half to even: 70.5 sends 70.
                    uint temp = System.Convert.ToUInt32(_SRSFocusLevel);
                    _srsCtrl.SetFocusLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, temp);
                }
                OnPropertyChanged("SRSFocusLevel");
            }
        }

        //Update SRS activiation and UI mode
        private void UpdateSRSModes()
        {
            // Both counts start at 0, so a failed HasSlavedDevice call counts as nothing present.
            uint _HPPresent = 0;
            uint _SpeakerPresent = 0;
            // Convert.ToUInt32(bool) gives 1 for true and 0 for false. That number goes out as the
            // global enable under the same key SRSEnable reads.
            uint temp = System.Convert.ToUInt32(_SRSEnable);
            string stg = "PKEY_SRS_Enable_LFX";
            _srsCtrl.SetEnable(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_CONTENT_GLOBAL, SRStechT.e_SRS_Global, SRS_MODE_DISABLE, stg, temp);

            //HP
            if (EDeviceType.DeviceType_HPOut == _SelectedDevice.DeviceTypeValue)
            {
                // A DeviceType_HPOut device always gets 1. Device types other than HPOut and
                // Speaker leave _IsHeadphone as it was before this call.
                _IsHeadphone = 1;
            }
            //Speakers
            if (EDeviceType.DeviceType_Speaker == _SelectedDevice.DeviceTypeValue)
            {
                // A Speaker device starts at 0 and moves to 1 only when HasSlavedDevice reports
                // both counts above zero.
                _IsHeadphone = 0;
                // If DeviceCtrl is not an IDeviceCtrl2, the cast yields null and the call below
                // throws NullReferenceException. The catch then sets _HPPresent to 0, which keeps
                // _IsHeadphone at 0.
                IDeviceCtrl2 _deviceCtrl2 = _SelectedDevice.DeviceCtrl as IDeviceCtrl2;
                try
                {
                    _deviceCtrl2.HasSlavedDevice(_SelectedDevice.DeviceHandle, out _HPPresent, out _SpeakerPresent);
                }
                catch
                {
                    _HPPresent = 0;
                }
                // Both counts must be nonzero: _HPPresent 1 with _SpeakerPresent 0 keeps 0, and 1
                // with 1 gives 1.
                if (0 < _HPPresent && 0 < _SpeakerPresent)
                {
                    _IsHeadphone = 1;
                }
            }

            // The tech is set to WOWHD on every call, whatever the control held before. Every
            // enable, tech and output-mode call below therefore addresses a WOWHD slot.
            _CurrentTech = SRStechT.e_SRS_WOWHD;
            stg = "PKEY_SRS_WOWHD_Enable";
            // Enables WOWHD for the current content and _IsHeadphone slot, then makes it the
            // content's tech. Both use the _IsHeadphone just computed, which is why the
            // device-type checks come first.
            _srsCtrl.SetEnable(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, stg, 1);
            _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech);

            if (_CurrentTech == SRStechT.e_SRS_WOWHD)
            {
                // Output mode 1 is written when _IsHeadphone is 1 and 0 otherwise, under the same
                // content and tech.
                stg = "PKEY_SRS_WOWHD_Output_Mode";
                if (_IsHeadphone == 1)
                {
                    _srsCtrl.SetSRSdword(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, stg, 1);
                }
                else
                {
                    _srsCtrl.SetSRSdword(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, stg, 0);
                }
            }

            // Speaker mode and bass size go in opposite directions: 1 gives mode
            // SRS_SPEAKER_MEDIUM with size SRS_SPEAKER_LARGE, and 0 gives mode LARGE with size
            // MEDIUM. The size goes through the property, which writes only when it differs from
            // the cache and always raises PropertyChanged.
            if (_IsHeadphone == 1)
            {
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_MEDIUM);
                SRSBassSize = SRS_SPEAKER_LARGE;
            }
            else
            {
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_LARGE);
                SRSBassSize = SRS_SPEAKER_MEDIUM;
            }
        }

        /// <summary>
        /// Copies the five levels of six WOWHD slots (three contents times two _IsHeadphone values)
        /// into storage, unless the flag already reads 1. Each slot is selected by setting the
        /// fields and the control's tech and speaker mode, then reading through the level getters,
        /// which pass those fields to the control.
        /// </summary>
        internal void StoreSRS()
        {
            // The "NETGUISRS" flag key is shared by both store methods and both restore methods.
            string stg = "NETGUISRS";
            string emptych = "";
            uint temp = 0;
            uint ch = 0;
            uint i;
            // Indexes 0 to 4 hold bass, definition, center, space and focus in that order,
            // matching the last number of each key.
            uint[] Level = new uint[8];
            IStorageCtrl _IStorageCtrl = _SelectedDevice.EpStorageCtrl as IStorageCtrl;
            // A nonzero res means the read failed. A failed read and a stored 0 both mean no copy
            // has been made yet.
            int res = _IStorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, out temp);
            if (0 != res || 0 == temp)
            {
                UInt32 currContent = 0;
                SRStechT currTech = SRStechT.e_SRS_Undefined;
                // The content the control holds on entry is kept in currContent and put back once
                // all six slots are read.
                _srsCtrl.GetContent(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, out currContent);
                _srsCtrl.GetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, currContent, out currTech);
                //Store global tech WOWHD and all content with HP & speaker for all parameters
                //Music WOWHD
                _CurrentContent = SRS_CONTENT_MUSIC;
                // The fields are set before the getters run because each getter passes them to the
                // control. SetTech and SetSpeakerMode prepare the control for the same slot.
                _CurrentTech = SRStechT.e_SRS_WOWHD;
                _IsHeadphone = 0;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_LARGE);

                // Each getter also writes its value back to the same slot. Converting these
                // doubles back to uint returns the number that was read.
                Level[0] = System.Convert.ToUInt32(SRSBassLevel);
                Level[1] = System.Convert.ToUInt32(SRSDefinitionLevel);
                Level[2] = System.Convert.ToUInt32(SRSCenterLevel);
                Level[3] = System.Convert.ToUInt32(SRSSpaceLevel);
                Level[4] = System.Convert.ToUInt32(SRSFocusLevel);
                // ch is the integer value of the tech enum and becomes the third number of the
                // key.
                ch = System.Convert.ToUInt32(_CurrentTech);
                for (i = 0; i < 5; i++)
                {
                    // The key holds the content, then 1 for an _IsHeadphone 0 slot or 2 for a 1
                    // slot, then the tech number, then the index. Music speaker bass is
                    // "SRS1,1,<ch>,0". The result of each write is not checked.
                    stg = string.Format("SRS{0},{1},{2},{3}", _CurrentContent, 1, ch, i);
                    res = _IStorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, Level[i]);
                }
                //Voice WOWHD
                _CurrentContent = SRS_CONTENT_GAMES;
                // The voice slot is stored under content SRS_CONTENT_GAMES (4), the value SRSVoice
                // sets, so its keys begin "SRS4,1,".
                _CurrentTech = SRStechT.e_SRS_WOWHD;
                _IsHeadphone = 0;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_LARGE);

                Level[0] = System.Convert.ToUInt32(SRSBassLevel);
                Level[1] = System.Convert.ToUInt32(SRSDefinitionLevel);
                Level[2] = System.Convert.ToUInt32(SRSCenterLevel);
                Level[3] = System.Convert.ToUInt32(SRSSpaceLevel);
                Level[4] = System.Convert.ToUInt32(SRSFocusLevel);
                ch = System.Convert.ToUInt32(_CurrentTech);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", _CurrentContent, 1, ch, i);
                    res = _IStorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, Level[i]);
                }
                //Movie WOWHD
                _CurrentContent = SRS_CONTENT_MOVIE;
                // Movie uses content 2, so this slot's keys begin "SRS2,1,".
                _CurrentTech = SRStechT.e_SRS_WOWHD;
                _IsHeadphone = 0;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_LARGE);

                Level[0] = System.Convert.ToUInt32(SRSBassLevel);
                Level[1] = System.Convert.ToUInt32(SRSDefinitionLevel);
                Level[2] = System.Convert.ToUInt32(SRSCenterLevel);
                Level[3] = System.Convert.ToUInt32(SRSSpaceLevel);
                Level[4] = System.Convert.ToUInt32(SRSFocusLevel);
                ch = System.Convert.ToUInt32(_CurrentTech);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", _CurrentContent, 1, ch, i);
                    res = _IStorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, Level[i]);
                }

                //Music WOWHD HP
                _CurrentContent = SRS_CONTENT_MUSIC;
                // The three remaining slots use _IsHeadphone 1, speaker mode MEDIUM and 2 as the
                // key's second number.
                _CurrentTech = SRStechT.e_SRS_WOWHD;
                _IsHeadphone = 1;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_MEDIUM);

                Level[0] = System.Convert.ToUInt32(SRSBassLevel);
                Level[1] = System.Convert.ToUInt32(SRSDefinitionLevel);
                Level[2] = System.Convert.ToUInt32(SRSCenterLevel);
                Level[3] = System.Convert.ToUInt32(SRSSpaceLevel);
                Level[4] = System.Convert.ToUInt32(SRSFocusLevel);
                ch = System.Convert.ToUInt32(_CurrentTech);
                for (i = 0; i < 5; i++)
                {
                    // For example, the bass level of this slot goes to "SRS1,2,<ch>,0".
                    stg = string.Format("SRS{0},{1},{2},{3}", _CurrentContent, 2, ch, i);
                    res = _IStorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, Level[i]);
                }
                //Voice WOWHD HP
                _CurrentContent = SRS_CONTENT_GAMES;
                // Voice again under content 4, now with keys "SRS4,2,<ch>,i".
                _CurrentTech = SRStechT.e_SRS_WOWHD;
                _IsHeadphone = 1;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_MEDIUM);

                Level[0] = System.Convert.ToUInt32(SRSBassLevel);
                Level[1] = System.Convert.ToUInt32(SRSDefinitionLevel);
                Level[2] = System.Convert.ToUInt32(SRSCenterLevel);
                Level[3] = System.Convert.ToUInt32(SRSSpaceLevel);
                Level[4] = System.Convert.ToUInt32(SRSFocusLevel);
                ch = System.Convert.ToUInt32(_CurrentTech);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", _CurrentContent, 2, ch, i);
                    res = _IStorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, Level[i]);
                }
                //Movie WOWHD HP
                _CurrentContent = SRS_CONTENT_MOVIE;
                // Last slot: movie with _IsHeadphone 1, keys "SRS2,2,<ch>,i". The fields keep
                // these values until the restore step below.
                _CurrentTech = SRStechT.e_SRS_WOWHD;
                _IsHeadphone = 1;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_MEDIUM);

                Level[0] = System.Convert.ToUInt32(SRSBassLevel);
                Level[1] = System.Convert.ToUInt32(SRSDefinitionLevel);
                Level[2] = System.Convert.ToUInt32(SRSCenterLevel);
                Level[3] = System.Convert.ToUInt32(SRSSpaceLevel);
                Level[4] = System.Convert.ToUInt32(SRSFocusLevel);
                ch = System.Convert.ToUInt32(_CurrentTech);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", _CurrentContent, 2, ch, i);
                    res = _IStorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, Level[i]);
                }

                //Restore orginal seitings
                _CurrentContent = currContent;
                // Puts the entry content back on the control. UpdateSRSModes then recomputes
                // _IsHeadphone from the device and reapplies WOWHD for that content, replacing the
                // slot values left by the loops.
                _srsCtrl.SetContent(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent);
                UpdateSRSModes();

                stg = "SRSConent";
                // The entry content is also stored under "SRSConent" so the restore methods can
                // put it back.
                temp = _CurrentContent;
                res = _IStorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, temp);
                //Timestamp the store, won't override again until this timestamp is cleared
                stg = "NETGUISRS";
                // The flag is written last, so if any step above throws, it stays unset and the
                // next call copies the levels again.
                temp = 1;
                res = _IStorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, temp);
            }
        }

        /// <summary>
        /// Runs only when the flag read succeeds and equals 1, that is, after a store has finished.
        /// It writes the stored levels of the same six WOWHD slots back to the control, then
        /// applies the saved content. The flag stays at 1, so later store calls keep skipping.
        /// </summary>
        internal void RestoreSRS()
        {
            string stg = "NETGUISRS";
            string emptych = "";
            uint temp = 0;
            uint ch = 0;
            uint i;
            uint[] Level = new uint[8];
            IStorageCtrl _IStorageCtrl = _SelectedDevice.EpStorageCtrl as IStorageCtrl;
            int res = _IStorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, out temp);
            if ((0 == res) && (1 == temp))
            {
                UInt32 currContent = 0;
                SRStechT currTech = SRStechT.e_SRS_Undefined;
                _srsCtrl.GetContent(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, out currContent);
                _srsCtrl.GetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, currContent, out currTech);
                //Restore global tech WOWHD and all content with HP & speaker for all parameters
                //Music WOWHD
                _CurrentContent = SRS_CONTENT_MUSIC;
                _CurrentTech = SRStechT.e_SRS_WOWHD;
                _IsHeadphone = 0;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_LARGE);
                // The key is built exactly as StoreSRS built it, so the two methods must stay in
                // step on content, key number, tech and index.
                ch = System.Convert.ToUInt32(_CurrentTech);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", _CurrentContent, 1, ch, i);
                    // The result of each read is not checked before the level is written.
                    res = _IStorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, out Level[i]);
                }
                // The levels go to _srsCtrl directly, not through the properties, so the cached
                // level fields are left alone and no PropertyChanged is raised.
                _srsCtrl.SetBassLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[0]);
                _srsCtrl.SetDefinitionLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[1]);
                _srsCtrl.SetCenterLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[2]);
                _srsCtrl.SetSpaceLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[3]);
                _srsCtrl.SetFocusLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[4]);
                //Voice WOWHD
                _CurrentContent = SRS_CONTENT_GAMES;
                // Second slot: voice content 4 with _IsHeadphone 0, keys "SRS4,1,<ch>,i".
                _CurrentTech = SRStechT.e_SRS_WOWHD;
                _IsHeadphone = 0;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_LARGE);
                ch = System.Convert.ToUInt32(_CurrentTech);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", _CurrentContent, 1, ch, i);
                    res = _IStorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, out Level[i]);
                }
                _srsCtrl.SetBassLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[0]);
                _srsCtrl.SetDefinitionLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[1]);
                _srsCtrl.SetCenterLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[2]);
                _srsCtrl.SetSpaceLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[3]);
                _srsCtrl.SetFocusLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[4]);
                //Movie WOWHD
                _CurrentContent = SRS_CONTENT_MOVIE;
                // Third slot: movie content 2 with _IsHeadphone 0 and speaker mode LARGE.
                _CurrentTech = SRStechT.e_SRS_WOWHD;
                _IsHeadphone = 0;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_LARGE);
                ch = System.Convert.ToUInt32(_CurrentTech);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", _CurrentContent, 1, ch, i);
                    res = _IStorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, out Level[i]);
                }
                _srsCtrl.SetBassLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[0]);
                _srsCtrl.SetDefinitionLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[1]);
                _srsCtrl.SetCenterLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[2]);
                _srsCtrl.SetSpaceLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[3]);
                _srsCtrl.SetFocusLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[4]);

                //Music WOWHD HP
                _CurrentContent = SRS_CONTENT_MUSIC;
                // The remaining three slots use _IsHeadphone 1, speaker mode MEDIUM and 2 as the
                // key's second number.
                _CurrentTech = SRStechT.e_SRS_WOWHD;
                _IsHeadphone = 1;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_MEDIUM);
                ch = System.Convert.ToUInt32(_CurrentTech);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", _CurrentContent, 2, ch, i);
                    res = _IStorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, out Level[i]);
                }
                _srsCtrl.SetBassLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[0]);
                _srsCtrl.SetDefinitionLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[1]);
                _srsCtrl.SetCenterLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[2]);
                _srsCtrl.SetSpaceLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[3]);
                _srsCtrl.SetFocusLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[4]);
                //Voice WOWHD HP
                _CurrentContent = SRS_CONTENT_GAMES;
                // Voice with _IsHeadphone 1, read from keys "SRS4,2,<ch>,i".
                _CurrentTech = SRStechT.e_SRS_WOWHD;
                _IsHeadphone = 1;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_MEDIUM);
                ch = System.Convert.ToUInt32(_CurrentTech);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", _CurrentContent, 2, ch, i);
                    res = _IStorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, out Level[i]);
                }
                _srsCtrl.SetBassLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[0]);
                _srsCtrl.SetDefinitionLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[1]);
                _srsCtrl.SetCenterLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[2]);
                _srsCtrl.SetSpaceLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[3]);
                _srsCtrl.SetFocusLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[4]);
                //Movie WOWHD HP
                _CurrentContent = SRS_CONTENT_MOVIE;
                // Last slot: movie with _IsHeadphone 1. If the content read below fails, the
                // fields stay at these values.
                _CurrentTech = SRStechT.e_SRS_WOWHD;
                _IsHeadphone = 1;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_MEDIUM);
                ch = System.Convert.ToUInt32(_CurrentTech);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", _CurrentContent, 2, ch, i);
                    res = _IStorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, out Level[i]);
                }
                _srsCtrl.SetBassLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[0]);
                _srsCtrl.SetDefinitionLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[1]);
                _srsCtrl.SetCenterLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[2]);
                _srsCtrl.SetSpaceLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[3]);
                _srsCtrl.SetFocusLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[4]);

                //Restore orginal seitings
                stg = "SRSConent";
                temp = 0;
                // If "SRSConent" cannot be read, nothing below runs. The fields keep the last
                // slot's values: movie content, WOWHD tech and _IsHeadphone 1.
                res = _IStorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, out temp);
                if (0 == res)
                {
                    _CurrentContent = temp;
                    _srsCtrl.SetContent(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent);
                    // Recomputes _IsHeadphone from the device and re-enables WOWHD for the
                    // restored content.
                    UpdateSRSModes();
                }
            }
        }

        /// <summary>
        /// Snapshot guarded by the same "NETGUISRS" flag as StoreSRS. The slots use WOWHD for
        /// speaker music, TSHD for speaker voice, speaker movie and headphone music, and CSHP360
        /// for headphone voice and movie. Whichever store runs first sets the flag and blocks the
        /// other.
        /// </summary>
        internal void StoreSRSOrignal()
        {
            // The keys match StoreSRS only for the music slot with _IsHeadphone 0 under WOWHD. The
            // TSHD and CSHP360 slots get their own keys because the tech number differs.
            string stg = "NETGUISRS";
            string emptych = "";
            uint temp = 0;
            uint ch = 0;
            uint i;
            uint[] Level = new uint[8];
            IStorageCtrl _IStorageCtrl = _SelectedDevice.EpStorageCtrl as IStorageCtrl;
            int res = _IStorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, out temp);
            // Same condition as StoreSRS: the copy runs when the flag read fails or reads 0.
            if (0 != res || 0 == temp)
            {
                // The current content and tech, and the set in use, are kept to be put back once
                // every slot has been read under its own key.
                _srsCtrl.GetContent(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, out _CurrentContent);
                // Unlike StoreSRS, the entry content and tech are loaded into the fields first, so
                // the saved tech is the control's own, not WOWHD.
                _srsCtrl.GetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, out _CurrentTech);
                uint currContent = _CurrentContent;
                SRStechT currTech = _CurrentTech;
                // _IsHeadphone is not read from the control; the saved value is whatever
                // UpdateSRSModes or an earlier method last left there.
                uint currHeadphone = _IsHeadphone;
                //Music WOWHD
                _CurrentContent = SRS_CONTENT_MUSIC;
                _CurrentTech = SRStechT.e_SRS_WOWHD;
                _IsHeadphone = 0;
                // Constants go to the control here, but the fields hold the same values, and the
                // level getters below use the fields.
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_CONTENT_MUSIC, SRStechT.e_SRS_WOWHD);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_LARGE);
                Level[0] = System.Convert.ToUInt32(SRSBassLevel);
                Level[1] = System.Convert.ToUInt32(SRSDefinitionLevel);
                Level[2] = System.Convert.ToUInt32(SRSCenterLevel);
                Level[3] = System.Convert.ToUInt32(SRSSpaceLevel);
                Level[4] = System.Convert.ToUInt32(SRSFocusLevel);
                // ch comes from the same enum value just passed to SetTech, so the key matches the
                // slot that was read.
                ch = System.Convert.ToUInt32(SRStechT.e_SRS_WOWHD);
                for (i = 0; i < 5; i++)
                {
                    // Music speaker bass under WOWHD goes to "SRS1,1,<ch>,0", the same key
                    // StoreSRS writes.
                    stg = string.Format("SRS{0},{1},{2},{3}", SRS_CONTENT_MUSIC, 1, ch, i);
                    res = _IStorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, Level[i]);
                }
                //Voice TSHD
                _CurrentContent = SRS_CONTENT_GAMES;
                // The voice speaker slot switches to TSHD, so its keys use the TSHD number instead
                // of the WOWHD one.
                _CurrentTech = SRStechT.e_SRS_TSHD;
                _IsHeadphone = 0;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_CONTENT_GAMES, SRStechT.e_SRS_TSHD);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_LARGE);
                Level[0] = System.Convert.ToUInt32(SRSBassLevel);
                Level[1] = System.Convert.ToUInt32(SRSDefinitionLevel);
                Level[2] = System.Convert.ToUInt32(SRSCenterLevel);
                Level[3] = System.Convert.ToUInt32(SRSSpaceLevel);
                Level[4] = System.Convert.ToUInt32(SRSFocusLevel);
                ch = System.Convert.ToUInt32(SRStechT.e_SRS_TSHD);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", SRS_CONTENT_GAMES, 1, ch, i);
                    res = _IStorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, Level[i]);
                }
                //Movie TSHD
                _CurrentContent = SRS_CONTENT_MOVIE;
                // Movie speaker slot, also under TSHD.
                _CurrentTech = SRStechT.e_SRS_TSHD;
                _IsHeadphone = 0;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_CONTENT_MOVIE, SRStechT.e_SRS_TSHD);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_LARGE);
                Level[0] = System.Convert.ToUInt32(SRSBassLevel);
                Level[1] = System.Convert.ToUInt32(SRSDefinitionLevel);
                Level[2] = System.Convert.ToUInt32(SRSCenterLevel);
                Level[3] = System.Convert.ToUInt32(SRSSpaceLevel);
                Level[4] = System.Convert.ToUInt32(SRSFocusLevel);
                ch = System.Convert.ToUInt32(SRStechT.e_SRS_TSHD);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", SRS_CONTENT_MOVIE, 1, ch, i);
                    res = _IStorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, Level[i]);
                }

                //Music TSHD HP
                _CurrentContent = SRS_CONTENT_MUSIC;
                // Music with _IsHeadphone 1 uses TSHD here, where StoreSRS used WOWHD, so the two
                // store methods write different keys for this slot.
                _CurrentTech = SRStechT.e_SRS_TSHD;
                _IsHeadphone = 1;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_CONTENT_MUSIC, SRStechT.e_SRS_TSHD);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_MEDIUM);
                Level[0] = System.Convert.ToUInt32(SRSBassLevel);
                Level[1] = System.Convert.ToUInt32(SRSDefinitionLevel);
                Level[2] = System.Convert.ToUInt32(SRSCenterLevel);
                Level[3] = System.Convert.ToUInt32(SRSSpaceLevel);
                Level[4] = System.Convert.ToUInt32(SRSFocusLevel);
                ch = System.Convert.ToUInt32(SRStechT.e_SRS_TSHD);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", SRS_CONTENT_MUSIC, 2, ch, i);
                    res = _IStorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, Level[i]);
                }
                //Voice Cinema HP
                _CurrentContent = SRS_CONTENT_GAMES;
                // Voice and movie with _IsHeadphone 1 use CSHP360 and speaker mode MEDIUM.
                _CurrentTech = SRStechT.e_SRS_CSHP360;
                _IsHeadphone = 1;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_CONTENT_GAMES, SRStechT.e_SRS_CSHP360);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_MEDIUM);
                Level[0] = System.Convert.ToUInt32(SRSBassLevel);
                Level[1] = System.Convert.ToUInt32(SRSDefinitionLevel);
                Level[2] = System.Convert.ToUInt32(SRSCenterLevel);
                Level[3] = System.Convert.ToUInt32(SRSSpaceLevel);
                Level[4] = System.Convert.ToUInt32(SRSFocusLevel);
                ch = System.Convert.ToUInt32(SRStechT.e_SRS_CSHP360);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", SRS_CONTENT_GAMES, 2, ch, i);
                    res = _IStorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, Level[i]);
                }
                //Movie Cinema HP
                _CurrentContent = SRS_CONTENT_MOVIE;
                _CurrentTech = SRStechT.e_SRS_CSHP360;
                _IsHeadphone = 1;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_CONTENT_MOVIE, SRStechT.e_SRS_CSHP360);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_MEDIUM);
                Level[0] = System.Convert.ToUInt32(SRSBassLevel);
                Level[1] = System.Convert.ToUInt32(SRSDefinitionLevel);
                Level[2] = System.Convert.ToUInt32(SRSCenterLevel);
                Level[3] = System.Convert.ToUInt32(SRSSpaceLevel);
                Level[4] = System.Convert.ToUInt32(SRSFocusLevel);
                ch = System.Convert.ToUInt32(SRStechT.e_SRS_CSHP360);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", SRS_CONTENT_MOVIE, 2, ch, i);
                    res = _IStorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, Level[i]);
                }

                // Only the fields are put back; no SetContent, SetTech or UpdateSRSModes follows.
                // The control keeps the tech set last for each content above, and speaker mode
                // SRS_SPEAKER_MEDIUM.
                _CurrentContent = currContent;
                _CurrentTech = currTech;
                _IsHeadphone = currHeadphone;

                stg = "SRSConent";
                temp = _CurrentContent;
                // Stores the entry content under the same "SRSConent" key StoreSRS uses, so either
                // restore method can read it.
                res = _IStorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, temp);
                //Timestamp the store, won't override again until this timestamp is cleared
                stg = "NETGUISRS";
                // The flag is written last, as in StoreSRS.
                temp = 1;
                res = _IStorageCtrl.SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, temp);
            }
        }

        /// <summary>
        /// Writes the levels saved by StoreSRSOrignal back to the same six slots with the same
        /// techs. It runs under the same condition as RestoreSRS, a successful read of 1, and
        /// leaves the flag set.
        /// </summary>
        internal void RestoreSRSOrignal()
        {
            string stg = "NETGUISRS";
            string emptych = "";
            uint temp = 0;
            uint ch = 0;
            uint i;
            uint[] Level = new uint[8];
            IStorageCtrl _IStorageCtrl = _SelectedDevice.EpStorageCtrl as IStorageCtrl;
            int res = _IStorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, out temp);
            if (0 == res && 1 == temp)
            {
                _srsCtrl.GetContent(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, out _CurrentContent);
                _srsCtrl.GetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, out _CurrentTech);
                uint currContent = _CurrentContent;
                SRStechT currTech = _CurrentTech;
                // The entry content, tech and _IsHeadphone are saved so the fields can be put back
                // after the loops.
                uint currHeadphone = _IsHeadphone;

                //Music WOWHD
                _CurrentContent = SRS_CONTENT_MUSIC;
                _CurrentTech = SRStechT.e_SRS_WOWHD;
                _IsHeadphone = 0;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_CONTENT_MUSIC, SRStechT.e_SRS_WOWHD);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_LARGE);
                // The keys are rebuilt exactly as StoreSRSOrignal built them, so the two methods
                // must stay in step on content, key number, tech and index for each slot.
                ch = System.Convert.ToUInt32(SRStechT.e_SRS_WOWHD);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", SRS_CONTENT_MUSIC, 1, ch, i);
                    // The result of each read is not checked before the level is written below.
                    res = _IStorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, out Level[i]);
                }
                // Levels go directly to the control, as in RestoreSRS, so a stored level equal to
                // the cached field of a property is not skipped.
                _srsCtrl.SetBassLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[0]);
                _srsCtrl.SetDefinitionLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[1]);
                _srsCtrl.SetCenterLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[2]);
                _srsCtrl.SetSpaceLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[3]);
                _srsCtrl.SetFocusLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[4]);
                //Voice TSHD
                _CurrentContent = SRS_CONTENT_GAMES;
                // Voice speaker slot, restored under TSHD from keys "SRS4,1,<TSHD>,i".
                _CurrentTech = SRStechT.e_SRS_TSHD;
                _IsHeadphone = 0;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_CONTENT_GAMES, SRStechT.e_SRS_TSHD);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_LARGE);
                ch = System.Convert.ToUInt32(SRStechT.e_SRS_TSHD);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", SRS_CONTENT_GAMES, 1, ch, i);
                    res = _IStorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, out Level[i]);
                }
                _srsCtrl.SetBassLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[0]);
                _srsCtrl.SetDefinitionLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[1]);
                _srsCtrl.SetCenterLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[2]);
                _srsCtrl.SetSpaceLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[3]);
                _srsCtrl.SetFocusLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[4]);
                //Movie TSHD
                _CurrentContent = SRS_CONTENT_MOVIE;
                // Movie speaker slot under TSHD.
                _CurrentTech = SRStechT.e_SRS_TSHD;
                _IsHeadphone = 0;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_CONTENT_MOVIE, SRStechT.e_SRS_TSHD);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_LARGE);
                ch = System.Convert.ToUInt32(SRStechT.e_SRS_TSHD);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", SRS_CONTENT_MOVIE, 1, ch, i);
                    res = _IStorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, out Level[i]);
                }
                _srsCtrl.SetBassLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[0]);
                _srsCtrl.SetDefinitionLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[1]);
                _srsCtrl.SetCenterLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[2]);
                _srsCtrl.SetSpaceLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[3]);
                _srsCtrl.SetFocusLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[4]);

                //Music TSHD HP
                _CurrentContent = SRS_CONTENT_MUSIC;
                // Music with _IsHeadphone 1 under TSHD, with 2 as the key's second number.
                _CurrentTech = SRStechT.e_SRS_TSHD;
                _IsHeadphone = 1;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_CONTENT_MUSIC, SRStechT.e_SRS_TSHD);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_MEDIUM);
                ch = System.Convert.ToUInt32(SRStechT.e_SRS_TSHD);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", SRS_CONTENT_MUSIC, 2, ch, i);
                    res = _IStorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, out Level[i]);
                }
                _srsCtrl.SetBassLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[0]);
                _srsCtrl.SetDefinitionLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[1]);
                _srsCtrl.SetCenterLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[2]);
                _srsCtrl.SetSpaceLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[3]);
                _srsCtrl.SetFocusLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[4]);
                //Voice Cinema HP
                _CurrentContent = SRS_CONTENT_GAMES;
                // Voice and movie with _IsHeadphone 1 under CSHP360, matching the techs the store
                // used.
                _CurrentTech = SRStechT.e_SRS_CSHP360;
                _IsHeadphone = 1;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_CONTENT_GAMES, SRStechT.e_SRS_CSHP360);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_MEDIUM);
                ch = System.Convert.ToUInt32(SRStechT.e_SRS_CSHP360);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", SRS_CONTENT_GAMES, 2, ch, i);
                    res = _IStorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, out Level[i]);
                }
                _srsCtrl.SetBassLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[0]);
                _srsCtrl.SetDefinitionLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[1]);
                _srsCtrl.SetCenterLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[2]);
                _srsCtrl.SetSpaceLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[3]);
                _srsCtrl.SetFocusLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[4]);
                //Movie Cinema HP
                _CurrentContent = SRS_CONTENT_MOVIE;
                _CurrentTech = SRStechT.e_SRS_CSHP360;
                _IsHeadphone = 1;
                _srsCtrl.SetTech(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_CONTENT_MOVIE, SRStechT.e_SRS_CSHP360);
                _srsCtrl.SetSpeakerMode(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, SRS_SPEAKER_MEDIUM);
                ch = System.Convert.ToUInt32(SRStechT.e_SRS_CSHP360);
                for (i = 0; i < 5; i++)
                {
                    stg = string.Format("SRS{0},{1},{2},{3}", SRS_CONTENT_MOVIE, 2, ch, i);
                    res = _IStorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, out Level[i]);
                }
                _srsCtrl.SetBassLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[0]);
                _srsCtrl.SetDefinitionLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[1]);
                _srsCtrl.SetCenterLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[2]);
                _srsCtrl.SetSpaceLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[3]);
                _srsCtrl.SetFocusLevel(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, _SelectedDevice.DeviceHandle, _CurrentContent, _CurrentTech, _IsHeadphone, Level[4]);

                // The fields go back to their entry values before the stored content is applied.
                _CurrentContent = currContent;
                _CurrentTech = currTech;
                _IsHeadphone = currHeadphone;
                //Restore orginal seitings
                stg = "SRSConent";
                temp = 0;
                // On a successful read only _CurrentContent changes, so later level calls use the
                // stored content with the entry tech and _IsHeadphone. The control's content is
                // not set here.
                res = _IStorageCtrl.GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, emptych, stg, out temp);
                if (0 == res)
                {
                    _CurrentContent = temp;
                }
            }
        }

        #region INotifyPropertyChanged
        /// <summary>
        /// Raised by the content, level and bass-size setters and by JackSenseChangedHandle.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed between the null check
        /// and the call cannot cause a null invocation.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
