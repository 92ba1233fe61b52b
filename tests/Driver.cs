using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using TorneMex;
using TorneMex.Interfaces;

namespace TorneMex.Tests;

/// <summary>
/// Each test starts from a fresh codec of the driver stand-in, with an enumerator, and builds its
/// devices as ZALNORIADeviceEnumerator.EnumerateDevices does.
/// </summary>
public abstract class Driver
{
    protected readonly ZALNORIADeviceEnumerator Enumerator;

    protected Driver()
    {
        Codec.Reset();
        Enumerator = new ZALNORIADeviceEnumerator();
    }

    internal ZALNORIADevice Device(string name)
    {
        int[] handles = new int[50];
        GCHandle pinned = GCHandle.Alloc(handles, GCHandleType.Pinned);
        new _DeviceCtrl().EnumerateDevices((uint)handles.Length, pinned.AddrOfPinnedObject(), out uint found);
        pinned.Free();
        int handle = handles.Take((int)found).Single(h => Codec.Current.Find(h).Name == name);
        return new ZALNORIADevice(Enumerator.DEPortal, new _DeviceCtrl(), new _MixerCtrl(), new _StorageCtrl(), handle);
    }

    internal static T Effect<T>(ZALNORIADevice device) where T : IDTAPO
    {
        return device.APOs.OfType<T>().Single();
    }

    /// <summary>
    /// The key under which the driver keeps a device's values.
    /// </summary>
    internal static string StorageKey(ZALNORIADevice device)
    {
        new _EndpointPropertyCtrl().GetPropKey(device.DeviceHandle, ZALNORIA_EEndpointProperty.ZALNORIA_eFX, 1, Codec.StorageKeyProperty, out object key);
        return (string)key;
    }

    internal static void Store(string key, string name, uint value)
    {
        new _StorageCtrl().SetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, key, name, value);
    }

    internal static uint Stored(string key, string name)
    {
        new _StorageCtrl().GetStorageInteger(ZALNORIA_EStorage_Settings.ZALNORIA_eSYSTEM_STATE, ZALNORIA_EApp.ZALNORIA_eApp_Stacsv, key, name, out uint value);
        return value;
    }

    /// <summary>
    /// The enumerator has fields of WPF types (its hidden listener window), which do not exist
    /// off Windows. Empty types of those names let its class load; the tests keep off every
    /// path that would use them.
    /// </summary>
    [ModuleInitializer]
    internal static void LetWpfFieldsLoad()
    {
        AssemblyLoadContext.Default.Resolving += (context, name) =>
        {
            switch (name.Name)
            {
                case "PresentationCore":
                    return EmptyTypes(name, "System.Windows.Interop.HwndSource", "System.Windows.Interop.HwndSourceHook");
                case "PresentationFramework":
                    return EmptyTypes(name, "System.Windows.Window");
                default:
                    return null;
            }
        };
    }

    private static Assembly EmptyTypes(AssemblyName name, params string[] typeNames)
    {
        var builder = new PersistedAssemblyBuilder(new AssemblyName(name.Name) { Version = name.Version }, typeof(object).Assembly);
        ModuleBuilder module = builder.DefineDynamicModule(name.Name);
        foreach (string typeName in typeNames)
        {
            module.DefineType(typeName, TypeAttributes.Public).CreateType();
        }
        var image = new MemoryStream();
        builder.Save(image);
        image.Position = 0;
        return AssemblyLoadContext.Default.LoadFromStream(image);
    }
}
