namespace TorneMex
{
    /// <summary>
    /// A parameter index and its value, 4 bytes each.
    /// </summary>
    public struct WavesCustomParameter
    {
        public int uParameterIndex;
        public int uParameterValue;
    }
}
