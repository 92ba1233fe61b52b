namespace TorneMex
{
    /// <summary>
    /// A jack on the case, or a device built in with no jack.
    /// </summary>
    public enum EIDTJackType
    {
        ZALNORIA_JACK,
        IntegratedDevice
    }
}
