// Stands in for the sound driver: the one in-memory codec that every stand-in control of the
// driver's COM server works on. The driver is a device and is not rebuilt; this keeps a small
// fixed hardware table and stores what the controls set, so that a get returns what a set
// stored.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace TorneMex.Interfaces;

internal class Codec
{
    internal const int S_OK = 0;
    internal const int E_NOTIMPL = unchecked((int)0x80004001);
    internal const int E_FAIL = unchecked((int)0x80004005);
    internal const int E_INVALIDARG = unchecked((int)0x80070057);
    internal const string StorageKeyProperty = "{D04E05A6-594B-4FB6-A80D-01AF5EED7D1D},9";
    internal const string AndreaInstalledProperty = "{b7eae14c-6c01-446f-b83f-3181e129b6dd},6";

    /// <summary>
    /// The codec all controls share; tests start from a fresh one.
    /// </summary>
    internal static Codec Current = new Codec();

    internal static void Reset()
    {
        Current = new Codec();
    }

    internal class Device
    {
        internal int Handle;
        internal string Name;
        internal string Id;
        internal EDeviceType Type;
        internal EDataFlow Flow;
        internal int PortID;
        internal uint Channels = (uint)(STMIX_CHANNEL.STMIX_CHANNEL_FRONT_LEFT | STMIX_CHANNEL.STMIX_CHANNEL_FRONT_RIGHT);
    }

    internal class Port
    {
        internal int ID;
        internal EIDTJackType JackType;
        internal EIDTJackPosition Position;
        internal EIDTDeviceType DeviceType;
        internal bool Presence;
    }

    internal readonly Device[] Devices =
    {
        new Device { Handle = 1, Name = "Speakers", Id = "{0.0.0.00000000}.{6d1f3c52-0b1e-4f41-9a43-5c0f2e7a0001}", Type = EDeviceType.DeviceType_Speaker, Flow = EDataFlow.eRender, PortID = 15 },
        new Device { Handle = 2, Name = "Headphones", Id = "{0.0.0.00000000}.{6d1f3c52-0b1e-4f41-9a43-5c0f2e7a0002}", Type = EDeviceType.DeviceType_HPOut, Flow = EDataFlow.eRender, PortID = 10 },
        new Device { Handle = 3, Name = "Microphone", Id = "{0.0.1.00000000}.{6d1f3c52-0b1e-4f41-9a43-5c0f2e7a0003}", Type = EDeviceType.DeviceType_MicIn, Flow = EDataFlow.eCapture, PortID = 11 },
        new Device { Handle = 4, Name = "Line In", Id = "{0.0.1.00000000}.{6d1f3c52-0b1e-4f41-9a43-5c0f2e7a0004}", Type = EDeviceType.DeviceType_LineIn, Flow = EDataFlow.eCapture, PortID = 12 },
    };

    /// <summary>
    /// Ports A to F: headphone and microphone jacks in front, line in, line out and a second
    /// microphone jack at the rear, and the built-in speakers.
    /// </summary>
    internal readonly Port[] Ports =
    {
        new Port { ID = 10, JackType = EIDTJackType.ZALNORIA_JACK, Position = EIDTJackPosition.Front, DeviceType = EIDTDeviceType.HPOut, Presence = true },
        new Port { ID = 11, JackType = EIDTJackType.ZALNORIA_JACK, Position = EIDTJackPosition.Front, DeviceType = EIDTDeviceType.MicIn, Presence = true },
        new Port { ID = 12, JackType = EIDTJackType.ZALNORIA_JACK, Position = EIDTJackPosition.Rear, DeviceType = EIDTDeviceType.LineIn },
        new Port { ID = 13, JackType = EIDTJackType.ZALNORIA_JACK, Position = EIDTJackPosition.Rear, DeviceType = EIDTDeviceType.Speaker },
        new Port { ID = 14, JackType = EIDTJackType.ZALNORIA_JACK, Position = EIDTJackPosition.Rear, DeviceType = EIDTDeviceType.MicIn },
        new Port { ID = 15, JackType = EIDTJackType.IntegratedDevice, Position = EIDTJackPosition.Front, DeviceType = EIDTDeviceType.Speaker, Presence = true },
    };

    internal readonly Dictionary<(int, STMIX_CHANNEL), float> Gains = new Dictionary<(int, STMIX_CHANNEL), float>();
    internal readonly Dictionary<int, int> Mutes = new Dictionary<int, int>();
    internal readonly Dictionary<int, float> Boosts = new Dictionary<int, float>();
    internal readonly Dictionary<(EIDTRole, EDataFlow), int> Defaults = new Dictionary<(EIDTRole, EDataFlow), int>();
    internal readonly Dictionary<int, uint> Visibility = new Dictionary<int, uint>();
    internal readonly Dictionary<string, uint> Storage = new Dictionary<string, uint>();
    internal readonly Dictionary<(int, ZALNORIA_EEndpointProperty, string), object> EndpointProperties = new Dictionary<(int, ZALNORIA_EEndpointProperty, string), object>();
    internal readonly Dictionary<string, uint> PluginSettings = new Dictionary<string, uint>();
    internal readonly Dictionary<string, uint> SRSValues = new Dictionary<string, uint>();
    internal readonly Dictionary<(int, uint), uint> NoiseControls = new Dictionary<(int, uint), uint>();
    internal readonly Dictionary<int, uint> Bypass = new Dictionary<int, uint>();
    internal readonly HashSet<IntPtr> Windows = new HashSet<IntPtr>();

