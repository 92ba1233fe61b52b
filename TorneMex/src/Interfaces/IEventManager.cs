/*
 * Declares an IUnknown COM interface that registers a window handle for events and filters them by
 * mask. It also toggles feature and port flags through uint arguments, and the matching getters
 * return flags as out values. No member preserves its signature, so a failing HRESULT becomes an
 * exception.
 */
using System;
using System.Runtime.InteropServices;

namespace TorneMex.Interfaces;

[ComImport]
[Guid("B35FE0E2-E83C-4E84-BC63-7E3D3ACE2F0E")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IEventManager
{
    int RegisterWindow(IntPtr hWnd);

    int UnRegisterWindow(IntPtr hWnd);

    int FilterEvents(IntPtr hWnd, uint filtermask);

    int ForceSpeakerConfiguration(uint flag);

    int HdmiEnable(uint flag);

    int SpdifEnable(uint flag);

    int SetDolbyHPsupport(uint flag);

    int GetDolbyHPsupport(out uint flag);

    int SetDolbySPKsupport(uint flag);

    int GetDolbySPKsupport(out uint flag);

    int SetDolbyDLsupport(uint flag);

    int GetDolbyDLsupport(out uint flag);

    int SetPortVerified(uint portid, uint flag);

    int GetPortVerified(uint portid, out uint flag);

    int MutePin(uint pinid, uint flag);

    int ExecExpressions(uint exprset);
}
