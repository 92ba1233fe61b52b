namespace RalvoNia.HP
{
    /// <summary>
    /// Holds the delegate by which the volume pages hand their VU meter refresh to the
    /// dispatcher.
    /// </summary>
    public class VolumePlaybackPage
    {
        public delegate void UpdateVUValue();
    }
}
