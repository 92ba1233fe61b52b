// Stands in for the sound driver: its input monitor (coclass of IInputMonitor), which supports
// monitoring every capture device of the shared in-memory codec. Slots that nothing calls return
// E_NOTIMPL.
namespace TorneMex.Interfaces;

internal class _InputMonitor : IInputMonitor
{
    public int IsSupportedDevice(int Dev, out int IsSupported)
    {
        IsSupported = Codec.Current.Find(Dev).Flow == EDataFlow.eCapture ? 1 : 0;
        return Codec.S_OK;
    }

    public int GetRecordingDevices() { return Codec.E_NOTIMPL; }
    public int SetConnectionState(int renderDev, int captureDev, ZALNORIAInputMonitorApp eApp, int bEnable) { return Codec.E_NOTIMPL; }
    public int GetConnectionState(int renderDev, int captureDev, ZALNORIAInputMonitorApp eApp, out int bEnabled) { bEnabled = 0; return Codec.E_NOTIMPL; }
    public int SetConnectionVolume() { return Codec.E_NOTIMPL; }
    public int GetConnectionVolume() { return Codec.E_NOTIMPL; }
    public int ThreadRestart() { return Codec.E_NOTIMPL; }
    public int ThreadSetConnectionVolume() { return Codec.E_NOTIMPL; }
    public int ThreadSetConnectionState() { return Codec.E_NOTIMPL; }
    public int GetThreadInfo() { return Codec.E_NOTIMPL; }
    public int ThreadGetThreadInfo() { return Codec.E_NOTIMPL; }
    public int ThreadGetConnectionState() { return Codec.E_NOTIMPL; }
    public int ThreadGetConnectionVolume() { return Codec.E_NOTIMPL; }
    public int ThreadSvEvent() { return Codec.E_NOTIMPL; }
    public int GetSelectedCapture() { return Codec.E_NOTIMPL; }
    public int ThreadGetSelectedCapture() { return Codec.E_NOTIMPL; }
    public int RegisterWindow() { return Codec.E_NOTIMPL; }
    public int UnregisterWindow() { return Codec.E_NOTIMPL; }
    public int ThreadRegisterWindow() { return Codec.E_NOTIMPL; }
    public int ThreadUnregisterWindow() { return Codec.E_NOTIMPL; }
    public int ThreadSetEventCallback() { return Codec.E_NOTIMPL; }
    public int SaveConnectionInfo() { return Codec.E_NOTIMPL; }
    public int ThreadSaveConnectionInfo() { return Codec.E_NOTIMPL; }
    public int IsAvailableDevice() { return Codec.E_NOTIMPL; }
    public int ThreadIsAvailableDevice() { return Codec.E_NOTIMPL; }
    public int ThreadIsSupportedDevice() { return Codec.E_NOTIMPL; }
    public int SetVocalEffect() { return Codec.E_NOTIMPL; }
    public int ThreadSetVocalEffect() { return Codec.E_NOTIMPL; }
    public int Win7SetEnable(int captureDev, int bEnable) { return Codec.E_NOTIMPL; }
    public int Win7GetEnable(int captureDev, out int bEnable) { bEnable = 0; return Codec.E_NOTIMPL; }
    public int Win7SetRenderDevice(int captureDev, int renderDev) { return Codec.E_NOTIMPL; }
    public int Win7GetRenderDevice(int captureDev, out int renderDev) { renderDev = 0; return Codec.E_NOTIMPL; }
    public int Win7SetPauseOnBattery(int captureDev, int bEnable) { return Codec.E_NOTIMPL; }
    public int Win7GetPauseOnBattery(int captureDev, out int bEnable) { bEnable = 0; return Codec.E_NOTIMPL; }
}
