/*
 * Lists applications numbered 0 to 9 in declaration order; ZALNORIA_eAPP_COUNT equals 10, the
 * number of members before it.
 */
namespace TorneMex.Interfaces;

internal enum ZALNORIA_EApp
{
    ZALNORIA_eApp_Base,
    ZALNORIA_eApp_Asio,
    ZALNORIA_eApp_DolbyTestApp,
    ZALNORIA_eApp_Events,
    ZALNORIA_eApp_Shared,
    ZALNORIA_eApp_Stacsv,
    ZALNORIA_eApp_Stcplx,
    ZALNORIA_eApp_SysTray,
    ZALNORIA_eApp_UI,
    ZALNORIA_eApp_PostInstall,
    ZALNORIA_eAPP_COUNT
}
