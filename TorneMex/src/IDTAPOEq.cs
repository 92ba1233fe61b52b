using System.Collections.ObjectModel;
using System.ComponentModel;
using TorneMex.Interfaces;

namespace TorneMex
{
    /// <summary>
    /// Graphic equaliser of a device. Band gains and presets live in the driver's EQ control; the
    /// band list and the preset names are read once, when the device builds its effect list.
    /// </summary>
    public class IDTAPOEq : IDTAPO, INotifyPropertyChanged
    {
        private int _DeviceHandle;
        private IEQCtrl _EQCtrl;
        private ObservableCollection<Band> _Bands = new ObservableCollection<Band>();
        private string[] _PresetNames;
        private string[] _PresetNamesLocalizedID;
        private int _SelectedIndex = -1;

        internal IDTAPOEq(int EffectID, int Order, int DeviceHandle, IEQCtrl EQCtrl)
            : base(1, EffectID, Order, "Eq")
        {
            _DeviceHandle = DeviceHandle;
            _EQCtrl = EQCtrl;

            uint NumBands = 0;
            if (_EQCtrl.GetNumberOfBands(_DeviceHandle, out NumBands) != 0)
                NumBands = 0;
            for (uint i = 0; i < NumBands; i++)
            {
                _Bands.Add(new Band(this, i));
            }

            object PresetNames, PresetNamesLocalized;
            _EQCtrl.GetPresetNameList(_DeviceHandle, out PresetNames, out PresetNamesLocalized);
            _PresetNames = (string[])PresetNames;
            _PresetNamesLocalizedID = (string[])PresetNamesLocalized;
        }

        public ObservableCollection<Band> Bands
        {
            get { return _Bands; }
        }

        /// <summary>
        /// String IDs of the preset names, in the order of SelectedIndex.
        /// </summary>
        public string[] PresetNamesLocalizedID
        {
            get { return _PresetNamesLocalizedID; }
        }

        /// <summary>
        /// The preset last loaded here, -1 before any. Setting an index loads that preset, which
        /// rewrites every band gain, so the bands are read again. An index outside the list, or a
        /// preset the driver does not load, leaves the selection as it was.
        /// </summary>
        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                if (value >= 0 && value < _PresetNames.Length && _EQCtrl.LoadPreset(_DeviceHandle, _PresetNames[value]) == 0)
                {
                    _SelectedIndex = value;
                    foreach (Band band in _Bands)
                    {
                        band.OnPropertyChanged("BandGainDb");
                    }
                }
                OnPropertyChanged("SelectedIndex");
            }
        }

        /// <summary>
        /// Loads the driver's first preset, its default.
        /// </summary>
        public void RestoreToneControl()
        {
            SelectedIndex = 0;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// One band of the equaliser; gains are in decibels.
        /// </summary>
        public class Band : INotifyPropertyChanged
        {
            private IDTAPOEq _Eq;
            private uint _Index;

            internal Band(IDTAPOEq Eq, uint Index)
            {
                _Eq = Eq;
                _Index = Index;
            }

            public float BandFreqHz
            {
                get
                {
                    float Freq;
                    _Eq._EQCtrl.GetBandCenterFrequency(_Eq._DeviceHandle, _Index, out Freq);
                    return Freq;
                }
            }

            public float BandGainDb
            {
                get
                {
                    float GainDb;
                    _Eq._EQCtrl.GetBandGain(_Eq._DeviceHandle, _Index, out GainDb);
                    return GainDb;
                }
                set
                {
                    _Eq._EQCtrl.SetBandGain(_Eq._DeviceHandle, _Index, value);
                    OnPropertyChanged("BandGainDb");
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            internal void OnPropertyChanged(string propertyName)
            {
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
