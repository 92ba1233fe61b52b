// Stands in for the sound driver: its mixer control (coclass of IMixerCtrl2) over the shared
// in-memory codec. The master gain and the channel levels of a device are one store. Slots that
// nothing calls return E_NOTIMPL.
using System;
using System.Runtime.InteropServices;

namespace TorneMex.Interfaces;

internal class _MixerCtrl : IMixerCtrl2
{
    private Codec Codec { get { return Codec.Current; } }

    /// <summary>
    /// Boost steps of the microphone input, in dB.
    /// </summary>
    private static readonly float[] BoostLevels = { 0f, 10f, 20f, 30f };

    /// <summary>
    /// A device starts at half its master gain and with every channel at full level.
    /// </summary>
    public int GetGain(int hDevice, STMIX_CHANNEL channelID, out float pVal)
    {
        Codec.Find(hDevice);
        if (!Codec.Gains.TryGetValue((hDevice, channelID), out pVal))
        {
            pVal = channelID == STMIX_CHANNEL.STMIX_CHANNEL_MASTER ? 0.5f : 1.0f;
        }
        return Codec.S_OK;
    }

    public int SetGain(int hDevice, STMIX_CHANNEL channelID, float Val)
    {
        Codec.Find(hDevice);
        Codec.Gains[(hDevice, channelID)] = Val;
        return Codec.S_OK;
    }

    public int GetMute(int hDevice, out int pMute)
    {
        Codec.Find(hDevice);
        Codec.Mutes.TryGetValue(hDevice, out pMute);
        return Codec.S_OK;
    }

    public int SetMute(int hDevice, int bMute)
    {
        Codec.Find(hDevice);
        Codec.Mutes[hDevice] = bMute;
        return Codec.S_OK;
    }

    public int RegisterEvent(int hDevice, IntPtr hWnd, uint eventFlags)
    {
        Codec.Find(hDevice);
        return Codec.S_OK;
    }

    public int UnregisterEvent(int hDevice, IntPtr hWnd, uint eventFlags)
    {
        Codec.Find(hDevice);
        return Codec.S_OK;
    }

    public int GetEndpointChannelCount(int hDevice, out uint pnChannelCount)
    {
        uint mask = Codec.Find(hDevice).Channels;
        for (pnChannelCount = 0; mask != 0; mask &= mask - 1)
        {
            pnChannelCount++;
        }
        return Codec.S_OK;
    }

    /// <summary>
    /// Only a microphone input has a boost.
    /// </summary>
    public int GetMicrophoneBoostDB(int hDevice, out float fBoostLevelDB)
    {
        MicrophoneOnly(hDevice);
        Codec.Boosts.TryGetValue(hDevice, out fBoostLevelDB);
        return Codec.S_OK;
    }

    public int SetMicrophoneBoostDB(int hDevice, float fBoostLevelDB)
    {
        MicrophoneOnly(hDevice);
        Codec.Boosts[hDevice] = fBoostLevelDB;
        return Codec.S_OK;
    }

    public int GetBoostLevels(int hDevice, out object boostLevelsDB)
    {
        MicrophoneOnly(hDevice);
        boostLevelsDB = BoostLevels.Clone();
        return Codec.S_OK;
    }

    private void MicrophoneOnly(int hDevice)
    {
        if (Codec.Find(hDevice).Type != EDeviceType.DeviceType_MicIn)
        {
            throw new COMException("No boost on this device", Codec.E_INVALIDARG);
        }
    }

    public int GetChannelVolumeLevel(int hDevice, STMIX_CHANNEL channelID, out float pNormLevel)
    {
        return GetGain(hDevice, channelID, out pNormLevel);
    }

    public int SetChannelVolumeLevel(int hDevice, STMIX_CHANNEL channelID, float normLevel)
    {
        return SetGain(hDevice, channelID, normLevel);
    }

