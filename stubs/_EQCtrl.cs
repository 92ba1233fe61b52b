// Stands in for the sound driver: its equaliser control (coclass of IEQCtrl). The speakers have
// the codec's ten bands and its presets; other devices have no band. Slots that nothing calls
// return E_NOTIMPL.
using System.Linq;
using System.Runtime.InteropServices;

namespace TorneMex.Interfaces;

internal class _EQCtrl : IEQCtrl
{
    private Codec Codec { get { return Codec.Current; } }

    private bool HasBands(int hDevice)
    {
        return Codec.Devices.Any(d => d.Handle == hDevice && d.Type == EDeviceType.DeviceType_Speaker);
    }

    private uint Band(int hDevice, uint idxBand)
    {
        if (!HasBands(hDevice) || idxBand >= Codec.BandFrequencies.Length)
        {
            throw new COMException("No such band", Codec.E_INVALIDARG);
        }
        return idxBand;
    }

    public int GetNumberOfBands(int hDevice, out uint NumOfBands)
    {
        NumOfBands = HasBands(hDevice) ? (uint)Codec.BandFrequencies.Length : 0;
        return Codec.S_OK;
    }

    public int GetBandCenterFrequency(int hDevice, uint idxBand, out float Freq)
    {
        Freq = Codec.BandFrequencies[Band(hDevice, idxBand)];
        return Codec.S_OK;
    }

    public int GetBandGain(int hDevice, uint idxBand, out float GainDb)
    {
        Codec.BandGains.TryGetValue((hDevice, Band(hDevice, idxBand)), out GainDb);
        return Codec.S_OK;
    }

    public int SetBandGain(int hDevice, uint idxBand, float GainDb)
    {
        Codec.BandGains[(hDevice, Band(hDevice, idxBand))] = GainDb;
        return Codec.S_OK;
    }

    public int LoadPreset(int hDevice, string PresetName)
    {
        int index = Codec.Presets.FindIndex(p => p.Name == PresetName);
        if (!HasBands(hDevice) || index < 0)
        {
            return Codec.E_INVALIDARG;
        }
        for (uint i = 0; i < Codec.BandFrequencies.Length; i++)
        {
            Codec.BandGains[(hDevice, i)] = Codec.Presets[index].Gains[i];
        }
        return Codec.S_OK;
    }

    public int GetPresetNameList(int hDevice, out object PresetNames, out object PresetNamesLocalized)
    {
        PresetNames = Codec.Presets.Select(p => p.Name).ToArray();
        PresetNamesLocalized = Codec.Presets.Select(p => p.LocalizedID).ToArray();
        return Codec.S_OK;
    }

    public int SetBandCenterFrequency() { return Codec.E_NOTIMPL; }
    public int LoadPresetName() { return Codec.E_NOTIMPL; }
    public int SavePreset(int hDevice, string PresetName) { return Codec.E_NOTIMPL; }
    public int SavePresetName() { return Codec.E_NOTIMPL; }
    public int GetFilterType() { return Codec.E_NOTIMPL; }
    public int SetFilterType() { return Codec.E_NOTIMPL; }
    public int GetChannelMask() { return Codec.E_NOTIMPL; }
    public int SetChannelMask() { return Codec.E_NOTIMPL; }
    public int GetBandGroupID() { return Codec.E_NOTIMPL; }
    public int SetBandGroupID() { return Codec.E_NOTIMPL; }
    public int GetBandBandwidth() { return Codec.E_NOTIMPL; }
    public int SetBandBandwidth() { return Codec.E_NOTIMPL; }
    public int GetCurrentPreset() { return Codec.E_NOTIMPL; }
}
