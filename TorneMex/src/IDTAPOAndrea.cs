using System;
using System.ComponentModel;
using TorneMex.Interfaces;

namespace TorneMex
{
    /// <summary>
    /// Microphone enhancement of a capture device. Its switches are kept in the endpoint's FX
    /// property set, where id 6 already tells that it is installed: id 1 holds the
    /// ANDREA_CONFIG_OPTION flags and id 2 is nonzero while the effect is disabled. Beam forming
    /// is on while the light (DSDA2) or the aggressive (DSDA3) beam is chosen; the two exclude
    /// each other, and setting one of them false changes nothing.
    /// </summary>
    public class IDTAPOAndrea : IDTAPO, INotifyPropertyChanged
    {
        private const string FX_SET = "{b7eae14c-6c01-446f-b83f-3181e129b6dd},";
        private const int FX_CONFIG = 1;
        private const int FX_DISABLED = 2;
        // Noise reduction on, no beam, not disabled.
        private const uint DEFAULT_CONFIG = (uint)ANDREA_CONFIG_OPTION.ANDREA_PUREAUDIO;
        private const uint BEAMS = (uint)(ANDREA_CONFIG_OPTION.ANDREA_DSDA2_BF | ANDREA_CONFIG_OPTION.ANDREA_DSDA3_SBF);

        private ZALNORIADevice _SelectedDevice;
        private IEndpointPropertyCtrl _EndpointPropCtrl;

        internal IDTAPOAndrea(int EffectID, int Order, ZALNORIADevice selectedDevice)
            : base(1, EffectID, Order, "Andrea")
        {
            _SelectedDevice = selectedDevice;
            _EndpointPropCtrl = selectedDevice.EpPropertyCtrl as IEndpointPropertyCtrl;
        }

        /// <summary>
        /// A property that was never written reads as DefaultValue.
        /// </summary>
        private uint ReadFX(int id, uint DefaultValue)
        {
            object Val;
            uint ModeFlags = Convert.ToUInt32(Interfaces.ModeFlags.Mode_DirectAccess);
            if (_EndpointPropCtrl.GetPropKey(_SelectedDevice.DeviceHandle, ZALNORIA_EEndpointProperty.ZALNORIA_eFX, ModeFlags, FX_SET + id, out Val) != 0)
            {
                return DefaultValue;
            }
            return Convert.ToUInt32(Val);
        }

        /// <summary>
        /// Every switch is read from the same two properties, so all of them are raised.
        /// </summary>
        private void WriteFX(int id, uint value)
        {
            object Val = value;
            uint ModeFlags = Convert.ToUInt32(Interfaces.ModeFlags.Mode_DirectAccess);
            _EndpointPropCtrl.SetPropKey(_SelectedDevice.DeviceHandle, ZALNORIA_EEndpointProperty.ZALNORIA_eFX, ModeFlags, FX_SET + id, ref Val);
            OnPropertyChanged("AndreaNC");
            OnPropertyChanged("AndreaAEC");
            OnPropertyChanged("AndreaBF");
            OnPropertyChanged("AndreaLBF");
            OnPropertyChanged("AndreaABF");
            OnPropertyChanged("AndreaDisable");
        }

        private uint Config
        {
            get { return ReadFX(FX_CONFIG, DEFAULT_CONFIG); }
        }

        private void SetConfig(uint on, uint off)
        {
            WriteFX(FX_CONFIG, (Config & ~off) | on);
        }

        private void SetOption(ANDREA_CONFIG_OPTION option, bool value)
        {
            SetConfig(value ? (uint)option : 0, (uint)option);
        }

        public bool AndreaNC
        {
            get { return (Config & (uint)ANDREA_CONFIG_OPTION.ANDREA_PUREAUDIO) != 0; }
            set { SetOption(ANDREA_CONFIG_OPTION.ANDREA_PUREAUDIO, value); }
        }

        public bool AndreaAEC
        {
            get { return (Config & (uint)ANDREA_CONFIG_OPTION.ANDREA_ECHOSTOP_SPKPHONE) != 0; }
            set { SetOption(ANDREA_CONFIG_OPTION.ANDREA_ECHOSTOP_SPKPHONE, value); }
        }

        /// <summary>
        /// Turning beam forming on chooses the light beam unless a beam is already chosen.
        /// </summary>
        public bool AndreaBF
        {
            get { return (Config & BEAMS) != 0; }
            set
            {
                if (value != AndreaBF)
                {
                    SetConfig(value ? (uint)ANDREA_CONFIG_OPTION.ANDREA_DSDA2_BF : 0, BEAMS);
                }
            }
        }

        public bool AndreaLBF
        {
            get { return (Config & (uint)ANDREA_CONFIG_OPTION.ANDREA_DSDA2_BF) != 0; }
            set { if (value) SetConfig((uint)ANDREA_CONFIG_OPTION.ANDREA_DSDA2_BF, BEAMS); }
        }

        public bool AndreaABF
        {
            get { return (Config & (uint)ANDREA_CONFIG_OPTION.ANDREA_DSDA3_SBF) != 0; }
            set { if (value) SetConfig((uint)ANDREA_CONFIG_OPTION.ANDREA_DSDA3_SBF, BEAMS); }
        }

        public bool AndreaDisable
        {
            get { return ReadFX(FX_DISABLED, 0) != 0; }
            set { WriteFX(FX_DISABLED, Convert.ToUInt32(value)); }
        }

        public void RestoreAndrea()
        {
            WriteFX(FX_CONFIG, DEFAULT_CONFIG);
            WriteFX(FX_DISABLED, 0);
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
