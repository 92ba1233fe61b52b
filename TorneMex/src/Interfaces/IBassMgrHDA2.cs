/*
 * Declares an IUnknown COM interface of getter and setter pairs for bass-management settings on a
 * device handle: bypass, LFE crossover frequency and presence, three kinds of per-channel gain in
 * dB, a per-channel highpass switch, speaker pair size and bass boost. Every call takes the device
 * handle and a modeFlags value. No method preserves its signature, so a failing HRESULT is thrown
 * as an exception and the declared int return is marshaled as a trailing out argument.
 */
using System.Runtime.InteropServices;

namespace TorneMex.Interfaces;

[ComImport]
[Guid("9997261B-F206-404D-92C3-72891B2060C1")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IBassMgrHDA2
{
    int get_Bypass(int hDevice, uint modeFlags, out int pBypassed);

    int put_Bypass(int hDevice, uint modeFlags, int bypassed);

    int get_LfeCrossoverFrequency(int hDevice, uint modeFlags, out int pVal);

    int put_LfeCrossoverFrequency(int hDevice, uint modeFlags, int newVal);

    int get_PreBassmgtChannelGain(int hDevice, uint modeFlags, int idxChan, out float fGainDb);

    int put_PreBassmgtChannelGain(int hDevice, uint modeFlags, int idxChan, float fGainDb);

    int get_PreSubmixChannelGain(int hDevice, uint modeFlags, int idxChan, out float fGainDb);

    int put_PreSubmixChannelGain(int hDevice, uint modeFlags, int idxChan, float fGainDb);

    int get_SubmixReturnChannelGain(int hDevice, uint modeFlags, int idxChan, out float fGainDb);

    int put_SubmixReturnChannelGain(int hDevice, uint modeFlags, int idxChan, float fGainDb);

    int get_ApplyHighpassToNonLFEChannel(int hDevice, uint modeFlags, int idxChan, out int bFilter);

    int put_ApplyHighpassToNonLFEChannel(int hDevice, uint modeFlags, int idxChan, int bFilter);

    /// <summary>
    /// Takes both speaker enums, while the matching get_FullRangeSpeakerSize returns the size as a
    /// plain int, not the enum.
    /// </summary>
    int put_FullrangeSpeakerPairSize(int hDevice, uint modeFlags, BASS_MGR_SPEAKER_PAIR ePair, BASS_MGR_SPEAKER_PAIR_SIZE eSize);

    int get_LfePresent(int hDevice, uint modeFlags, out int pVal);

    int put_LfePresent(int hDevice, uint modeFlags, int newVal);

    int get_FullRangeSpeakerSize(int hDevice, uint modeFlags, BASS_MGR_SPEAKER_PAIR pePair, out int peSize);

    int get_BassBoostDb(int hDevice, uint modeFlags, out float pVal);

    int put_BassBoostDb(int hDevice, uint modeFlags, float newVal);
}
