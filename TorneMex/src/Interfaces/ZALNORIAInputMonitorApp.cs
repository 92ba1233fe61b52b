namespace TorneMex.Interfaces;

internal enum ZALNORIAInputMonitorApp
{
    /// <summary>
    /// Numbering starts at 1, so default(ZALNORIAInputMonitorApp) is 0 and names no member.
    /// </summary>
    IM_APP_IM = 1,
    IM_APP_KARAOKE
}
