namespace TorneMex.Interfaces;

/// <summary>
/// Passed as modeFlags to the endpoint property calls.
/// </summary>
internal enum ModeFlags
{
    Mode_DirectAccess = 1
}
