/*
 * Selects the property target: 0 is unused, 1 is eEP and 2 is eFX.
 */
namespace TorneMex.Interfaces;

internal enum ZALNORIA_EEndpointProperty
{
    ZALNORIA_eUnused,
    ZALNORIA_eEP,
    ZALNORIA_eFX
}
