namespace TorneMex
{
    /// <summary>
    /// Output modes of the effect engine, passed to it as Int32.
    /// </summary>
    internal enum eWavesOutputMode
    {
        OUTPUTMODE_EXT_SPK,
        OUTPUTMODE_LARGE_EXT_SPK
    }
}
