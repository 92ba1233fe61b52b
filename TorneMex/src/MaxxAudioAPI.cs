/*
 * Loads a native audio-effect shell DLL that matches the process bitness and exposes its exported
 * functions as instance methods. Each wrapper looks up its export by name with GetProcAddress on
 * every call. It turns that address into a typed delegate and forwards its arguments unchanged.
 * The handle returned by Init is the context that every other wrapper takes, so the call order is:
 * construct, Init, any calls, Free, then FreeLibrary. When the module is not loaded, every wrapper
 * returns false, zero or IntPtr.Zero, and out values are set to zero before any native call.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace TorneMex
{
    // The Waves delegate specifies the signature of the function that you create to handle notifications from the API.
    // Exactly one parameter of this type must be passed when you call API Core's WavesFX_RegisterChangeNotification
    // delegate function.
    public delegate void WAVES_CALLBACK_PARAMETER_CHANGED(IntPtr pUserData, uint nParameter, double dValue);
    /// <summary>
    /// This is the preset-change counterpart of the delegate above and is passed to
    /// PresetRegisterChangeNotification. It reports an output mode, a sound mode and a type number,
    /// using the same types that PresetSetActive and PresetSetType take.
    /// </summary>
    public delegate void WAVES_CALLBACK_PRESET_CHANGED(IntPtr pUserData, int nOutputMode, int nSoundMode, uint nType);

    class MaxxAudioAPI
    {
        // windows API to load the MaxxAudio API shell
        [DllImport("kernel32.dll")]
        static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string lpLibFileName);
        // windows API to get the location for a particular function within a dll file
        [DllImport("kernel32.dll")]
        static extern IntPtr GetProcAddress(IntPtr hModule, [MarshalAs(UnmanagedType.LPStr)] string lpProcName);
        // windows API to release a handle to the externelly loaded resource
        [DllImport("kernel32.dll")]
        static extern bool FreeLibrary(IntPtr hModule);

        // delegate definitions
        private delegate IntPtr WavesFXInit(char[] szEffect, uint nIgnore, char[] szPath);
        /// <summary>
        /// These private delegates mirror the native exports one to one. None of them carries an
        /// UnmanagedFunctionPointer attribute, so calls use the runtime's default unmanaged calling
        /// convention and each bool is marshalled as a four-byte Win32 BOOL. Changing a parameter's
        /// type or order here changes what the native side reads, and the compiler cannot catch a
        /// mismatch.
        /// </summary>
        private delegate bool WavesFXUnInit(IntPtr wfx);
        private delegate bool WavesGetParameter(IntPtr wfx, uint nParameter, out double pdValue);
        private delegate bool WavesIsConnctionActive(IntPtr wfx);
        /// <summary>
        /// Out parameters are marshalled as pointers that the native function writes through, so
        /// the managed variable receives whatever the callee stored.
        /// </summary>
        private delegate bool WavesPresetGetActive(IntPtr wfx, out Int32 pnOutputMode, out Int32 pnSoundMode);
        private delegate bool WavesPresetGetDefaultParameter(IntPtr wfx, uint nParameter, out double pdValue, Int32 nOutputMode, Int32 nSoundMode);
        /// <summary>
        /// szName is a caller-owned byte buffer for the native side to write into. nBufferSize is
        /// passed through unchanged, so it must not be larger than szName.Length.
        /// </summary>
        private delegate bool WavesPresetGetName(IntPtr wfx, byte[] szName, int nBufferSize, Int32 nOutputMode, Int32 nSoundMode, uint nType);
        private delegate bool WavesPresetGetParameter(IntPtr wfx, uint nParameter, out double pdValue, Int32 nOutputMode, Int32 nSoundMode);
        private delegate bool WavesPresetGetType(IntPtr wfx, Int32 nOutputMode, Int32 nSoundMode, out uint pnType);
        /// <summary>
        /// The callback delegate is converted to a native function pointer for this call. Nothing
        /// in this class keeps the delegate alive afterwards, so the caller must hold a reference
        /// for as long as notifications can arrive.
        /// </summary>
        private delegate bool WavesPresetRegisterChangeNotification(IntPtr wfx, WAVES_CALLBACK_PRESET_CHANGED pCallbackFunc, IntPtr pUserData);
        private delegate bool WavesPresetRevertToDefault(IntPtr wfx, Int32 nOutputMode, Int32 nSoundMode);
        /// <summary>
        /// The path goes across as raw bytes, so the caller chooses its encoding and supplies any
        /// terminator the native side expects.
        /// </summary>
        private delegate bool WavesPresetSaveDefault(IntPtr wfx, byte[] szPresetPath);
        private delegate bool WavesPresetSetActive(IntPtr wfx, Int32 nOutputMode, Int32 nSoundMode);
        private delegate bool WavesPresetSetParameter(IntPtr wfx, uint nParameter, double dValue, Int32 nOutputMode, Int32 nSoundMode);
        private delegate bool WavesPresetSetType(IntPtr wfx, Int32 nOutputMode, Int32 nSoundMode, uint nType);
        private delegate bool WavesRegisterChangeNotification(IntPtr wfx, uint nFuture, WAVES_CALLBACK_PARAMETER_CHANGED pCallbackFunc, IntPtr pUserData);
        private delegate bool WavesSetBypassMode(IntPtr wfx, bool bBypass);
        private delegate bool WavesSetParameter(IntPtr wfx, uint nParameter, double dValue);

        // module reference for the externelly loaded MaxxAudio API shell
        IntPtr hModule = IntPtr.Zero;

        /// <summary>
        /// The load happens only here and is never retried. After a failed load or after
        /// FreeLibrary, a new instance is needed to use the module again.
        /// </summary>
        public MaxxAudioAPI ()
        {
            // IntPtr is 8 bytes in a 64-bit process and 4 in a 32-bit one, and a process can only
            // load a DLL of its own bitness, so this picks the matching build. LoadLibrary returns
            // IntPtr.Zero on failure instead of throwing, which leaves every wrapper on its
            // not-loaded path.
            if (Marshal.SizeOf(typeof(IntPtr)) == 8)
                hModule = LoadLibrary("MaxxAudioAPOShell64.dll");
            else
                hModule = LoadLibrary("MaxxAudioAPOShell.dll"); 
        }

        /// <summary>
        /// Call this last, after Free has released any handle from Init, because Free needs the
        /// module to find its export. Zeroing hModule makes a second call do nothing and sends
        /// later wrapper calls down their not-loaded path.
        /// </summary>
        public void FreeLibrary()
        {
            if (hModule != IntPtr.Zero)
            {
                // The IntPtr argument makes this call resolve to the kernel32 import, not to the
                // parameterless method it sits in.
                FreeLibrary(hModule);
                hModule = IntPtr.Zero;
            }
        }

        // Host Interface: WavesFX_Initialize
        public IntPtr Init(char[] szEffect, uint nIgnore, char[] szPath)
        {
            // This stays IntPtr.Zero if the module is not loaded. Otherwise it holds whatever the
            // native initializer returns, and callers pass that value as wfx to every other
            // wrapper.
            IntPtr wfx = IntPtr.Zero;

            if (hModule != IntPtr.Zero)
            {
                // The export is looked up again on every call instead of being cached, so hModule
                // is the only state this class keeps between calls. Every wrapper below follows
                // the same lookup, convert and invoke steps.
                IntPtr pProcessPtr = GetProcAddress(hModule, "WavesFX_Initialize");
                WavesFXInit WavesInit = (WavesFXInit)Marshal.GetDelegateForFunctionPointer(pProcessPtr, typeof(WavesFXInit));

                if (WavesInit != null)
                {
                    wfx = WavesInit(szEffect,nIgnore,szPath);
                }
            }
            return (wfx);
        }

        // Host Interface: WavesFX_Uninitialize
        public bool Free(IntPtr wfx)
        {
            // A false result covers both "module not loaded" and "native uninitializer reported
            // failure", and the two cases cannot be told apart from here.
            bool lRet = false;

            if (hModule != IntPtr.Zero)
            {
                IntPtr pProcessPtr = GetProcAddress(hModule, "WavesFX_Uninitialize");
                WavesFXUnInit WavesUnInit = (WavesFXUnInit)Marshal.GetDelegateForFunctionPointer(pProcessPtr, typeof(WavesFXUnInit));

                if (WavesUnInit != null)
                {
                    lRet = WavesUnInit(wfx);
                }
            }

            return (lRet);
        }

        // HOST INTERFACE: WavesFX_IsConnectionActive
        public bool IsConnctionActive (IntPtr wfx)
        {
            bool lRet = false;

            if (hModule != IntPtr.Zero)
            {
                // The lookup uses this string alone, so the spelling of the C# method and delegate
                // names has no effect on which export is found.
                IntPtr pProcessPtr = GetProcAddress(hModule,"WavesFX_IsConnectionActive");
                WavesIsConnctionActive WavesIsConnctionActive = (WavesIsConnctionActive)Marshal.GetDelegateForFunctionPointer(pProcessPtr, typeof(WavesIsConnctionActive));

                if (WavesIsConnctionActive != null)
                {
                    lRet = WavesIsConnctionActive(wfx);
                }
            }

            return (lRet);
        }

        // HOST INTERFACE: WavesFX_SetParameter
        public bool SetParameter(IntPtr wfx, uint nParameter, double dValue)
        {
            // As with every wrapper here, false can mean the module is missing or the native call
            // failed.
            bool lRet = false;

            if (hModule != IntPtr.Zero)
            {
                IntPtr pProcessPtr = GetProcAddress(hModule, "WavesFX_SetParameter");
                WavesSetParameter WavesSetParameter = (WavesSetParameter)Marshal.GetDelegateForFunctionPointer(pProcessPtr, typeof(WavesSetParameter));

                if (WavesSetParameter != null)
                {
                    lRet = WavesSetParameter(wfx,nParameter,dValue);
                }
            }

            return (lRet);
        }

        // HOST INTERFACE: WavesFX_GetParameter
        public bool GetParameter(IntPtr wfx, uint nParameter, out double pdValue)
        {
            bool lRet = false;
            // Setting the value first makes the out value a defined 0 when the module is not
            // loaded. When the native call runs, its write replaces it.
            pdValue = 0;

            if (hModule != IntPtr.Zero)
            {
                IntPtr pProcessPtr = GetProcAddress(hModule,"WavesFX_GetParameter");
                WavesGetParameter WavesGetParameter = (WavesGetParameter)Marshal.GetDelegateForFunctionPointer(pProcessPtr, typeof(WavesGetParameter));

                if (WavesGetParameter != null)
                {
                    // The native function receives a pointer to pdValue and writes the parameter
                    // value there.
                    lRet = WavesGetParameter(wfx,nParameter,out pdValue);
                }
            }

            return (lRet);
        }

        // HOST INTERFACE: WavesFX_Preset_SetActive
        public bool PresetSetActive(IntPtr wfx, int nOutputMode, int nSoundMode)
        {
            bool lRet = false;

            if (hModule != IntPtr.Zero)
            {
                IntPtr pProcessPtr = GetProcAddress(hModule,"WavesFX_Preset_SetActive");
                WavesPresetSetActive WavesPresetSetActive = (WavesPresetSetActive)Marshal.GetDelegateForFunctionPointer(pProcessPtr, typeof(WavesPresetSetActive));

                if (WavesPresetSetActive != null)
                {
                    // The output-mode and sound-mode numbers are passed unchanged. The same pair
                    // identifies a preset in the other Preset wrappers, so callers should use
                    // matching values across calls.
                    lRet = WavesPresetSetActive(wfx,nOutputMode,nSoundMode);
                }
            }

            return (lRet);
        }

        // HOST INTERFACE: WavesFX_Preset_GetActive
        public bool PresetGetActive(IntPtr wfx, out int pnOutputMode, out int pnSoundMode)
        {
            bool lRet = false;
            // Both outputs start at 0, so a 0,0 result does not by itself show success; check the
            // returned bool.
            pnOutputMode = 0;
            pnSoundMode = 0;

            if (hModule != IntPtr.Zero)
            {
                IntPtr pProcessPtr = GetProcAddress(hModule,"WavesFX_Preset_GetActive");
                WavesPresetGetActive WavesPresetGetActive = (WavesPresetGetActive)Marshal.GetDelegateForFunctionPointer(pProcessPtr, typeof(WavesPresetGetActive));

                if (WavesPresetGetActive != null)
                {
                    lRet = WavesPresetGetActive(wfx,out pnOutputMode,out pnSoundMode);
                }
            }

            return (lRet);
        }

        // HOST INTERFACE: WavesFX_Preset_SetParameter
        public bool PresetSetParameter(IntPtr wfx, uint nParameter, double dValue, int nOutputMode, int nSoundMode)
        {
            bool lRet = false;

            if (hModule != IntPtr.Zero)
            {
                IntPtr pProcessPtr = GetProcAddress(hModule,"WavesFX_Preset_SetParameter");
                WavesPresetSetParameter WavesPresetSetParameter = (WavesPresetSetParameter)Marshal.GetDelegateForFunctionPointer(pProcessPtr, typeof(WavesPresetSetParameter));

                if (WavesPresetSetParameter != null)
                {
                    // The argument order matches the native signature, with the mode pair after
                    // the value, unlike SetParameter, which has no mode pair.
                    lRet = WavesPresetSetParameter(wfx,nParameter,dValue,nOutputMode,nSoundMode);
                }
            }

            return (lRet);
        }

        // HOST INTERFACE: WavesFX_Preset_GetParameter
        public bool PresetGetParameter(IntPtr wfx, uint nParameter, out double pdValue, int nOutputMode, int nSoundMode)
        {
            bool lRet = false;
            // This stays 0 unless the native call writes a value.
            pdValue = 0;

            if (hModule != IntPtr.Zero)
            {
                IntPtr pProcessPtr = GetProcAddress(hModule,"WavesFX_Preset_GetParameter");
                WavesPresetGetParameter WavesPresetGetParameter = (WavesPresetGetParameter)Marshal.GetDelegateForFunctionPointer(pProcessPtr, typeof(WavesPresetGetParameter));

                if (WavesPresetGetParameter != null)
                {
                    lRet = WavesPresetGetParameter(wfx,nParameter,out pdValue,nOutputMode,nSoundMode);
                }
            }

            return (lRet);
        }

        // HOST INTERFACE: WavesFX_Preset_SaveDefault
        public bool PresetSaveDefault(IntPtr wfx, byte[] szPresetPath)
        {
            bool lRet = false;

            if (hModule != IntPtr.Zero)
            {
                IntPtr pProcessPtr = GetProcAddress(hModule,"WavesFX_Preset_SaveDefault");
                WavesPresetSaveDefault WavesPresetSaveDefault = (WavesPresetSaveDefault)Marshal.GetDelegateForFunctionPointer(pProcessPtr, typeof(WavesPresetSaveDefault));

                if (WavesPresetSaveDefault != null)
                {
                    // The byte array is pinned and passed as a pointer for the duration of the
                    // call, so the caller does not need to keep it alive afterwards.
                    lRet = WavesPresetSaveDefault(wfx,szPresetPath);
                }
            }

            return (lRet);
        }

        // HOST INTERFACE: WavesFX_Preset_RevertToDefault
        public bool PresetRevertToDefault(IntPtr wfx, int nOutputMode, int nSoundMode)
        {
            bool lRet = false;

            if (hModule != IntPtr.Zero)
            {
                IntPtr pProcessPtr = GetProcAddress(hModule,"WavesFX_Preset_RevertToDefault");
                WavesPresetRevertToDefault WavesPresetRevertToDefault = (WavesPresetRevertToDefault)Marshal.GetDelegateForFunctionPointer(pProcessPtr, typeof(WavesPresetRevertToDefault));

                if (WavesPresetRevertToDefault != null)
                {
                    // Returns false if the module is not loaded; otherwise it returns the native
                    // result for the given mode pair.
                    lRet = WavesPresetRevertToDefault(wfx,nOutputMode,nSoundMode);
                }
            }
            
            return (lRet);
        }

        // HOST INTERFACE: WavesFX_Preset_SetType
        public bool PresetSetType(IntPtr wfx, int nOutputMode, int nSoundMode, uint nType)
        {
            bool lRet = false;

            if (hModule != IntPtr.Zero)
            {
                IntPtr pProcessPtr = GetProcAddress(hModule,"WavesFX_Preset_SetType");
                WavesPresetSetType WavesPresetSetType = (WavesPresetSetType)Marshal.GetDelegateForFunctionPointer(pProcessPtr, typeof(WavesPresetSetType));

                if (WavesPresetSetType != null)
                {
                    // nType is passed through as an unsigned number, with no range check on the
                    // managed side.
                    lRet = WavesPresetSetType(wfx,nOutputMode,nSoundMode,nType);
                }
            }

            return (lRet);
        }

        // HOST INTERFACE: WavesFX_Preset_GetType
        public bool PresetGetType(IntPtr wfx, int nOutputMode, int nSoundMode, out uint pnType)
        {
            bool lRet = false;
            // pnType stays 0 when the module is not loaded, so check the returned bool before
            // using it.
            pnType = 0;

            if (hModule != IntPtr.Zero)
            {
                IntPtr pProcessPtr = GetProcAddress(hModule,"WavesFX_Preset_GetType");
                WavesPresetGetType WavesPresetGetType = (WavesPresetGetType)Marshal.GetDelegateForFunctionPointer(pProcessPtr, typeof(WavesPresetGetType));

                if (WavesPresetGetType != null)
                {
                    lRet = WavesPresetGetType(wfx,nOutputMode,nSoundMode,out pnType);
                }
            }

            return (lRet);
        }

        // HOST INTERFACE: WavesFX_Preset_GetName
        public bool PresetGetName(IntPtr wfx, byte[] szName, int nBufferSize, int nOutputMode, int nSoundMode, uint nType)
        {
            bool lRet = false;

            if (hModule != IntPtr.Zero)
            {
                IntPtr pProcessPtr = GetProcAddress(hModule,"WavesFX_Preset_GetName");
                WavesPresetGetName WavesPresetGetName = (WavesPresetGetName)Marshal.GetDelegateForFunctionPointer(pProcessPtr, typeof(WavesPresetGetName));

                if (WavesPresetGetName != null)
                {
                    // The native side writes the name into szName in place; the caller decodes the
                    // bytes after a true result.
                    lRet = WavesPresetGetName(wfx,szName,nBufferSize,nOutputMode,nSoundMode,nType);
                }
            }

            return (lRet);
        }

        // HOST INTERFACE: WavesFX_SetBypassMode
        public bool SetBypassMode(IntPtr wfx, bool bBypass)
        {
            bool lRet = false;

            if (hModule != IntPtr.Zero)
            {
                IntPtr pProcessPtr = GetProcAddress(hModule,"WavesFX_SetBypassMode");
                WavesSetBypassMode WavesSetBypassMode = (WavesSetBypassMode)Marshal.GetDelegateForFunctionPointer(pProcessPtr, typeof(WavesSetBypassMode));

                if (WavesSetBypassMode != null)
                {
                    // The bool argument is marshalled as a four-byte BOOL, like the return value.
                    lRet = WavesSetBypassMode(wfx,bBypass);
                }
            }

            return (lRet);
        }

        // HOST INTERFACE: WavesFX_Preset_GetDefaultParameter
        public bool PresetGetDefaultParameter(IntPtr wfx, uint nParameter, out double pdValue, Int32 nOutputMode, Int32 nSoundMode)
        {
            bool lRet = false;
            // This defaults to 0 like the other getters, so the returned bool is the only sign
            // that a default value was actually read.
            pdValue = 0;

            if (hModule != IntPtr.Zero)
            {
                IntPtr pProcessPtr = GetProcAddress(hModule,"WavesFX_Preset_GetDefaultParameter");
                WavesPresetGetDefaultParameter WavesPresetGetDefaultParameter = (WavesPresetGetDefaultParameter)Marshal.GetDelegateForFunctionPointer(pProcessPtr, typeof(WavesPresetGetDefaultParameter));

                if (WavesPresetGetDefaultParameter != null)
                {
                    lRet = WavesPresetGetDefaultParameter(wfx,nParameter,out pdValue,nOutputMode,nSoundMode);
                }
            }

            return (lRet);
        }

        // HOST INTERFACE: WavesFX_RegisterChangeNotification
        public bool RegisterChangeNotification(IntPtr wfx, uint nFuture, WAVES_CALLBACK_PARAMETER_CHANGED pCallbackFunc, IntPtr pUserData)
        {
            bool lRet = false;

            if (hModule != IntPtr.Zero)
            {
                IntPtr pProcessPtr = GetProcAddress(hModule, "WavesFX_RegisterChangeNotification");
                WavesRegisterChangeNotification WavesRegisterChangeNotification = (WavesRegisterChangeNotification)Marshal.GetDelegateForFunctionPointer(pProcessPtr, typeof(WavesRegisterChangeNotification));

                if (WavesRegisterChangeNotification != null)
                {
                    // nFuture and pUserData are forwarded unchanged. The delegate in pCallbackFunc
                    // has to stay referenced by the caller after this returns, or the native side
                    // may call into a collected delegate.
                    lRet = WavesRegisterChangeNotification(wfx,nFuture,pCallbackFunc,pUserData);
                }
            }

            return (lRet);
        }

        // HOST INTERFACE: WavesFX_Preset_RegisterChangeNotification
        public bool PresetRegisterChangeNotification(IntPtr wfx, WAVES_CALLBACK_PRESET_CHANGED pCallbackFunc, IntPtr pUserData)
        {
            bool lRet = false;

            if (hModule != IntPtr.Zero)
            {
                IntPtr pProcessPtr = GetProcAddress(hModule, "WavesFX_Preset_RegisterChangeNotification");
                WavesPresetRegisterChangeNotification WavesPresetRegisterChangeNotification = (WavesPresetRegisterChangeNotification)Marshal.GetDelegateForFunctionPointer(pProcessPtr, typeof(WavesPresetRegisterChangeNotification));

                if (WavesPresetRegisterChangeNotification != null)
                {
                    // pUserData is handed to the native side unchanged, and the callback signature
                    // starts with an IntPtr of the same name. As above, the caller keeps
                    // pCallbackFunc alive while registered.
                    lRet = WavesPresetRegisterChangeNotification(wfx, pCallbackFunc, pUserData);
                }
            }
            return (lRet);
        }
    }
}
