/*
 * Declares an IUnknown COM interface for enumerating device handles and reading each one's type,
 * port ID, channel mask, name, ID and data-flow direction, plus speaker configuration and
 * default-device lookup. Members match the native vtable by declaration order alone, so each one,
 * including every parameterless member and both overload pairs, takes its own slot. Reordering or
 * deleting any member shifts every later call. Methods marked PreserveSig return the HRESULT as an
 * int, and the others throw on failure.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TorneMex;

namespace TorneMex.Interfaces;

[ComImport]
[Guid("23A9AFA3-68E0-4111-A650-11714C8C28B7")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IDeviceCtrl2
{
    /// <summary>
    /// pDeviceList is a raw pointer, so the caller allocates and frees the buffer, which MaxDevices
    /// sizes.
    /// </summary>
    int EnumerateDevices(uint MaxDevices, nint pDeviceList, out uint pDevicesFound);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int GetDeviceType(int hDevice, out EDeviceType DevType);

    int GetDevicePortID(int hDevice, out uint pPortNID);

    int GetDeviceHandle(uint PortNID, out int pDevice);

    int GetDeviceChannels(int hDevice, out uint pChannelMask);

    int GetDeviceName(int hDevice, out string DeviceName);

    int GetControlerName();

    int GetDeviceId(int hDevice, out string DeviceId);

    int GetDeviceHandleFromId();

    int LoadPresetEx();

    int SetControlsEx();

    int SetControlsRelay();

    int GetControlsEx();

    int SetHWSpeakerConfig();

    int SetSpeakerConfig(int hDevice, uint config);

    int GetSpeakerConfig();

    int BypassSystemEq();

    int BypassSystemComp();

    int GetHeadphoneConfig();

    int SetHeadphoneConfig();

    int SetHeadphoneConfigRelay();

    int GetDeviceDirection(int hDevice, out EDataFlow dir);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int GetDefaultDeviceHandle(EDataFlow dir, out int hDevice);

    int GetDeviceVendorID();

    /// <summary>
    /// This overload of GetDevicePortID differs only by parameter list and keeps its own slot,
    /// separate from the earlier one.
    /// </summary>
    int GetDevicePortID(int dummy);

    int QueryDevicePluggedIn();

    int QueryPortPluggedIn();

    int GetDevicePinInfo();

    int GetDeviceAssociation();

    int GetDeviceSequence();

    int GetDeviceConnectivity();

    int GetDeviceLocation();

    int EDIDGetHDMIReceiverCapability();

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int HasSlavedDevice(int hDevice, out uint pHasSlaveDevice, out uint pIsPlugged);

    int GetSupportedFormats();

    int SetDeviceFormat();

    int GetDeviceFormat();

    int GetDeviceHandleFromFxId();

    int GetDeviceHandleFromAssocSeq();

    int GetCODECHandle();

    int CmdSubdevice();

    int CmdGlobal();

    int GetCODECPath();

    int GetFXIdFromDeviceHandle();

    int GetDeviceState();

    /// <summary>
    /// This GetDefaultDeviceHandle overload adds an EIDTRole argument, which C# uses to pick it,
    /// while its slot sits near the end of the table.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int GetDefaultDeviceHandle(EIDTRole role, EDataFlow dir, out int hDevice);

    int GetDevicePkey();

    int SetDevicePkey();
}
