/*
 * Declares a COM interface, reached through IUnknown, that extends IPortConfig by one method and
 * declares all fifteen inherited methods again in order so its vtable matches the native one.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TorneMex;

namespace TorneMex.Interfaces;

/// <summary>
/// Interop lays out only members declared here, so the base methods are declared again, in the
/// base order, ahead of the one this interface adds.
/// </summary>
[Guid("25BB8C94-EE06-4043-8408-4DB98DC22FF4")]
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IPortConfig2 : IPortConfig
{
    new int OperatePortsConfig();
    /// <summary>
    /// Without PreserveSig, a failing HRESULT is thrown as a COMException, and the int returned
    /// here is the native method's final retval out-value.
    /// </summary>
    new int SetPortDeviceType(int hCODEC, int PortNID, EIDTDeviceType DeviceType, int Flags, out int Status);
    new int GetPortDeviceType(int hCODEC, int PortNID, out EIDTDeviceType DeviceType, int Flags, out int Status);
    new int GetJackDescription(int hCODEC, int PortNID, nint JackDescription, uint MaxJacks, int Flags, out int Status);
    new int GetPortSequenceNumber(int hCODEC, int PortNID, out byte Sequence, int Flags, out int Status);
    new int SetPortSequenceNumber();
    new int GetPortCapabilityMask(int hCODEC, int PortNID, nint Mask, int Flags, out int Status);
    new int TestPortCapabilityMask();
    new int EnumeratePorts(int hCODEC, nint PortList, uint MaxPorts, out uint PortsFound, int Flags, out int Status);
    /// <summary>
    /// PreserveSig makes this call return the raw HRESULT instead of throwing, so callers must
    /// check it themselves.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    new int QueryJackPresence(int hCODEC, int PortNID, int Flags, out int Status);
    new int QueryJackImpedance();
    new int QueryPortSupportPresenceDetect(int hCODEC, int PortNID, int Flags, out int Status);
    new int QueryPortSupportImpedanceSense();
    new int SetAllPortSequenceNumbers();
    /// <summary>
    /// After three IUnknown slots and fifteen redeclared ones, this method sits at vtable index 18.
    /// </summary>
    int SetPortDeviceByAssocSeq();
}
