using System;
using TorneMex.Interfaces;

namespace TorneMex
{
    /// <summary>
    /// Listening to a recording device through the outputs, as the driver's input monitor offers
    /// it.
    /// </summary>
    public class ZALNORIAInputMonitor
    {
        private ZALNORIADevice _Device;
        private IInputMonitor _IMCtrl = new _InputMonitor() as IInputMonitor;

        internal ZALNORIAInputMonitor(ZALNORIADevice device)
        {
            _Device = device;
        }

        /// <summary>
        /// True when the driver supports monitoring this device; a failed query reads as false.
        /// </summary>
        public bool IsIMAvailable
        {
            get
            {
                int IsSupported = 0;
                try
                {
                    _IMCtrl.IsSupportedDevice(_Device.DeviceHandle, out IsSupported);
                }
                catch (Exception)
                {
                    IsSupported = 0;
                }
                return IsSupported != 0;
            }
        }
    }
}
