// Stands in for the sound driver: its speaker node (coclass of ISpkrNode2), which routes the test
// noise to a channel and keeps the bypass of a device, in the shared in-memory codec.
namespace TorneMex.Interfaces;

internal class _SpkrNode2 : ISpkrNode2
{
    public int SetNoiseControls(int hDevice, uint streamId, uint channel, uint enable)
    {
        Codec.Current.Find(hDevice);
        Codec.Current.NoiseControls[(hDevice, channel)] = enable;
        return Codec.S_OK;
    }

    public int SetBypass(int hDevice, uint streamId, uint bypass)
    {
        Codec.Current.Find(hDevice);
        Codec.Current.Bypass[hDevice] = bypass;
        return Codec.S_OK;
    }
}
