/*
 * Declares an IUnknown COM interface of get and put pairs for power saving, power-down latency and
 * external amplifier power-down; the first two pairs use 64-bit values, and the third reads an int
 * but writes a bool.
 */
using System.Runtime.InteropServices;

namespace TorneMex.Interfaces;

[ComImport]
[Guid("C915377A-F0E0-4FF0-8F59-E914152AAC7E")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface ICODECCtrls
{
    int get_PowerSaveEnable(out long pVal);

    int put_PowerSaveEnable(long newVal);

    int get_PowerDownLatency(out long pVal);

    int put_PowerDownLatency(long newVal);

    int get_ExternalAmpPowerDownEnable(out int pVal);

    int put_ExternalAmpPowerDownEnable(bool newVal);
}
