using System;

namespace TorneMex
{
    /// <summary>
    /// The effect engine of an output device, reached through MaxxAudioAPI, with its presets in
    /// WavesCustomPresetObj. The engine's shell DLL is loaded through kernel32: where it is
    /// missing, or off Windows, the effect stays listed and every call does nothing.
    /// </summary>
    public class IDTAPOMaxxAudio : IDTAPO
    {
        private MaxxAudioAPI _MaxxAudio = null;
        private IntPtr _wfx = IntPtr.Zero;
        private WavesCustomPresetObj _Presets = null;

        internal IDTAPOMaxxAudio(int EffectID, int Order, ZALNORIADevice selectedDevice)
            : base(1, EffectID, Order, "MaxxAudio")
        {
            try
            {
                _MaxxAudio = new MaxxAudioAPI();
                _wfx = _MaxxAudio.Init("MaxxAudio\0".ToCharArray(), 0, null);
            }
            catch (Exception)
            {
                _wfx = IntPtr.Zero;
            }

            if (_wfx != IntPtr.Zero)
            {
                _Presets = new WavesCustomPresetObj(_MaxxAudio);
                _Presets.LoadAll(_wfx, (Int32)eWavesPresetType.PRESET_TYPE_MAIN);
            }
        }

        /// <summary>
        /// True while the speakers are set up as stereo, the only layout the engine processes;
        /// any other layout bypasses it.
        /// </summary>
        public bool MaxxAudioSpkConfig
        {
            set
            {
                if (_wfx != IntPtr.Zero)
                {
                    _MaxxAudio.SetBypassMode(_wfx, !value);
                }
            }
        }

        /// <summary>
        /// An eWavesOutputMode value. The active sound mode is kept, and the presets follow the
        /// selection stored for the new mode.
        /// </summary>
        public int OutputMode
        {
            set
            {
                if (_wfx != IntPtr.Zero)
                {
                    int nOutputMode, nSoundMode;
                    _MaxxAudio.PresetGetActive(_wfx, out nOutputMode, out nSoundMode);
                    _MaxxAudio.PresetSetActive(_wfx, value, nSoundMode);
                    _Presets.OutputModeUpdated(value);
                }
            }
        }

        /// <summary>
        /// Reverts the active preset to the engine's default, selects the factory preset of the
        /// active sound mode and turns the bypass off.
        /// </summary>
        public void RestoreMaxxAudio()
        {
            if (_wfx != IntPtr.Zero)
            {
                int nOutputMode, nSoundMode;
                _MaxxAudio.PresetGetActive(_wfx, out nOutputMode, out nSoundMode);
                _MaxxAudio.PresetRevertToDefault(_wfx, nOutputMode, nSoundMode);
                _Presets.SetCurrentIndex(nSoundMode);
                _MaxxAudio.SetBypassMode(_wfx, false);
            }
        }
    }
}
