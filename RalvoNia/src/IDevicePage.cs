namespace RalvoNia
{
    /// <summary>
    /// A page that shows one device at a time.
    /// </summary>
    public interface IDevicePage
    {
        void SwitchDevice(TorneMex.ZALNORIADevice device);

        void DoDataBinding();
    }
}
