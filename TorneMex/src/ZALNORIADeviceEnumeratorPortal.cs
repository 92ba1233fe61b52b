namespace TorneMex
{
    /// <summary>
    /// The way back from a device to the enumerator that listed it.
    /// </summary>
    internal class ZALNORIADeviceEnumeratorPortal
    {
        internal ZALNORIADeviceEnumeratorPortal(ZALNORIADeviceEnumerator DeviceEnumerator)
        {
            this.DeviceEnumerator = DeviceEnumerator;
        }

        internal ZALNORIADeviceEnumerator DeviceEnumerator { get; private set; }
    }
}
