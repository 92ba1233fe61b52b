// Stands in for the sound driver: its storage control (coclass of IStorageCtrl), named integers
// in the shared in-memory codec. Reading a value that was never written throws, as the driver
// does.
using System.Runtime.InteropServices;

namespace TorneMex.Interfaces;

internal class _StorageCtrl : IStorageCtrl
{
    public int GetStorageInteger(ZALNORIA_EStorage_Settings settings, ZALNORIA_EApp app, string key, string valueName, out uint value)
    {
        if (!Codec.Current.Storage.TryGetValue(Codec.StorageKey(settings, app, key, valueName), out value))
        {
            throw new COMException("No such value: " + valueName, Codec.E_FAIL);
        }
        return Codec.S_OK;
    }

    public int SetStorageInteger(ZALNORIA_EStorage_Settings settings, ZALNORIA_EApp app, string key, string valueName, uint value)
    {
        Codec.Current.Storage[Codec.StorageKey(settings, app, key, valueName)] = value;
        return Codec.S_OK;
    }
}
