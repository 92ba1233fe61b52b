/*
 * Speaker size choices: Small is 0, Large 1, Disabled 2.
 */
namespace TorneMex
{
    public enum eSpeakerSize
    {
        Small,
        Large,
        Disabled
    }
}
