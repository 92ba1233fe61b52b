/*
 * Speaker layouts numbered from 0 in order, SPK_STEREO being 0.
 */
namespace TorneMex
{
    public enum eSpeakerConfig
    {
        SPK_STEREO,
        SPK_31,
        SPK_QUAD,
        SPK_51,
        SPK_71H,
        SPK_71W
    }
}
