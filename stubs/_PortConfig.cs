// Stands in for the sound driver: its port configuration (coclass of IPortConfig2) over the
// ports of the shared in-memory codec. Slots that nothing calls return E_NOTIMPL.
using System.Linq;

namespace TorneMex.Interfaces;

internal class _PortConfig : IPortConfig2
{
    private Codec Codec { get { return Codec.Current; } }

    public int EnumeratePorts(int hCODEC, nint PortList, uint MaxPorts, out uint PortsFound, int Flags, out int Status)
    {
        PortsFound = Codec.CopyOut(Codec.Ports.Select(p => p.ID).ToArray(), PortList, MaxPorts);
        Status = 0;
        return Codec.S_OK;
    }

    /// <summary>
    /// Each jack is described by two Int32: its type, then its position.
    /// </summary>
    public int GetJackDescription(int hCODEC, int PortNID, nint JackDescription, uint MaxJacks, int Flags, out int Status)
    {
        Codec.Port port = Codec.FindPort(PortNID);
        Codec.CopyOut(new[] { (int)port.JackType, (int)port.Position }, JackDescription, 2 * MaxJacks);
        Status = 0;
        return Codec.S_OK;
    }

    /// <summary>
    /// Status is 1 while a plug sits in the jack.
    /// </summary>
    public int QueryJackPresence(int hCODEC, int PortNID, int Flags, out int Status)
    {
        Codec.Port port = Codec.Ports.FirstOrDefault(p => p.ID == PortNID);
        Status = port != null && port.Presence ? 1 : 0;
        return port == null ? Codec.E_INVALIDARG : Codec.S_OK;
    }

    public int GetPortDeviceType(int hCODEC, int PortNID, out EIDTDeviceType DeviceType, int Flags, out int Status)
    {
        DeviceType = Codec.FindPort(PortNID).DeviceType;
        Status = 0;
        return Codec.S_OK;
    }

    public int OperatePortsConfig() { return Codec.E_NOTIMPL; }
    public int SetPortDeviceType(int hCODEC, int PortNID, EIDTDeviceType DeviceType, int Flags, out int Status) { Status = 0; return Codec.E_NOTIMPL; }
    public int GetPortSequenceNumber(int hCODEC, int PortNID, out byte Sequence, int Flags, out int Status) { Sequence = 0; Status = 0; return Codec.E_NOTIMPL; }
    public int SetPortSequenceNumber() { return Codec.E_NOTIMPL; }
    public int GetPortCapabilityMask(int hCODEC, int PortNID, nint Mask, int Flags, out int Status) { Status = 0; return Codec.E_NOTIMPL; }
    public int TestPortCapabilityMask() { return Codec.E_NOTIMPL; }
    public int QueryJackImpedance() { return Codec.E_NOTIMPL; }
    public int QueryPortSupportPresenceDetect(int hCODEC, int PortNID, int Flags, out int Status) { Status = 0; return Codec.E_NOTIMPL; }
    public int QueryPortSupportImpedanceSense() { return Codec.E_NOTIMPL; }
    public int SetAllPortSequenceNumbers() { return Codec.E_NOTIMPL; }
    public int SetPortDeviceByAssocSeq() { return Codec.E_NOTIMPL; }
}
