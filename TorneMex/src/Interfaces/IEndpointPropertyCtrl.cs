/*
 * Declares an IUnknown COM interface that sets a device as default for a role, reads or writes a
 * named endpoint property as an object chosen by property type and mode flags, and shows or hides
 * an endpoint; only GetPropKey returns its HRESULT directly.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TorneMex.Interfaces;

[ComImport]
[Guid("B706FF6D-4EE0-450B-9276-53C7D50A491D")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IEndpointPropertyCtrl
{
    int SetDefaultDevice(int hDevice, EIDTRole role);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int GetPropKey(int hDevice, ZALNORIA_EEndpointProperty propType, uint modeFlags, string valueName, out object valueData);

    int SetPropKey(int hDevice, ZALNORIA_EEndpointProperty propType, uint modeFlags, string valueName, ref object valueData);

    int SetEndpointVisibility(int hDevice, uint modeFlags, uint enableEndpoint);
}
