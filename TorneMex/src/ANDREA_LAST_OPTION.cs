/*
 * Sequential codes 0 to 3, not bit flags: ORing them collides, since 1|2 equals 3.
 */
namespace TorneMex
{
    public enum ANDREA_LAST_OPTION
    {
        ANDREA_NS = 0x00000000,
        ANDREA_AEC = 0x00000001,
        ANDREA_BF_DSDA2 = 0x00000002,
        ANDREA_BF_DSDA3 = 0x00000003

    }
}
