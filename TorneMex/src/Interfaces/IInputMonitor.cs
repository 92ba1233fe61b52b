/*
 * Declares an IUnknown COM interface that links a render device to a capture device for a given
 * app and turns that connection on or off. It also holds per-capture-device settings for enabling,
 * the target render device and pausing on battery. Only GetConnectionState returns its HRESULT
 * directly, and the other typed calls throw on failure. The many parameterless members still each
 * fill one vtable slot in order, so their positions must stay fixed.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System;
using TorneMex.Dmo;

namespace TorneMex.Interfaces;

[ComImport]
[Guid("E0AC6318-EBB0-41C7-BD4A-8E1064772F35")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IInputMonitor
{
    int GetRecordingDevices();

    int SetConnectionState(int renderDev, int captureDev, ZALNORIAInputMonitorApp eApp, int bEnable);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int GetConnectionState(int renderDev, int captureDev, ZALNORIAInputMonitorApp eApp, out int bEnabled);

    int SetConnectionVolume();

    int GetConnectionVolume();

    int ThreadRestart();

    int ThreadSetConnectionVolume();

    int ThreadSetConnectionState();

    int GetThreadInfo();

    int ThreadGetThreadInfo();

    int ThreadGetConnectionState();

    int ThreadGetConnectionVolume();

    int ThreadSvEvent();

    int GetSelectedCapture();

    int ThreadGetSelectedCapture();

    int RegisterWindow();

    int UnregisterWindow();

    int ThreadRegisterWindow();

    int ThreadUnregisterWindow();

    int ThreadSetEventCallback();

    int SaveConnectionInfo();

    int ThreadSaveConnectionInfo();

    int IsAvailableDevice();

    int ThreadIsAvailableDevice();

    int IsSupportedDevice(int Dev, out int IsSupported);

    int ThreadIsSupportedDevice();

    int SetVocalEffect();

    int ThreadSetVocalEffect();

    /// <summary>
    /// The Win7 calls key on the capture device alone, unlike the two-handle connection calls
    /// above.
    /// </summary>
    int Win7SetEnable(int captureDev, int bEnable);

    int Win7GetEnable(int captureDev, out int bEnable);

    int Win7SetRenderDevice(int captureDev, int renderDev);

    int Win7GetRenderDevice(int captureDev, out int renderDev);

    int Win7SetPauseOnBattery(int captureDev, int bEnable);

    int Win7GetPauseOnBattery(int captureDev, out int bEnable);
}
