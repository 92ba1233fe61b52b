using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using TorneMex.Interfaces;

namespace TorneMex
{
    /// <summary>
    /// One port (pin) of the codec: its jack as the port configuration describes it, whether a
    /// plug sits in it, and the device type it is tasked with.
    /// </summary>
    public class ZALNORIAPort : INotifyPropertyChanged
    {
        private IPortConfig2 _PortConfig;
        private int _hCodec;
        private int _ID;
        private EIDTJackType _JackType;
        private EIDTJackPosition _JackPosition;
        private bool _JackPresence;
        private EIDTDeviceType _DeviceType;

        internal ZALNORIAPort(IPortConfig2 PortConfig, int hCodec, int PortNID)
        {
            _PortConfig = PortConfig;
            _hCodec = hCodec;
            _ID = PortNID;

            // The description of one jack is two Int32: its type, then its position.
            int[] Description = new int[2];
            GCHandle DescriptionHandle = GCHandle.Alloc(Description, GCHandleType.Pinned);
            int Status;
            try
            {
                _PortConfig.GetJackDescription(_hCodec, _ID, DescriptionHandle.AddrOfPinnedObject(), 1, 0, out Status);
            }
            finally
            {
                DescriptionHandle.Free();
            }
            _JackType = (EIDTJackType)Description[0];
            _JackPosition = (EIDTJackPosition)Description[1];

            ReadJackPresence();
            ReadDeviceType();
        }

        public int ID
        {
            get { return _ID; }
        }

        /// <summary>
        /// The device on this port, set when the devices are enumerated; it hears of jack events.
        /// </summary>
        internal ZALNORIADevice DeviceObj { get; set; }

        public EIDTJackType JackType
        {
            get { return _JackType; }
        }

        public EIDTJackPosition JackPosition
        {
            get { return _JackPosition; }
        }

        public bool JackPresence
        {
            get { return _JackPresence; }
        }

        public EIDTDeviceType DeviceType
        {
            get { return _DeviceType; }
        }

        /// <summary>
        /// A failed query reads as no plug.
        /// </summary>
        private void ReadJackPresence()
        {
            int Status;
            _JackPresence = (_PortConfig.QueryJackPresence(_hCodec, _ID, 0, out Status) == 0 && Status != 0);
            OnPropertyChanged("JackPresence");
        }

        private void ReadDeviceType()
        {
            int Status;
            _PortConfig.GetPortDeviceType(_hCodec, _ID, out _DeviceType, 0, out Status);
            OnPropertyChanged("DeviceType");
        }

        /// <summary>
        /// A plug went in or out: the presence is read again and the device on the port is told.
        /// </summary>
        internal void HandleJackEvent()
        {
            ReadJackPresence();
            if (DeviceObj != null)
            {
                DeviceObj.OnJackSenseChanged(EventArgs.Empty);
                DeviceObj.UpdateDeviceState();
            }
        }

        internal void HandleDeviceTypeEvent()
        {
            ReadDeviceType();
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
