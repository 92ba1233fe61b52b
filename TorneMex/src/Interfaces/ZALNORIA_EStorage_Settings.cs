/*
 * Each value is an OR of the parameter bits: for example, user 1 OR config 8 gives eUSER_CONFIG 9.
 */
namespace TorneMex.Interfaces;

internal enum ZALNORIA_EStorage_Settings
{
    ZALNORIA_eSYSTEM_STATE,
    ZALNORIA_eSYSTEM_CONFIG = 8,
    ZALNORIA_eUSER_STATE = 1,
    ZALNORIA_eUSER_CONFIG = 9
}
