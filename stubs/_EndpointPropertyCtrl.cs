// Stands in for the sound driver: the endpoint properties and default devices (coclass of
// IEndpointPropertyCtrl) of the shared in-memory codec.
namespace TorneMex.Interfaces;

internal class _EndpointPropertyCtrl : IEndpointPropertyCtrl
{
    private Codec Codec { get { return Codec.Current; } }

    public int SetDefaultDevice(int hDevice, EIDTRole role)
    {
        Codec.Defaults[(role, Codec.Find(hDevice).Flow)] = hDevice;
        return Codec.S_OK;
    }

    public int GetPropKey(int hDevice, ZALNORIA_EEndpointProperty propType, uint modeFlags, string valueName, out object valueData)
    {
        return Codec.EndpointProperties.TryGetValue((hDevice, propType, valueName), out valueData) ? Codec.S_OK : Codec.E_FAIL;
    }

    public int SetPropKey(int hDevice, ZALNORIA_EEndpointProperty propType, uint modeFlags, string valueName, ref object valueData)
    {
        Codec.Find(hDevice);
        Codec.EndpointProperties[(hDevice, propType, valueName)] = valueData;
        return Codec.S_OK;
    }

    public int SetEndpointVisibility(int hDevice, uint modeFlags, uint enableEndpoint)
    {
        Codec.Find(hDevice);
        Codec.Visibility[hDevice] = enableEndpoint;
        return Codec.S_OK;
    }
}
