using System.IO;

namespace TorneMex
{
    /// <summary>
    /// Files embedded in this assembly.
    /// </summary>
    internal static class Resource
    {
        /// <summary>
        /// A short silent WAV clip; each read opens a new stream.
        /// </summary>
        internal static Stream AudioSilence
        {
            get
            {
                return typeof(Resource).Assembly.GetManifestResourceStream("TorneMex.AudioSilence.wav");
            }
        }
    }
}
