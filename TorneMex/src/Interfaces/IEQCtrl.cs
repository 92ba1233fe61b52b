/*
 * Declares an IUnknown COM interface for a device's equalizer: band count, per-band center
 * frequency and gain in dB, and loading, saving and listing named presets. The band-count, preset
 * load and preset save calls return raw HRESULTs, and the other typed calls throw on failure.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TorneMex.Interfaces;

[ComImport]
[Guid("D042DA6F-1817-455A-949B-F6FB9F561717")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IEQCtrl
{
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int GetNumberOfBands(int hDevice, out uint NumOfBands);

    int GetBandCenterFrequency(int hDevice, uint idxBand, out float Freq);

    int SetBandCenterFrequency();

    int GetBandGain(int hDevice, uint idxBand, out float GainDb);

    int SetBandGain(int hDevice, uint idxBand, float GainDb);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int LoadPreset(int hDevice, string PresetName);

    int LoadPresetName();

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int SavePreset(int hDevice, string PresetName);

    int SavePresetName();

    /// <summary>
    /// Both name lists arrive as untyped objects that callers must cast before use.
    /// </summary>
    int GetPresetNameList(int hDevice, out object PresetNames, out object PresetNamesLocalized);

    int GetFilterType();

    int SetFilterType();

    int GetChannelMask();

    int SetChannelMask();

    int GetBandGroupID();

    int SetBandGroupID();

    int GetBandBandwidth();

    int SetBandBandwidth();

    int GetCurrentPreset();
}
