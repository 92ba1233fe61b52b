/*
 * Endpoint state: active, disabled or unplugged; eActive is zero.
 */
namespace TorneMex
{
    public enum EDeviceState
    {
        eActive,
        eDisabled,
        eUnplugged
    }
}
