/*
 * Tells a plugin (0) apart from a preset (1).
 */
namespace TorneMex.Interfaces;

internal enum ZALNORIA_eApoType
{
    ZALNORIA_ePlugin,
    ZALNORIA_ePreset
}
