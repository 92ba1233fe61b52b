/*
 * Declares an IUnknown COM interface for mixer control on device handles: recording device and
 * input source, per-channel and master volume as normalized levels or dB, mute and microphone
 * boost. It also covers volume range and steps, hardware support, and change notifications to a
 * window or event handle. No method uses PreserveSig, so a failing HRESULT is thrown as a
 * COMException and the declared int return becomes the native trailing out value. Member order
 * fixes the vtable layout.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TorneMex.Interfaces;

[ComImport]
[Guid("B4766AEB-EEAE-4360-AA9C-0C159B7B7098")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IMixerCtrl2
{
    int SetRecordingDevice(int hDevice, int PortNID);

    int GetRecordingDevice(int hDevice, out uint PortNID);

    int GetGain(int hDevice, STMIX_CHANNEL channelID, out float pVal);

    int SetGain(int hDevice, STMIX_CHANNEL channelID, float Val);

    int GetMute(int hDevice, out int pMute);

    int SetMute(int hDevice, int bMute);

    int SetInputSource(int hDevice);

    int GetInputSource(out int pDevice);

    int GetMicrophoneBoost(int hDevice, out bool pBoost);

    int SetMicrophoneBoost(int hDevice, bool bBoost);

    /// <summary>
    /// Mute here is keyed by a pair of render and capture handles, not by a single device.
    /// </summary>
    int SetMixerMute(int renderHandle, int captureHandle, bool mute);

    int GetMixerMute(int renderHandle, int captureHandle, out bool isMuted);

    /// <summary>
    /// Each Register call has an Unregister twin with the same parameters.
    /// </summary>
    int RegisterControlChangeNotify(int hDevice, IntPtr hWnd);

    int UnregisterControlChangeNotify(int hDevice, IntPtr hWnd);

    int RegisterEndpointNotificationCallback(IntPtr hWnd, uint eventFlags);

    int UnregisterEndpointNotificationCallback(IntPtr hWnd, uint eventFlags);

    int RegisterEvent(int hDevice, IntPtr hWnd, uint eventFlags);

    int UnregisterEvent(int hDevice, IntPtr hWnd, uint eventFlags);

    int GetEndpointChannelCount(int hDevice, out uint pnChannelCount);

    /// <summary>
    /// Reports the endpoint's dB range and its step size as three out values.
    /// </summary>
    int GetEndpointVolumeRange(int hDevice, out float pfLevelMinDB, out float pfLevelMaxDB, out float pfVolumeIncrementDB);

    int QueryHardwareSupport(int hDevice, out uint pdwHardwareSupportMask);

    int GetEndpointVolumeStepInfo(int hDevice, out uint pCurrentStep, out uint pTotalSteps);

    int EndpointVolumeStepDown(int hDevice, out object pGuidEventContext);

    int EndpointVolumeStepUp(int hDevice, out object pGuidEventContext);

    int GetMicrophoneBoostDB(int hDevice, out float fBoostLevelDB);

    int SetMicrophoneBoostDB(int hDevice, float fBoostLevelDB);

    int GetBoostLevels(int hDevice, out object boostLevelsDB);

    int GetChannelVolumeLevel(int hDevice, STMIX_CHANNEL channelID, out float pNormLevel);

    int GetChannelVolumeLevelDB(int hDevice, STMIX_CHANNEL channelID, out float pLevelDB);

    /// <summary>
    /// The plural forms select channels with a bit mask instead of one STMIX_CHANNEL. The getters
    /// return all levels as one untyped object, and the setters apply a single level to every
    /// selected channel.
    /// </summary>
    int GetChannelVolumeLevels(int hDevice, uint channelMask, out object pNormLevels);

    int GetChannelVolumeLevelsDB(int hDevice, uint channelMask, out object pLevelsDB);

    int SetChannelVolumeLevel(int hDevice, STMIX_CHANNEL channelID, float normLevel);

    int SetChannelVolumeLevelDB(int hDevice, STMIX_CHANNEL channelID, float levelDB);

    int SetChannelVolumeLevels(int hDevice, uint channelMask, float normLevel);

    int SetChannelVolumeLevelsDB(int hDevice, uint channelMask, float levelDB);

    int GetMasterVolumeLevel(int hDevice, out float pNormLevel);

    int GetMasterVolumeLevelDB(int hDevice, out float pLevelDB);

    int SetMasterVolumeLevel(int hDevice, float normLevel);

    int SetMasterVolumeLevelDB(int hDevice, float levelDB);

    /// <summary>
    /// These variants take an event handle where the calls above take a window handle.
    /// </summary>
    int RegisterControlChangeNotifyEvent(int hDevice, IntPtr hEvent);

    int UnregisterControlChangeNotifyEvent(int hDevice, IntPtr hEvent);

    int RegisterEndpointNotificationCallbackEvent(IntPtr hEvent, uint eventFlags);

    int UnregisterEndpointNotificationCallbackEvent(IntPtr hEvent, uint eventFlags);
}
