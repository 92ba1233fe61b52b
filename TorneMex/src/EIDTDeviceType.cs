namespace TorneMex
{
    /// <summary>
    /// Device type a port is tasked with, as the port configuration reports it.
    /// </summary>
    public enum EIDTDeviceType
    {
        Other,
        Speaker,
        HPOut,
        LineIn,
        MicIn
    }
}
