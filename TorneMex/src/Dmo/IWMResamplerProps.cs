/*
 * Declares an IUnknown-based COM interface with two setters; neither preserves its signature, so a
 * failing HRESULT is raised as an exception.
 */
using System.Runtime.InteropServices;

namespace TorneMex.Dmo;

[ComImport]
[Guid("E7E9984F-F09F-4da4-903F-6E2E0EFE56B5")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IWMResamplerProps
{
    int SetHalfFilterLength(int outputQuality);

    int SetUserChannelMtx([In] float[] channelConversionMatrix);
}
