using System;
using System.ComponentModel;
using TorneMex.Interfaces;

namespace TorneMex
{
    /// <summary>
    /// SonicFocus of an output device, kept as the "SonicFocus" plug-in's parameters: the live
    /// values as ePlugin and the copy SFSave keeps as ePreset. Music, movie and game are one mode;
    /// setting one false changes nothing.
    /// </summary>
    public class IDTAPOSonicFocus : IDTAPO, INotifyPropertyChanged
    {
        private const uint SF_MUSIC = 0;
        private const uint SF_MOVIE = 1;
        private const uint SF_GAME = 2;

        // Power, adaptive volume, mode and contrast, with their defaults.
        private static readonly string[] _ParamNames = { "Power", "AdaptiveVolume", "Mode", "Contrast" };
        private static readonly uint[] _Defaults = { 1, 0, SF_MUSIC, 5 };
        private const int POWER = 0;
        private const int ADAPTIVE_VOLUME = 1;
        private const int MODE = 2;
        private const int CONTRAST = 3;

        private ZALNORIAPluginStorage _Storage;

        internal IDTAPOSonicFocus(int EffectID, int Order, ZALNORIADevice selectedDevice)
            : base(1, EffectID, Order, "SonicFocus")
        {
            _Storage = new ZALNORIAPluginStorage(selectedDevice, "SonicFocus");
        }

        private uint GetParam(ZALNORIA_eApoType ApoType, int index)
        {
            return _Storage.Get(ApoType, _ParamNames[index], _Defaults[index]);
        }

        private void SetParam(int index, uint value)
        {
            _Storage.Set(ZALNORIA_eApoType.ZALNORIA_ePlugin, _ParamNames[index], value);
            OnPropertyChanged("SFPower");
            OnPropertyChanged("SFAvPower");
            OnPropertyChanged("SFMusic");
            OnPropertyChanged("SFMovie");
            OnPropertyChanged("SFGame");
            OnPropertyChanged("SFContrast");
        }

        public bool SFPower
        {
            get { return GetParam(ZALNORIA_eApoType.ZALNORIA_ePlugin, POWER) != 0; }
            set { SetParam(POWER, Convert.ToUInt32(value)); }
        }

        public bool SFAvPower
        {
            get { return GetParam(ZALNORIA_eApoType.ZALNORIA_ePlugin, ADAPTIVE_VOLUME) != 0; }
            set { SetParam(ADAPTIVE_VOLUME, Convert.ToUInt32(value)); }
        }

        public bool SFMusic
        {
            get { return GetParam(ZALNORIA_eApoType.ZALNORIA_ePlugin, MODE) == SF_MUSIC; }
            set { if (value) SetParam(MODE, SF_MUSIC); }
        }

        public bool SFMovie
        {
            get { return GetParam(ZALNORIA_eApoType.ZALNORIA_ePlugin, MODE) == SF_MOVIE; }
            set { if (value) SetParam(MODE, SF_MOVIE); }
        }

        public bool SFGame
        {
            get { return GetParam(ZALNORIA_eApoType.ZALNORIA_ePlugin, MODE) == SF_GAME; }
            set { if (value) SetParam(MODE, SF_GAME); }
        }

        /// <summary>
        /// Contrast level from 0 to 10, the range of the slider it is bound to. Convert.ToUInt32
        /// rounds half to even.
        /// </summary>
        public double SFContrast
        {
            get { return GetParam(ZALNORIA_eApoType.ZALNORIA_ePlugin, CONTRAST); }
            set { SetParam(CONTRAST, Convert.ToUInt32(value)); }
        }

        /// <summary>
        /// Keeps the current values, for SFReset to take back.
        /// </summary>
        public void SFSave()
        {
            for (int i = 0; i < _ParamNames.Length; i++)
            {
                _Storage.Set(ZALNORIA_eApoType.ZALNORIA_ePreset, _ParamNames[i], GetParam(ZALNORIA_eApoType.ZALNORIA_ePlugin, i));
            }
        }

        /// <summary>
        /// Takes back the values SFSave kept; before any save these are the defaults.
        /// </summary>
        public void SFReset()
        {
            for (int i = 0; i < _ParamNames.Length; i++)
            {
                SetParam(i, GetParam(ZALNORIA_eApoType.ZALNORIA_ePreset, i));
            }
        }

        public void RestoreSonicFocus()
        {
            for (int i = 0; i < _ParamNames.Length; i++)
            {
                SetParam(i, _Defaults[i]);
            }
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
