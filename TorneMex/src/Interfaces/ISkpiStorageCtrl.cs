using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TorneMex.Interfaces;

/// <summary>
/// Parameters of an effect plug-in, kept under an endpoint's storage key. ePlugin holds the live
/// values and ePreset a saved copy.
/// </summary>
[ComImport]
[Guid("B8D833CB-4676-42B6-9738-5512C9364CEE")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface ISkpiStorageCtrl
{
    /// <summary>
    /// A value never written returns a failure HRESULT instead of throwing.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int GetSkpiInteger(ZALNORIA_eSkpiStorageSettings settings, string storageKey, ZALNORIA_eApoType apoType, string procName, string paramName, out uint value);

    int SetSkpiInteger(ZALNORIA_eSkpiStorageSettings settings, string storageKey, ZALNORIA_eApoType apoType, string procName, string paramName, uint value);
}
