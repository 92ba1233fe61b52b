/*
 * Names speaker-pair sizes: small is 0, large is 1, and disabled stands apart at 100.
 */
namespace TorneMex.Interfaces;

internal enum BASS_MGR_SPEAKER_PAIR_SIZE
{
    BASS_MGR_SPEAKER_PAIR_SIZE_SMALL,
    BASS_MGR_SPEAKER_PAIR_SIZE_LARGE = 1,
    BASS_MGR_SPEAKER_PAIR_SIZE_DISABLED = 100
}
