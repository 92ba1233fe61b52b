/*
 * Speaker channels numbered from 0 in order, Lfront being 0.
 */
namespace TorneMex
{
    internal enum eSpeakerChan
    {
        Lfront,
        Rfront,
        Center,
        LFE,
        Lrear,
        Rrear,
        Lside,
        Rside
    }
}
