// Stands in for the sound driver: its event manager (coclass of IEventManager), which keeps the
// windows registered for driver notifications. Slots that nothing calls return E_NOTIMPL.
using System;

namespace TorneMex.Interfaces;

internal class _EventManager : IEventManager
{
    public int RegisterWindow(IntPtr hWnd)
    {
        Codec.Current.Windows.Add(hWnd);
        return Codec.S_OK;
    }

    public int UnRegisterWindow(IntPtr hWnd)
    {
        Codec.Current.Windows.Remove(hWnd);
        return Codec.S_OK;
    }

    public int FilterEvents(IntPtr hWnd, uint filtermask) { return Codec.E_NOTIMPL; }
    public int ForceSpeakerConfiguration(uint flag) { return Codec.E_NOTIMPL; }
    public int HdmiEnable(uint flag) { return Codec.E_NOTIMPL; }
    public int SpdifEnable(uint flag) { return Codec.E_NOTIMPL; }
    public int SetDolbyHPsupport(uint flag) { return Codec.E_NOTIMPL; }
    public int GetDolbyHPsupport(out uint flag) { flag = 0; return Codec.E_NOTIMPL; }
    public int SetDolbySPKsupport(uint flag) { return Codec.E_NOTIMPL; }
    public int GetDolbySPKsupport(out uint flag) { flag = 0; return Codec.E_NOTIMPL; }
    public int SetDolbyDLsupport(uint flag) { return Codec.E_NOTIMPL; }
    public int GetDolbyDLsupport(out uint flag) { flag = 0; return Codec.E_NOTIMPL; }
    public int SetPortVerified(uint portid, uint flag) { return Codec.E_NOTIMPL; }
    public int GetPortVerified(uint portid, out uint flag) { flag = 0; return Codec.E_NOTIMPL; }
    public int MutePin(uint pinid, uint flag) { return Codec.E_NOTIMPL; }
    public int ExecExpressions(uint exprset) { return Codec.E_NOTIMPL; }
}
