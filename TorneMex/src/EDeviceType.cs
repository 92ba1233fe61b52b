namespace TorneMex
{
    /// <summary>
    /// Device types as the driver reports them. The numeric order is the sort key of
    /// ZALNORIACommonParts.AllDeviceList.
    /// </summary>
    public enum EDeviceType
    {
        DeviceType_Other,
        DeviceType_Speaker,
        DeviceType_HPOut,
        DeviceType_LineIn,
        DeviceType_MicIn,
        DeviceType_SpdifIn,
        DeviceType_DigitalOtherIn,
        DeviceType_DigitalOtherOut
    }
}
