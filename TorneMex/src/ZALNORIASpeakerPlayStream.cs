/*
 * Plays audio built from Resource.AudioSilence on one endpoint through WASAPI shared mode with
 * NAudio. StartStream creates and starts a single player, StopStream stops and drops it, and both
 * do nothing unless the device is Active. The input stream is built lazily on first use and then
 * kept for later starts.
 */
using System;
using System.Text;

using NAudio.CoreAudioApi;
using NAudio.Wave;

namespace TorneMex
{
    class ZALNORIASpeakerPlayStream
    {
        private MMDevice _MMDevice = null;
        private IWavePlayer _waveOut = null;
        private WaveChannel32 _inputStream = null;

        public ZALNORIASpeakerPlayStream(MMDevice theMMDevice)
        {
            _MMDevice = theMMDevice;
        }

        /// <summary>
        /// The resource is normalised to 16-bit PCM before WaveChannel32 converts it to 32-bit
        /// float stereo. A compressed source is first decoded to PCM and block-aligned, then
        /// converted to 16 bits only if it is still not 16-bit.
        /// </summary>
        private WaveChannel32 InputStream
        {
            get
            {
                if (_inputStream == null)
                {
                    WaveStream reader = new WaveFileReader(Resource.AudioSilence);
                    if (reader.WaveFormat.Encoding != WaveFormatEncoding.Pcm)
                    {
                        reader = WaveFormatConversionStream.CreatePcmStream(reader);
                        reader = new BlockAlignReductionStream(reader);
                    }

                    if (reader.WaveFormat.BitsPerSample != 16)
                    {
                        var format = new WaveFormat(reader.WaveFormat.SampleRate, 16, reader.WaveFormat.Channels);
                        reader = new WaveFormatConversionStream(format, reader);
                    }

                    _inputStream = new WaveChannel32(reader);
                }
                return _inputStream;
            }
        }

        public void StartStream()
        {
            DeviceState state = _MMDevice.State;
            if (state != DeviceState.Active)
                return;

            if (_waveOut == null)
            {
                // The player uses shared mode, event callbacks (true) and 300 ms latency. It is
                // created only when none exists, so repeated starts do not stack players.
                _waveOut = new WasapiOut(_MMDevice, AudioClientShareMode.Shared, true, 300);
                try
                {
                    _waveOut.Init(InputStream);
                }
                catch (System.Exception)
                {
                    // A player that did not initialise is not played or kept, so a later call
                    // tries again.
                    _waveOut.Dispose();
                    _waveOut = null;
                    return;
                }
                _waveOut.Play();
            }
        }

        public void StopStream()
        {
            DeviceState state = _MMDevice.State;
            // If the device is no longer Active, any existing player is left as it is.
            if (state != DeviceState.Active) 
                return;

            if (_waveOut != null)
            {
                _waveOut.Stop();
                _waveOut.Dispose();
                _waveOut = null;
            }
        }
    }
}
