namespace TorneMex.Interfaces;

/// <summary>
/// Each channel is one bit, so masks from GetDeviceChannels can be tested and combined with them.
/// MASTER is 0 and names the whole endpoint, not a channel.
/// </summary>
internal enum STMIX_CHANNEL : uint
{
    STMIX_CHANNEL_MASTER = 0,
    STMIX_CHANNEL_FRONT_LEFT = 0x1,
    STMIX_CHANNEL_FRONT_RIGHT = 0x2,
    STMIX_CHANNEL_FRONT_CENTER = 0x4,
    STMIX_CHANNEL_LOW_FREQUENCY = 0x8,
    STMIX_CHANNEL_BACK_LEFT = 0x10,
    STMIX_CHANNEL_BACK_RIGHT = 0x20,
    STMIX_CHANNEL_FRONT_LEFT_OF_CENTER = 0x40,
    STMIX_CHANNEL_FRONT_RIGHT_OF_CENTER = 0x80,
    STMIX_CHANNEL_SIDE_LEFT = 0x200,
    STMIX_CHANNEL_SIDE_RIGHT = 0x400
}
