/*
 * Declares the COM contract for the surround effect of one device. A content is made active with
 * SetContent, each content keeps its own tech, and every level and flag is read or written for one
 * content, tech and set. s picks the storage scope and hDevice the device. Without PreserveSig, a
 * failing HRESULT from any method here is thrown as a COMException instead of being returned.
 */
using System.Runtime.InteropServices;

namespace TorneMex.Interfaces;

/// <summary>
/// Settings of the surround effect of one device. Levels are kept per content, tech and
/// headphone set (isHeadphone 1) or speaker set (0).
/// </summary>
[ComImport]
[Guid("E4ED5BAC-45D5-4A32-89E4-D4C40ABB01FE")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface ISRSCtrl
{
    /// <summary>
    /// key names which flag of the given content, tech and set is read, so two keys under the same
    /// content, tech and set are separate values.
    /// </summary>
    int GetEnable(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, string key, out uint value);

    int SetEnable(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, string key, uint value);

    int GetContent(ZALNORIA_eSkpiStorageSettings s, int hDevice, out uint content);

    int SetContent(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content);

    /// <summary>
    /// The tech is read for the content passed, which need not be the active one.
    /// </summary>
    int GetTech(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, out SRStechT tech);

    int SetTech(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech);

    /// <summary>
    /// Takes no content, tech or set, so the mode applies to the device as a whole.
    /// </summary>
    int SetSpeakerMode(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint mode);

    int SetSRSdword(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, string key, uint value);

    /// <summary>
    /// Each level from here on has a Get and Set pair taking the same content, tech and set, so a
    /// Set only changes what the matching Get reads for those three.
    /// </summary>
    int GetBassLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, out uint value);

    int SetBassLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, uint value);

    int GetBassSize(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, out uint value);

    int SetBassSize(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, uint value);

    int GetDefinitionLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, out uint value);

    int SetDefinitionLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, uint value);

    int GetCenterLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, out uint value);

    int SetCenterLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, uint value);

    int GetSpaceLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, out uint value);

    int SetSpaceLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, uint value);

    int GetFocusLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, out uint value);

    int SetFocusLevel(ZALNORIA_eSkpiStorageSettings s, int hDevice, uint content, SRStechT tech, uint isHeadphone, uint value);
}