    /// <summary>
    /// Equaliser of the speakers: ten bands, their gains, and presets by name with the string ID
    /// of each name.
    /// </summary>
    internal readonly float[] BandFrequencies = { 31.25f, 62.5f, 125f, 250f, 500f, 1000f, 2000f, 4000f, 8000f, 16000f };
    internal readonly Dictionary<(int, uint), float> BandGains = new Dictionary<(int, uint), float>();
    internal readonly List<(string Name, string LocalizedID, float[] Gains)> Presets = new List<(string, string, float[])>
    {
        ("Flat", "IDS_EQ_PRESET_FLAT", new float[10]),
        ("Rock", "IDS_EQ_PRESET_ROCK", new float[] { 5, 4, 3, 1, -1, -1, 1, 3, 4, 5 }),
        ("Jazz", "IDS_EQ_PRESET_JAZZ", new float[] { 4, 3, 1, 2, -2, -2, 0, 1, 3, 4 }),
        ("Vocal", "IDS_EQ_PRESET_VOCAL", new float[] { -2, -3, -3, 1, 4, 4, 3, 1, 0, -2 }),
    };

    internal Codec()
    {
        Defaults[(EIDTRole.eConsole, EDataFlow.eRender)] = 1;
        Defaults[(EIDTRole.eCommunications, EDataFlow.eRender)] = 1;
        Defaults[(EIDTRole.eConsole, EDataFlow.eCapture)] = 3;
        Defaults[(EIDTRole.eCommunications, EDataFlow.eCapture)] = 3;

        // Every endpoint names its storage key; the microphone carries the Andrea effect.
        foreach (Device device in Devices)
        {
            EndpointProperties[(device.Handle, ZALNORIA_EEndpointProperty.ZALNORIA_eFX, StorageKeyProperty)] = device.Id;
        }
        EndpointProperties[(3, ZALNORIA_EEndpointProperty.ZALNORIA_eFX, AndreaInstalledProperty)] = 1u;

        // The effects the outputs carry, as the driver's installer registers them.
        PluginSettings[PluginKey(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_GFX, Devices[0].Id, ZALNORIA_eApoType.ZALNORIA_ePlugin, "SonicFocus", "load")] = 1;
        PluginSettings[PluginKey(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_GFX, Devices[0].Id, ZALNORIA_eApoType.ZALNORIA_ePlugin, "HPTone", "load")] = 1;
        PluginSettings[PluginKey(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_GFX, Devices[0].Id, ZALNORIA_eApoType.ZALNORIA_ePlugin, "MaxxAudio", "load")] = 1;
        PluginSettings[PluginKey(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_LFX, Devices[0].Id, ZALNORIA_eApoType.ZALNORIA_ePlugin, "SRS", "load")] = 1;
        PluginSettings[PluginKey(ZALNORIA_eSkpiStorageSettings.ZALNORIA_eAPO_GFX, Devices[1].Id, ZALNORIA_eApoType.ZALNORIA_ePlugin, "SonicFocus", "load")] = 1;

        // Values the driver's installer writes: the speaker layouts offered (stereo, quad and
        // 5.1), the language, and the unset snapshot flag of the surround effect.
        Storage[StorageKey(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_CONFIG, ZALNORIA_EApp.ZALNORIA_eApp_UI, null, "Config_SpkFlags")] = 0x1A;
        Storage[StorageKey(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_CONFIG, ZALNORIA_EApp.ZALNORIA_eApp_Shared, null, "Config_Lang")] = 1033;
        Storage[StorageKey(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, null, "NETGUISRS")] = 0;
    }

    /// <summary>
    /// An unknown handle fails the call, as the driver does.
    /// </summary>
    internal Device Find(int hDevice)
    {
        Device device = Devices.FirstOrDefault(d => d.Handle == hDevice);
        if (device == null)
        {
            throw new COMException("No such device", E_INVALIDARG);
        }
        return device;
    }

    internal Port FindPort(int PortNID)
    {
        Port port = Ports.FirstOrDefault(p => p.ID == PortNID);
        if (port == null)
        {
            throw new COMException("No such port", E_INVALIDARG);
        }
        return port;
    }

    /// <summary>
    /// A null key and "" name the same place.
    /// </summary>
    internal static string StorageKey(ZALNORIA_EStorage_Settings settings, ZALNORIA_EApp app, string key, string valueName)
    {
        return string.Join("|", settings, app, key ?? "", valueName);
    }

    internal static string PluginKey(ZALNORIA_eSkpiStorageSettings settings, string storageKey, ZALNORIA_eApoType apoType, string procName, string paramName)
    {
        return string.Join("|", settings, storageKey ?? "", apoType, procName, paramName);
    }

    /// <summary>
    /// Copies values into a buffer the caller owns, as many as fit.
    /// </summary>
    internal static uint CopyOut(int[] values, nint buffer, uint max)
    {
        int count = (int)Math.Min((uint)values.Length, max);
        Marshal.Copy(values, 0, buffer, count);
        return (uint)count;
    }
}
