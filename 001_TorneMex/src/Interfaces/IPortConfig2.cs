using System.Runtime.InteropServices;
using TorneMex;

namespace TorneMex.Interfaces;

/// <summary>
/// Interop lays out only members declared here, so base methods are called through IPortConfig.
/// </summary>
[Guid("25BB8C94-EE06-4043-8408-4DB98DC22FF4")]
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IPortConfig2 : IPortConfig
{
    int SetPortDeviceByAssocSeq();
}
