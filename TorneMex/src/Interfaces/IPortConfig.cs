/*
 * Declares an IUnknown COM interface addressed by a CODEC handle and port NID. It sets and reads a
 * port's device type, reads jack descriptions, sequence numbers and capability masks, enumerates
 * ports, and tests jack presence and presence-detect support. Most calls take a Flags input and
 * return a Status out value alongside the HRESULT.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TorneMex;

namespace TorneMex.Interfaces;

[ComImport]
[Guid("F323D608-FB63-4C42-931B-764685D84837")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IPortConfig
{
    int OperatePortsConfig();

    int SetPortDeviceType(int hCODEC, int PortNID, EIDTDeviceType DeviceType, int Flags, out int Status);

    int GetPortDeviceType(int hCODEC, int PortNID, out EIDTDeviceType DeviceType, int Flags, out int Status);

    int GetJackDescription(int hCODEC, int PortNID, nint JackDescription, uint MaxJacks, int Flags, out int Status);

    int GetPortSequenceNumber(int hCODEC, int PortNID, out byte Sequence, int Flags, out int Status);

    int SetPortSequenceNumber();

    int GetPortCapabilityMask(int hCODEC, int PortNID, nint Mask, int Flags, out int Status);

    int TestPortCapabilityMask();

    /// <summary>
    /// PortList is a raw pointer, so the caller allocates and frees the buffer that MaxPorts sizes.
    /// </summary>
    int EnumeratePorts(int hCODEC, nint PortList, uint MaxPorts, out uint PortsFound, int Flags, out int Status);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int QueryJackPresence(int hCODEC, int PortNID, int Flags, out int Status);

    int QueryJackImpedance();

    int QueryPortSupportPresenceDetect(int hCODEC, int PortNID, int Flags, out int Status);

    int QueryPortSupportImpedanceSense();

    int SetAllPortSequenceNumbers();
}
