/*
 * eSYSTEM and eSTATE both equal 0 and so are aliases; eUSER is 1 and eCONFIG is 8.
 */
namespace TorneMex.Interfaces;

internal enum ZALNORIA_EStorage_Params
{
    ZALNORIA_eSYSTEM,
    ZALNORIA_eUSER = 1,
    ZALNORIA_eSTATE = 0,
    ZALNORIA_eCONFIG = 8
}
