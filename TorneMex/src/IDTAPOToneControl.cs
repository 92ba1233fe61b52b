using System.ComponentModel;
using TorneMex.Interfaces;

namespace TorneMex
{
    /// <summary>
    /// Tone control of a speaker device. Music, voice, movie and bypass are one mode, kept as the
    /// "HPTone" plug-in's "Mode" parameter, so setting one true clears the other three. Setting
    /// one false changes nothing: another mode has to be chosen instead.
    /// </summary>
    public class IDTAPOToneControl : IDTAPO, INotifyPropertyChanged
    {
        private const uint TC_BYPASS = 0;
        private const uint TC_MUSIC = 1;
        private const uint TC_VOICE = 2;
        private const uint TC_MOVIE = 3;

        private ZALNORIAPluginStorage _Storage;

        internal IDTAPOToneControl(int EffectID, int Order, ZALNORIADevice selectedDevice)
            : base(1, EffectID, Order, "ToneControl")
        {
            _Storage = new ZALNORIAPluginStorage(selectedDevice, "HPTone");
        }

        private uint Mode
        {
            get
            {
                return _Storage.Get(ZALNORIA_eApoType.ZALNORIA_ePlugin, "Mode", TC_BYPASS);
            }
        }

        private void SetMode(bool value, uint mode)
        {
            if (value)
            {
                _Storage.Set(ZALNORIA_eApoType.ZALNORIA_ePlugin, "Mode", mode);
                OnPropertyChanged("TCBypass");
                OnPropertyChanged("TCMusic");
                OnPropertyChanged("TCVoice");
                OnPropertyChanged("TCMovie");
            }
        }

        public bool TCBypass
        {
            get { return Mode == TC_BYPASS; }
            set { SetMode(value, TC_BYPASS); }
        }

        public bool TCMusic
        {
            get { return Mode == TC_MUSIC; }
            set { SetMode(value, TC_MUSIC); }
        }

        public bool TCVoice
        {
            get { return Mode == TC_VOICE; }
            set { SetMode(value, TC_VOICE); }
        }

        public bool TCMovie
        {
            get { return Mode == TC_MOVIE; }
            set { SetMode(value, TC_MOVIE); }
        }

        /// <summary>
        /// The default mode is bypass.
        /// </summary>
        public void RestoreToneControl()
        {
            SetMode(true, TC_BYPASS);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
