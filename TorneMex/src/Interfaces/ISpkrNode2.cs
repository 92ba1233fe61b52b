/*
 * Declares a COM control on a device's stream that switches noise controls per channel and sets
 * bypass.
 */
using System.Runtime.InteropServices;

namespace TorneMex.Interfaces;

[ComImport]
[Guid("E710496A-21CA-4893-819A-BCEA963B4066")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface ISpkrNode2
{
    int SetNoiseControls(int hDevice, uint streamId, uint channel, uint enable);

    int SetBypass(int hDevice, uint streamId, uint bypass);
}
