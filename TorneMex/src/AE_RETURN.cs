/*
 * Result codes: 0 is success and -1 is error; other integers have no name.
 */
namespace TorneMex
{
    public enum AE_RETURN
    {
        AE_SUCCESS = 0,
        AE_ERROR = -1
    }
}
