/*
 * Eight notification codes with explicit values 0 through 7, so reordering the members never
 * changes their numbers.
 */
namespace TorneMex
{
    public enum AENOTIFY_STATE
    {
        AENOTIFY_FILTER = 0,
        AENOTIFY_BEAM_STEERING = 1,
        AENOTIFY_UNLOCKED = 2,
        AENOTIFY_PUREAUDIO_MODIFIED = 3,
        AENOTIFY_DSDA2_MODIFIED = 4,
        AENOTIFY_DSDA3_MODIFIED = 5,
        AENOTIFY_ECHOSTOP_MODIFIED = 6,
        AENOTIFY_APO_DISABLED_MODIFIED = 7
    }
}
