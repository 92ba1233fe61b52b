/*
 * Lists APO storage kinds 0 to 4: GFX, LFX, capture, render and unused.
 */
namespace TorneMex.Interfaces;

internal enum ZALNORIA_eSkpiStorageSettings
{
    ZALNORIA_eAPO_GFX,
    ZALNORIA_eAPO_LFX,
    ZALNORIA_eAPO_Capture,
    ZALNORIA_eAPO_Render,
    ZALNORIA_eAPO_Unused
}
