using System.Runtime.InteropServices;

namespace TorneMex.Interfaces;

/// <summary>
/// Named integers kept by the driver per settings scope, application and key. key may be null or
/// "" for values that belong to no endpoint. Reading a value that was never written throws.
/// </summary>
[ComImport]
[Guid("964A714A-9094-451D-AD01-78212FC35344")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IStorageCtrl
{
    int GetStorageInteger(ZALNORIA_EStorage_Settings settings, ZALNORIA_EApp app, string key, string valueName, out uint value);

    int SetStorageInteger(ZALNORIA_EStorage_Settings settings, ZALNORIA_EApp app, string key, string valueName, uint value);
}
