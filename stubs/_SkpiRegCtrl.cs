// Stands in for the sound driver: the settings of its effect plug-ins (coclass of
// ISkpiStorageCtrl), kept in the shared in-memory codec.
namespace TorneMex.Interfaces;

internal class _SkpiRegCtrl : ISkpiStorageCtrl
{
    public int GetSkpiInteger(ZALNORIA_eSkpiStorageSettings settings, string storageKey, ZALNORIA_eApoType apoType, string procName, string paramName, out uint value)
    {
        return Codec.Current.PluginSettings.TryGetValue(Codec.PluginKey(settings, storageKey, apoType, procName, paramName), out value) ? Codec.S_OK : Codec.E_FAIL;
    }

    public int SetSkpiInteger(ZALNORIA_eSkpiStorageSettings settings, string storageKey, ZALNORIA_eApoType apoType, string procName, string paramName, uint value)
    {
        Codec.Current.PluginSettings[Codec.PluginKey(settings, storageKey, apoType, procName, paramName)] = value;
        return Codec.S_OK;
    }
}
