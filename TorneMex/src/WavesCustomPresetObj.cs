/*
 * Keeps an ordered list of presets for one preset type and stores the custom ones as one binary
 * blob in the current user's registry. LoadAll clears the list and asks _MaxxAudio for the active
 * output and sound mode. For main presets it then appends the factory presets read from the API,
 * appends the custom presets decoded from the registry, and restores the selected index through
 * OutputModeUpdated. Factory presets fill the first _factoryPresetCount slots: DeletePreset
 * refuses them and SaveAll writes only the slots after them. The selected index is kept per device
 * and type in a "CurrentPreset{device},{type}" value, where the device is the output mode only for
 * main presets.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace TorneMex
{
    public class WavesCustomPresetObj
    {
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER that holds both the "Presets{type}" blobs and the
        /// "CurrentPreset{device},{type}" index values.
        /// </summary>
        private static String _RegKey = @"Software\ZALNORIA\MaxxAudio\Main";
        private const Int32 MAAP_SOUND_MODE = -2;
        private const Int32 MAAP_MAXX_BASS_EFFECT = 4;
        private const Int32 MAAP_MAXX_BASS_ACTIVE = 6;
        private const Int32 MAAP_MAXX_HF_EFFECT = 7;
        private const Int32 MAAP_MAXX_HF_ACTIVE = 9;
        private const Int32 MAAP_MAXX_3D_EFFECT = 10;
        private const Int32 MAAP_MAXX_3D_ACTIVE = 13;
        private const Int32 MAAP_IVOLUME_ACTIVE = 20;
        private const Int32 MAAP_IVOLUME_LEVELER_SELECT = 26;
        private const Int32 MAAP_CENTER_ACTIVE = 150;
        private const Int32 MAAP_LEVELER_ACTIVE = 153;

        /// <summary>
        /// Count of leading factory entries in _wcpCollection, so custom presets start at this
        /// position; it stays zero for types other than main.
        /// </summary>
        private Int32 _factoryPresetCount = 0;
        private MaxxAudioAPI _MaxxAudio;
        /// <summary>
        /// Factory presets come first, then custom presets in load or add order.
        /// </summary>
        public ObservableCollection<WavesCustomPreset> _wcpCollection = new ObservableCollection<WavesCustomPreset>();
        private Int32 _outputMode = -1;
        private Int32 _soundMode = -1;
        private Int32 _presetType = -1;
        /// <summary>
        /// Position of the selected preset in _wcpCollection; GetCurrentPreset treats any value
        /// outside the list, such as -1, as no selection.
        /// </summary>
        private Int32 _currentIndex = -1;
        /// <summary>
        /// Parameter ids that every factory main preset carries, in this order; slot 0 is filled
        /// with the preset's own index instead of a queried default.
        /// </summary>
        public Int32[] s_anMainPreset = new Int32[11];

        internal WavesCustomPresetObj(MaxxAudioAPI maxxAudio)
        {
            _MaxxAudio = maxxAudio;

            s_anMainPreset[0] = MAAP_SOUND_MODE;
            s_anMainPreset[1] = MAAP_IVOLUME_ACTIVE;
            s_anMainPreset[2] = MAAP_IVOLUME_LEVELER_SELECT;
            s_anMainPreset[3] = MAAP_MAXX_BASS_ACTIVE;
            s_anMainPreset[4] = MAAP_MAXX_BASS_EFFECT;
            s_anMainPreset[5] = MAAP_MAXX_HF_ACTIVE;
            s_anMainPreset[6] = MAAP_MAXX_HF_EFFECT;
            s_anMainPreset[7] = MAAP_MAXX_3D_ACTIVE;
            s_anMainPreset[8] = MAAP_MAXX_3D_EFFECT;
            s_anMainPreset[9] = MAAP_CENTER_ACTIVE;
            s_anMainPreset[10] = MAAP_LEVELER_ACTIVE;
        }

        /// <summary>
        /// Each preset's parameter list is emptied before the list itself is cleared, so preset
        /// objects that callers got from GetPreset also end up with no parameters.
        /// </summary>
        public void Clear()
        {
            foreach (WavesCustomPreset p in _wcpCollection)
            {
                p.ocParameters.Clear();
            }
            _wcpCollection.Clear();
        }

        public Boolean LoadAll(IntPtr wfx, Int32 nPresetType)
        {
            Clear();
            _presetType = nPresetType;
            // The output mode chooses which factory set is read and which device slot holds the
            // selection; the sound mode is the fallback selection.
            _MaxxAudio.PresetGetActive(wfx, out _outputMode, out _soundMode);

            // Only main presets have a factory block; other types have none.
            _factoryPresetCount = 0;
            if ((Int32)(eWavesPresetType.PRESET_TYPE_MAIN) == nPresetType)
            {
                // Sets _factoryPresetCount to the number of factory presets it appends.
                LoadFactory_Main(wfx);
            }

            // For a main preset in output mode 2 the value read is "CurrentPreset2,{type}"; every
            // other type reads device 0.
            Int32 nDefaultDevice = (Int32)(eWavesPresetType.PRESET_TYPE_MAIN) == _presetType ? _outputMode : 0;

            String strRegKey = String.Format("CurrentPreset{0},{1}", nDefaultDevice, _presetType);
            Object o;

            RegistryKey key = Registry.CurrentUser;
            RegistryKey rk = key.OpenSubKey(_RegKey, true);

            // Creating the subkey here matters because OutputModeUpdated and
            // LoadPresetsFromRegistry open it without a null check.
            if (null == rk)
            {
                rk = key.CreateSubKey(_RegKey);
                _currentIndex = _soundMode;
            }
            else
            {
                // A missing value reads back as the default -1, so the selection falls back to the
                // sound mode.
                o = rk.GetValue(strRegKey, -1);
                if (Convert.ToInt32(o) == -1)
                {
                    _currentIndex = _soundMode;
                }
            }
            rk.Close();

            strRegKey = String.Format("Presets{0}", _presetType);
            // Decoded custom presets are appended after any factory presets already in the list.
            LoadPresetsFromRegistry(strRegKey, false);
            // Re-reads the stored selection for the current output mode, and that result is the
            // final _currentIndex.
            OutputModeUpdated(_outputMode);
            return true;
        }

        public Boolean SaveAll()
        {
            Boolean bSave = false;

            // Persists the selection first; this also creates the subkey if it is missing, so the
            // opens below succeed.
            SetCurrentIndex(_currentIndex);
            
            Int32 nCount = 0;
            Byte[] nCountArray = BitConverter.GetBytes(nCount);

            RegistryKey key = Registry.CurrentUser;
            RegistryKey rk = key.OpenSubKey(_RegKey, true);
            String strEntry = String.Format("Presets{0}", _presetType);
            // Writes a 4-byte zero placeholder first, so with no custom presets the entry keeps no
            // signature and LoadPresetsFromRegistry loads nothing from it.
            rk.SetValue(strEntry, nCountArray, RegistryValueKind.Binary);
            rk.Close();

            // Only custom presets are packed; with none, the method returns false after writing
            // the placeholder.
            if (_wcpCollection.Count > _factoryPresetCount)
            {
                // First calculate memory needed
                // Signature and version 5;
                // nCount 4
                // LPCOLESTR placement new x N
                // WAVES_PARAMETER by value x N
                Int32 nCustomPresetSize = _wcpCollection.Count - _factoryPresetCount;
                // Per preset, the bytes are the name with one byte per character, a zero
                // terminator, the label byte, a 4-byte parameter count, and one struct-sized slot
                // per parameter.
                Int32 nBufferSize = 0;
                for (Int32 i = 0; i < nCustomPresetSize; i++)
                {
                    WavesCustomPreset wcp = _wcpCollection[_factoryPresetCount + i];
                    String strName = wcp.strPresetName;
                    Char[] chArrayName = strName.ToCharArray();
                    nBufferSize += chArrayName.Length;
                    nBufferSize += 1; // NULL
                    nBufferSize += Marshal.SizeOf(wcp.bLabelsCount);
                    nBufferSize += Marshal.SizeOf(wcp.uParameterCount);
                    Int32 nParameters = wcp.ocParameters.Count;
                    nBufferSize += nParameters * Marshal.SizeOf(typeof(WavesCustomParameter));
                }

                // Covers the 9-byte header: 4 signature bytes, 1 version byte and a 4-byte preset
                // count.
                nBufferSize += 10;
                // Pad to 4 byte boundary
                nBufferSize = ((nBufferSize + 4) / 4) * 4;
                Byte[] bPackBuffer = new Byte[nBufferSize];

                // Now copy to buffer
                Char[] chSignature = new Char[4];
                chSignature[0] = 'F';
                chSignature[1] = 'C';
                chSignature[2] = 'P';
                chSignature[3] = 'R';
                Int32 n;
                for (n = 0; n < 4;n++ )
                {
                    bPackBuffer[n] = Convert.ToByte(chSignature[n]);
                }
                Int32 nPack = 4;
                // Version byte, written as 1.
                bPackBuffer[nPack] = 1;
                nPack += 1;
                // The count covers custom presets only, not the whole list.
                nCountArray = BitConverter.GetBytes(nCustomPresetSize);
                for (n = 0; n < 4; n++)
                {
                    bPackBuffer[nPack + n] = nCountArray[n];
                }
                nPack += 4;
                for (Int32 i = 0; i < nCustomPresetSize; i++)
                {
                    WavesCustomPreset wcp = _wcpCollection[_factoryPresetCount + i];
                    String strName = wcp.strPresetName;
                    Char[] chArrayName = strName.ToCharArray();
                    for (n = 0; n < chArrayName.Length; n++)
                    {
                        // Each character becomes one byte; Convert.ToByte throws OverflowException
                        // for characters above 255.
                        bPackBuffer[nPack + n] = Convert.ToByte(chArrayName[n]);
                    }
                    nPack += chArrayName.Length;
                    bPackBuffer[nPack] = Convert.ToByte('\0');
                    nPack += 1;
                    bPackBuffer[nPack] = wcp.bLabelsCount;
                    nPack += 1;
                    // uParameterCount is written as stored, but the loop below writes
                    // ocParameters.Count entries, so the reader depends on these two being equal.
                    nCountArray = BitConverter.GetBytes(wcp.uParameterCount);
                    for (n = 0; n < 4; n++)
                    {
                        bPackBuffer[nPack + n] = nCountArray[n];
                    }
                    nPack += 4;
                    Int32 nParameters = wcp.ocParameters.Count;

                    for (n = 0; n < nParameters; n++)
                    {
                        WavesCustomParameter wcpp = wcp.ocParameters[n];

                        // Each parameter is packed as its index and then its value, 4 bytes each.
                        nCountArray = BitConverter.GetBytes(wcpp.uParameterIndex);
                        for (Int32 p = 0; p < 4; p++)
                        {
                            bPackBuffer[nPack + p] = nCountArray[p];
                        }
                        nPack += 4;

                        nCountArray = BitConverter.GetBytes(wcpp.uParameterValue);
                        for (Int32 p = 0; p < 4; p++)
                        {
                            bPackBuffer[nPack + p] = nCountArray[p];
                        }
                        nPack += 4;
                    }
                }

                rk = key.OpenSubKey(_RegKey, true);
                strEntry = String.Format("Presets{0}", _presetType);
                // Overwrites the zero placeholder with the full blob.
                rk.SetValue(strEntry, bPackBuffer, RegistryValueKind.Binary);
                rk.Close();
                bSave = true;
            }

            return bSave;
        }

        public Int32 GetCount()
        {
            return _wcpCollection.Count;
        }

        /// <summary>
        /// An index at or past the end gives a new empty preset with name "", which callers use as
        /// the not-found signal; otherwise the stored object itself is returned, so edits to it
        /// change the list.
        /// </summary>
        public WavesCustomPreset GetPreset(Int32 nIndex)
        {
            WavesCustomPreset wcp = new WavesCustomPreset();
            wcp.bLabelsCount = 0;
            wcp.strPresetName = "";
            wcp.uParameterCount = 0;
            wcp.ocParameters = new ObservableCollection<WavesCustomParameter>();

            if(nIndex < _wcpCollection.Count)
            {
                wcp = _wcpCollection[nIndex];
            }

            return wcp;
        }

        /// <summary>
        /// Returns the first preset whose name compares equal under the current culture, along with
        /// its position; with no match it returns an empty preset and -1.
        /// </summary>
        public WavesCustomPreset FindPreset(String strName, out Int32 pnIndexFound)
        {
            Int32 nIndex = 0;
            WavesCustomPreset wcp = new WavesCustomPreset();
            wcp.bLabelsCount = 0;
            wcp.strPresetName = "";
            wcp.uParameterCount = 0;
            wcp.ocParameters = new ObservableCollection<WavesCustomParameter>();

            foreach (WavesCustomPreset p in _wcpCollection)
            {
                if (p.strPresetName.CompareTo(strName) == 0)
                {
                    pnIndexFound = nIndex;
                    return p;
                }
                nIndex++;
            }
            pnIndexFound = -1;

            return wcp;
        }

        public Int32 AddPreset(WavesCustomPreset newPreset)
        {
            Int32 nIndexFound = -1;
            // A name already present is not added; the existing preset's position is returned
            // instead.
            if (FindPreset(newPreset.strPresetName, out nIndexFound).strPresetName == "")
            {
                _wcpCollection.Add(newPreset);
                nIndexFound = _wcpCollection.IndexOf(newPreset);
                // The new preset becomes the selection in memory only; SetCurrentIndex or SaveAll
                // writes it to the registry.
                _currentIndex = nIndexFound;
            }
            return nIndexFound;
        }

        public Boolean DeletePreset(Int32 nIndex)
        {
            WavesCustomPreset wcp = GetPreset(nIndex);

            // Refuses factory slots, and refuses positions past the end because GetPreset returns
            // an empty name for them.
            if (nIndex >= _factoryPresetCount && wcp.strPresetName != "")
            {
                _wcpCollection.RemoveAt(nIndex);

                // A preset removed before the selection moves the selected one down by one.
                if (nIndex < _currentIndex)
                {
                    _currentIndex--;
                }

                // If the current preset is 5 and position 2 is deleted, it becomes 4; if the
                // selected last preset of six is deleted, 5 is clamped to 4; emptying the list
                // leaves -1.
                if (_currentIndex >= _wcpCollection.Count)
                {
                    _currentIndex = _wcpCollection.Count - 1;
                }

                return true;
            }

            return false;
        }

        public WavesCustomPreset GetCurrentPreset()
        {
            WavesCustomPreset wcp = new WavesCustomPreset();
            wcp.bLabelsCount = 0;
            wcp.strPresetName = "";
            wcp.uParameterCount = 0;
            wcp.ocParameters = new ObservableCollection<WavesCustomParameter>();

            if ((_currentIndex >= 0) && (_currentIndex < _wcpCollection.Count))
            {
                wcp = _wcpCollection[_currentIndex];
            }

            return wcp;
        }

        public void LoadFactory_Main(IntPtr wfx)
        {
            Byte[] p = new Byte[200];
            Char[] chArray = new Char[200];

            Int32 i;
            // Names are requested by index until PresetGetName returns false, so i ends as the
            // factory count.
            for (i = 0; _MaxxAudio.PresetGetName(wfx, p, 200, _outputMode, i, 0) == true; i++)
            {
                WavesCustomPreset newPreset = new WavesCustomPreset();
                newPreset.ocParameters = new ObservableCollection<WavesCustomParameter>();
                newPreset.strPresetName = "";            
                
                Int32 j;
                // The name is the bytes before the first zero; if no zero occurs within 200 bytes,
                // the name stays "".
                for (j = 0; j < 200; j++)
                {
                    chArray[j] = Convert.ToChar(p[j]);
                    if (chArray[j] == '\0')
                    {
                        String str = new String(chArray);
                        Int32 nLen = str.IndexOf('\0');
                        newPreset.strPresetName = str.Remove(nLen);
                        break;
                    }
                }

                for (j = 0; j < s_anMainPreset.Length; j++)
                {
                    WavesCustomParameter[] pwpp = new WavesCustomParameter[1];

                    if (j == 0)
                    {
                        pwpp[0].uParameterIndex = s_anMainPreset[j];
                        pwpp[0].uParameterValue = i;// Index in factory presets is SoundModes ie: SOUND_MODE param.
                    }
                    else
                    {
                        Double dValue = 0;
                        UInt32 uFactoryIndex = Convert.ToUInt32(s_anMainPreset[j]);
                        // The default arrives as a double; Convert.ToInt32 rounds to nearest with
                        // ties to even, so 2.5 becomes 2.
                        _MaxxAudio.PresetGetDefaultParameter(wfx, uFactoryIndex, out dValue, _outputMode, i);
                        pwpp[0].uParameterIndex = s_anMainPreset[j];
                        pwpp[0].uParameterValue = Convert.ToInt32(dValue);
                    }

                    newPreset.ocParameters.Add(pwpp[0]);
                }

                // j has reached s_anMainPreset.Length here, so each factory preset records 11
                // parameters.
                newPreset.uParameterCount = j;
                newPreset.bLabelsCount = 0; //No labels in main

                _wcpCollection.Add(newPreset);
            }

            _factoryPresetCount = i;
        }

        /// <summary>
        /// Repoints the selection at the value stored for the given output mode; each mode keeps
        /// its own selection.
        /// </summary>
        public void OutputModeUpdated(Int32 nOutputMode)
        {
            _outputMode = nOutputMode;
            Int32 nDefaultDevice = (Int32)(eWavesPresetType.PRESET_TYPE_MAIN) == _presetType ? _outputMode : 0;

            String strRegKey = String.Format("CurrentPreset{0},{1}", nDefaultDevice, _presetType);
            Object o;

            RegistryKey key = Registry.CurrentUser;
            using RegistryKey rk = key.OpenSubKey(_RegKey, true);

            o = rk.GetValue(strRegKey, -1);
            // A missing value gives -1; a stored value is taken as is, and GetCurrentPreset
            // returns an empty preset for any value outside the list.
            _currentIndex = Convert.ToInt32(o);

            if (_wcpCollection.Count > 0)
            {
                // A negative stored index falls back to the sound mode, which LoadFactory_Main
                // also uses as the factory preset's position.
                if (_currentIndex < 0)
                {
                    _currentIndex = _soundMode;
                }
            }
            else
            {
                _currentIndex = 0;
            }
        }

        /// <summary>
        /// Writes the index as a DWORD under the same value name that LoadAll and OutputModeUpdated
        /// read, so the value depends on the current output mode.
        /// </summary>
        public void SetCurrentIndex(Int32 nIndex)
        {
            _currentIndex = nIndex;
            Int32 nDefaultDevice = (Int32)(eWavesPresetType.PRESET_TYPE_MAIN) == _presetType ? _outputMode : 0;

            String strRegKey = String.Format("CurrentPreset{0},{1}", nDefaultDevice, _presetType);

            RegistryKey key = Registry.CurrentUser;
            RegistryKey rk = key.OpenSubKey(_RegKey, true);

            if (rk == null)
            {
                rk = key.CreateSubKey(_RegKey);
            }

            rk.SetValue(strRegKey, _currentIndex, RegistryValueKind.DWord);
            rk.Close();
        }

        public Int32 GetCurrentIndex()
        {
            return _currentIndex;
        }

        public void LoadPresetsFromRegistry(String strEntry, Boolean bLoadAsFactory)
        {
            Object o;
            RegistryKey key = Registry.CurrentUser;
            using RegistryKey rk = key.OpenSubKey(_RegKey, true);
            o = rk.GetValue(strEntry);
            // A missing value loads nothing; a blob shorter than 4 bytes or with a different
            // signature is ignored.
            if (o != null)
            {
                Int32 nBufferReadIndex = 0;
                Int32 n = 0;
                Byte[] bArray = (Byte[])o;
                if (bArray.Length < 4)
                {
                    return;
                }

                Char[] chSignature = new Char[4];
                for (n = 0; n < 4; n++)
                {
                    chSignature[n] = Convert.ToChar(bArray[n]);
                }

                if (chSignature[0] != 'F' || chSignature[1] != 'C' || chSignature[2] != 'P' || chSignature[3] != 'R')
                {
                    return;
                }

                nBufferReadIndex += 4;

                Byte nVersion = bArray[nBufferReadIndex];
                nBufferReadIndex += 1;
                // Number of presets that follow; each one is read in sequence from the running
                // position.
                Int32 nSize = BitConverter.ToInt32(bArray, nBufferReadIndex);
                nBufferReadIndex += 4;

                Char[] chName = new Char[60];
                for (Int32 i = 0; i < nSize; i++)
                {
                    n = 0;
                    WavesCustomPreset wcp = new WavesCustomPreset();
                    wcp.ocParameters = new ObservableCollection<WavesCustomParameter>();
                    // The terminator must fall within the first 60 bytes for the read position to
                    // move past the name.
                    for (n = 0; n < 60; n++)
                    {
                        chName[n] = Convert.ToChar(bArray[nBufferReadIndex + n]);
                        if (chName[n] == '\0')
                        {
                            String str = new String(chName);
                            Int32 nLen = str.IndexOf('\0');
                            wcp.strPresetName = str.Remove(nLen);
                            nBufferReadIndex = n + nBufferReadIndex + 1;    
                            break;
                        }
                    }

                    wcp.bLabelsCount = bArray[nBufferReadIndex];
                    nBufferReadIndex += 1;

                    // The stored count drives the loop below, which reads 8 bytes per parameter:
                    // the index, then the value.
                    wcp.uParameterCount = BitConverter.ToInt32(bArray, nBufferReadIndex);
                    nBufferReadIndex += 4;

                    for (n = 0; n < wcp.uParameterCount; n++)
                    {
                        WavesCustomParameter wcpp = new WavesCustomParameter();
                        wcpp.uParameterIndex = BitConverter.ToInt32(bArray, nBufferReadIndex);
                        nBufferReadIndex += 4;
                        wcpp.uParameterValue = BitConverter.ToInt32(bArray, nBufferReadIndex);
                        nBufferReadIndex += 4;
                        wcp.ocParameters.Add(wcpp);
                    }

                    _wcpCollection.Add(wcp);
                }
            }
        }
    }
}
