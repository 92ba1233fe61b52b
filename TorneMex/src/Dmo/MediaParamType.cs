/*
 * Lists parameter value kinds numbered 0 to 4, with Max last.
 */
namespace TorneMex.Dmo;

internal enum MediaParamType
{
    Int = 0,
    Float = 1,
    Bool = 2,
    Enum = 3,
    Max = 4
}
