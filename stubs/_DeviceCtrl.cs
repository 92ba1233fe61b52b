// Stands in for the sound driver: its device control (coclass of IDeviceCtrl2) over the shared
// in-memory codec. Slots that nothing calls return E_NOTIMPL.
using System.Linq;
using System.Runtime.InteropServices;

namespace TorneMex.Interfaces;

internal class _DeviceCtrl : IDeviceCtrl2
{
    private Codec Codec { get { return Codec.Current; } }

    public int EnumerateDevices(uint MaxDevices, nint pDeviceList, out uint pDevicesFound)
    {
        pDevicesFound = Codec.CopyOut(Codec.Devices.Select(d => d.Handle).ToArray(), pDeviceList, MaxDevices);
        return Codec.S_OK;
    }

    public int GetDeviceType(int hDevice, out EDeviceType DevType)
    {
        Codec.Device device = Codec.Devices.FirstOrDefault(d => d.Handle == hDevice);
        DevType = device == null ? EDeviceType.DeviceType_Other : device.Type;
        return device == null ? Codec.E_INVALIDARG : Codec.S_OK;
    }

    public int GetDevicePortID(int hDevice, out uint pPortNID)
    {
        pPortNID = (uint)Codec.Find(hDevice).PortID;
        return Codec.S_OK;
    }

    public int GetDeviceHandle(uint PortNID, out int pDevice)
    {
        Codec.Device device = Codec.Devices.FirstOrDefault(d => d.PortID == PortNID);
        if (device == null)
        {
            throw new COMException("No device on this port", Codec.E_INVALIDARG);
        }
        pDevice = device.Handle;
        return Codec.S_OK;
    }

    public int GetDeviceChannels(int hDevice, out uint pChannelMask)
    {
        pChannelMask = Codec.Find(hDevice).Channels;
        return Codec.S_OK;
    }

    public int GetDeviceName(int hDevice, out string DeviceName)
    {
        DeviceName = Codec.Find(hDevice).Name;
        return Codec.S_OK;
    }

    public int GetDeviceId(int hDevice, out string DeviceId)
    {
        DeviceId = Codec.Find(hDevice).Id;
        return Codec.S_OK;
    }

    public int SetSpeakerConfig(int hDevice, uint config)
    {
        Codec.Find(hDevice).Channels = config;
        return Codec.S_OK;
    }

    public int GetDeviceDirection(int hDevice, out EDataFlow dir)
    {
        dir = Codec.Find(hDevice).Flow;
        return Codec.S_OK;
    }

    public int GetDefaultDeviceHandle(EDataFlow dir, out int hDevice)
    {
        return GetDefaultDeviceHandle(EIDTRole.eConsole, dir, out hDevice);
    }

    /// <summary>
    /// Neither a slaved headphone nor a slaved speaker hangs off any device here.
    /// </summary>
    public int HasSlavedDevice(int hDevice, out uint pHasSlaveDevice, out uint pIsPlugged)
    {
        Codec.Find(hDevice);
        pHasSlaveDevice = 0;
        pIsPlugged = 0;
        return Codec.S_OK;
    }

    public int GetDefaultDeviceHandle(EIDTRole role, EDataFlow dir, out int hDevice)
    {
        return Codec.Defaults.TryGetValue((role, dir), out hDevice) ? Codec.S_OK : Codec.E_FAIL;
    }

    public int GetControlerName() { return Codec.E_NOTIMPL; }
    public int GetDeviceHandleFromId() { return Codec.E_NOTIMPL; }
    public int LoadPresetEx() { return Codec.E_NOTIMPL; }
    public int SetControlsEx() { return Codec.E_NOTIMPL; }
    public int SetControlsRelay() { return Codec.E_NOTIMPL; }
    public int GetControlsEx() { return Codec.E_NOTIMPL; }
    public int SetHWSpeakerConfig() { return Codec.E_NOTIMPL; }
    public int GetSpeakerConfig() { return Codec.E_NOTIMPL; }
    public int BypassSystemEq() { return Codec.E_NOTIMPL; }
    public int BypassSystemComp() { return Codec.E_NOTIMPL; }
    public int GetHeadphoneConfig() { return Codec.E_NOTIMPL; }
    public int SetHeadphoneConfig() { return Codec.E_NOTIMPL; }
    public int SetHeadphoneConfigRelay() { return Codec.E_NOTIMPL; }
    public int GetDeviceVendorID() { return Codec.E_NOTIMPL; }
    public int GetDevicePortID(int dummy) { return Codec.E_NOTIMPL; }
    public int QueryDevicePluggedIn() { return Codec.E_NOTIMPL; }
    public int QueryPortPluggedIn() { return Codec.E_NOTIMPL; }
    public int GetDevicePinInfo() { return Codec.E_NOTIMPL; }
    public int GetDeviceAssociation() { return Codec.E_NOTIMPL; }
    public int GetDeviceSequence() { return Codec.E_NOTIMPL; }
    public int GetDeviceConnectivity() { return Codec.E_NOTIMPL; }
    public int GetDeviceLocation() { return Codec.E_NOTIMPL; }
    public int EDIDGetHDMIReceiverCapability() { return Codec.E_NOTIMPL; }
    public int GetSupportedFormats() { return Codec.E_NOTIMPL; }
    public int SetDeviceFormat() { return Codec.E_NOTIMPL; }
    public int GetDeviceFormat() { return Codec.E_NOTIMPL; }
    public int GetDeviceHandleFromFxId() { return Codec.E_NOTIMPL; }
    public int GetDeviceHandleFromAssocSeq() { return Codec.E_NOTIMPL; }
    public int GetCODECHandle() { return Codec.E_NOTIMPL; }
    public int CmdSubdevice() { return Codec.E_NOTIMPL; }
    public int CmdGlobal() { return Codec.E_NOTIMPL; }
    public int GetCODECPath() { return Codec.E_NOTIMPL; }
    public int GetFXIdFromDeviceHandle() { return Codec.E_NOTIMPL; }
    public int GetDeviceState() { return Codec.E_NOTIMPL; }
    public int GetDevicePkey() { return Codec.E_NOTIMPL; }
    public int SetDevicePkey() { return Codec.E_NOTIMPL; }
}
