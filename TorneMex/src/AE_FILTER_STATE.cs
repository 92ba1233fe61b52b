/*
 * Four filter modes, 0 to 3; an uninitialized value defaults to AE_FILTER_NONE.
 */
namespace TorneMex
{
    public enum AE_FILTER_STATE
    {
        AE_FILTER_NONE = 0,
        AE_FILTER_VOICE_RECORDING = 1,
        AE_FILTER_DIRECTIONAL_BEAM = 2,
        AE_FILTER_SPEAKER_PHONE = 3
    }
}
