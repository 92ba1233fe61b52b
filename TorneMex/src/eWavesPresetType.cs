namespace TorneMex
{
    /// <summary>
    /// MAIN is 0, the type LoadFactory_Main passes to the engine.
    /// </summary>
    internal enum eWavesPresetType
    {
        PRESET_TYPE_MAIN = 0
    }
}
