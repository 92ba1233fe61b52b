/*
 * Declares an IUnknown COM interface whose first three methods connect or disconnect a device
 * handle and fetch FFT data between two frequencies into an untyped object.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TorneMex.Interfaces;

[ComImport]
[Guid("9EA75075-57E3-4DCE-AACC-B87637142867")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IAnalysis
{
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int Connect(int hDevice);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int Disconnect(int hDevice);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int GetFFT(int hDevice, float fLoFreqHz, float fHiFreqHz, uint numBand, out object theFFT);

    /// <summary>
    /// Each parameterless member still takes one vtable slot in declaration order, so the order
    /// must stay fixed.
    /// </summary>
    int SetFFTSize();

    int GetFFTSize();

    int SetFFT_Display_Type();

    int GetFFT_Display_Type();
}
