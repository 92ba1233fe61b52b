/*
 * Option bits, each a distinct power of two, so several can be OR-combined into one mask.
 */
namespace TorneMex
{
    public enum ANDREA_CONFIG_OPTION
    {
        ANDREA_PUREAUDIO = 0x00000001,
        ANDREA_DSDA2_BF = 0x00000002,
        ANDREA_DSDA3_SBF = 0x00000004,
        ANDREA_ECHOSTOP_SPKPHONE = 0x00000008,
        ANDREA_BEAMSTEERING = 0x00000010,
        ANDREA_ECHOSTOP_NO_TONE = 0x00000100
    }
}
