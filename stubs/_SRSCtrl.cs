// Stands in for the sound driver: the surround effect's control (coclass of ISRSCtrl). Every
// value is kept in the shared in-memory codec under its settings, device, content, tech,
// headphone set and name; a value never set reads as 0.
namespace TorneMex.Interfaces;

internal class _SRSCtrl : ISRSCtrl
{
    private static int Get(string key, out uint value)
    {
        Codec.Current.SRSValues.TryGetValue(key, out value);
        return Codec.S_OK;
    }

    private static int Set(string key, uint value)
    {
        Codec.Current.SRSValues[key] = value;
        return Codec.S_OK;
    }

    private static string Key(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, string name)
    {
        Codec.Current.Find(hDevice);
        return string.Join("|", s, hDevice, content, tech, isHeadphone, name);
    }

    public int GetEnable(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, string key, out uint value) { return Get(Key(s, hDevice, content, tech, isHeadphone, key), out value); }
    public int SetEnable(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, string key, uint value) { return Set(Key(s, hDevice, content, tech, isHeadphone, key), value); }
    public int GetContent(ZALNORIA_eSkpiStorageSettings s, int hDevice, out uint content) { return Get(Key(s, hDevice, 0, 0, 0, "Content"), out content); }
    public int SetContent(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content) { return Set(Key(s, hDevice, 0, 0, 0, "Content"), content); }

    public int GetTech(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, out SRStechT tech)
    {
        uint value;
        int hr = Get(Key(s, hDevice, content, 0, 0, "Tech"), out value);
        tech = (SRStechT)value;
        return hr;
    }

    public int SetTech(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech) { return Set(Key(s, hDevice, content, 0, 0, "Tech"), (uint)tech); }
    public int SetSpeakerMode(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint mode) { return Set(Key(s, hDevice, 0, 0, 0, "SpeakerMode"), mode); }
    public int SetSRSdword(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, string key, uint value) { return Set(Key(s, hDevice, content, tech, isHeadphone, key), value); }
    public int GetBassLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, out uint value) { return Get(Key(s, hDevice, content, tech, isHeadphone, "BassLevel"), out value); }
    public int SetBassLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, uint value) { return Set(Key(s, hDevice, content, tech, isHeadphone, "BassLevel"), value); }
    public int GetBassSize(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, out uint value) { return Get(Key(s, hDevice, content, tech, isHeadphone, "BassSize"), out value); }
    public int SetBassSize(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, uint value) { return Set(Key(s, hDevice, content, tech, isHeadphone, "BassSize"), value); }
    public int GetDefinitionLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, out uint value) { return Get(Key(s, hDevice, content, tech, isHeadphone, "DefinitionLevel"), out value); }
    public int SetDefinitionLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, uint value) { return Set(Key(s, hDevice, content, tech, isHeadphone, "DefinitionLevel"), value); }
    public int GetCenterLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, out uint value) { return Get(Key(s, hDevice, content, tech, isHeadphone, "CenterLevel"), out value); }
    public int SetCenterLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, uint value) { return Set(Key(s, hDevice, content, tech, isHeadphone, "CenterLevel"), value); }
    public int GetSpaceLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, out uint value) { return Get(Key(s, hDevice, content, tech, isHeadphone, "SpaceLevel"), out value); }
    public int SetSpaceLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, uint value) { return Set(Key(s, hDevice, content, tech, isHeadphone, "SpaceLevel"), value); }
    public int GetFocusLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, out uint value) { return Get(Key(s, hDevice, content, tech, isHeadphone, "FocusLevel"), out value); }
    public int SetFocusLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, uint value) { return Set(Key(s, hDevice, content, tech, isHeadphone, "FocusLevel"), value); }
}
