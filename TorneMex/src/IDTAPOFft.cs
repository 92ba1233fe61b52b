namespace TorneMex
{
    /// <summary>
    /// Spectrum display that a device lists beside its equaliser. Its data comes from the
    /// driver's analysis control (IAnalysis) for the same device handle.
    /// </summary>
    public class IDTAPOFft : IDTAPO
    {
        internal IDTAPOFft(int EffectID, int Order, int DeviceHandle)
            : base(1, EffectID, Order, "Fft")
        {
        }
    }
}
