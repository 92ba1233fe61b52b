using TorneMex;

namespace RalvoNia
{
    /// <summary>
    /// The one device enumerator of the program. It is made on first use, which has to come on
    /// the UI thread after Application.MainWindow is set: when it first lists the devices it
    /// hooks the driver's notifications to the main window.
    /// </summary>
    public class ObjectProvider
    {
        private static ObjectProvider _Instance = new ObjectProvider();

        private ZALNORIADeviceEnumerator _DeviceEnumerator;

        public static ObjectProvider Instance
        {
            get { return _Instance; }
        }

        public ZALNORIADeviceEnumerator ZALNORIADeviceEnumerator
        {
            get
            {
                if (_DeviceEnumerator == null)
                {
                    _DeviceEnumerator = new ZALNORIADeviceEnumerator();
                }
                return _DeviceEnumerator;
            }
        }
    }
}