    public int SetRecordingDevice(int hDevice, int PortNID) { return Codec.E_NOTIMPL; }
    public int GetRecordingDevice(int hDevice, out uint PortNID) { PortNID = 0; return Codec.E_NOTIMPL; }
    public int SetInputSource(int hDevice) { return Codec.E_NOTIMPL; }
    public int GetInputSource(out int pDevice) { pDevice = 0; return Codec.E_NOTIMPL; }
    public int GetMicrophoneBoost(int hDevice, out bool pBoost) { pBoost = false; return Codec.E_NOTIMPL; }
    public int SetMicrophoneBoost(int hDevice, bool bBoost) { return Codec.E_NOTIMPL; }
    public int SetMixerMute(int renderHandle, int captureHandle, bool mute) { return Codec.E_NOTIMPL; }
    public int GetMixerMute(int renderHandle, int captureHandle, out bool isMuted) { isMuted = false; return Codec.E_NOTIMPL; }
    public int RegisterControlChangeNotify(int hDevice, IntPtr hWnd) { return Codec.E_NOTIMPL; }
    public int UnregisterControlChangeNotify(int hDevice, IntPtr hWnd) { return Codec.E_NOTIMPL; }
    public int RegisterEndpointNotificationCallback(IntPtr hWnd, uint eventFlags) { return Codec.E_NOTIMPL; }
    public int UnregisterEndpointNotificationCallback(IntPtr hWnd, uint eventFlags) { return Codec.E_NOTIMPL; }
    public int GetEndpointVolumeRange(int hDevice, out float pfLevelMinDB, out float pfLevelMaxDB, out float pfVolumeIncrementDB) { pfLevelMinDB = pfLevelMaxDB = pfVolumeIncrementDB = 0; return Codec.E_NOTIMPL; }
    public int QueryHardwareSupport(int hDevice, out uint pdwHardwareSupportMask) { pdwHardwareSupportMask = 0; return Codec.E_NOTIMPL; }
    public int GetEndpointVolumeStepInfo(int hDevice, out uint pCurrentStep, out uint pTotalSteps) { pCurrentStep = pTotalSteps = 0; return Codec.E_NOTIMPL; }
    public int EndpointVolumeStepDown(int hDevice, out object pGuidEventContext) { pGuidEventContext = null; return Codec.E_NOTIMPL; }
    public int EndpointVolumeStepUp(int hDevice, out object pGuidEventContext) { pGuidEventContext = null; return Codec.E_NOTIMPL; }
    public int GetChannelVolumeLevelDB(int hDevice, STMIX_CHANNEL channelID, out float pLevelDB) { pLevelDB = 0; return Codec.E_NOTIMPL; }
    public int GetChannelVolumeLevels(int hDevice, uint channelMask, out object pNormLevels) { pNormLevels = null; return Codec.E_NOTIMPL; }
    public int GetChannelVolumeLevelsDB(int hDevice, uint channelMask, out object pLevelsDB) { pLevelsDB = null; return Codec.E_NOTIMPL; }
    public int SetChannelVolumeLevelDB(int hDevice, STMIX_CHANNEL channelID, float levelDB) { return Codec.E_NOTIMPL; }
    public int SetChannelVolumeLevels(int hDevice, uint channelMask, float normLevel) { return Codec.E_NOTIMPL; }
    public int SetChannelVolumeLevelsDB(int hDevice, uint channelMask, float levelDB) { return Codec.E_NOTIMPL; }
    public int GetMasterVolumeLevel(int hDevice, out float pNormLevel) { pNormLevel = 0; return Codec.E_NOTIMPL; }
    public int GetMasterVolumeLevelDB(int hDevice, out float pLevelDB) { pLevelDB = 0; return Codec.E_NOTIMPL; }
    public int SetMasterVolumeLevel(int hDevice, float normLevel) { return Codec.E_NOTIMPL; }
    public int SetMasterVolumeLevelDB(int hDevice, float levelDB) { return Codec.E_NOTIMPL; }
    public int RegisterControlChangeNotifyEvent(int hDevice, IntPtr hEvent) { return Codec.E_NOTIMPL; }
    public int UnregisterControlChangeNotifyEvent(int hDevice, IntPtr hEvent) { return Codec.E_NOTIMPL; }
    public int RegisterEndpointNotificationCallbackEvent(IntPtr hEvent, uint eventFlags) { return Codec.E_NOTIMPL; }
    public int UnregisterEndpointNotificationCallbackEvent(IntPtr hEvent, uint eventFlags) { return Codec.E_NOTIMPL; }
}
