/*
 * Names speaker pairs with explicit values 0, 2, 4 and 6; declaration order differs from value
 * order.
 */
namespace TorneMex.Interfaces;

internal enum BASS_MGR_SPEAKER_PAIR
{
    BASS_MGR_SPEAKER_PAIR_FRONT,
    BASS_MGR_SPEAKER_PAIR_CENTER = 2,
    BASS_MGR_SPEAKER_PAIR_SIDE = 6,
    BASS_MGR_SPEAKER_PAIR_REAR = 4
}
