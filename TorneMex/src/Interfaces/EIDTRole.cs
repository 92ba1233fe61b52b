/*
 * Lists device roles 0 to 2; eRole_enum_count equals 3, the number of members before it.
 */
namespace TorneMex.Interfaces;

internal enum EIDTRole
{
    eConsole,
    eMultimedia,
    eCommunications,
    eRole_enum_count
}
