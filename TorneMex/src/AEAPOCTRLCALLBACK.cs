/*
 * Stdcall callback delegate taking a type code, a value and an opaque context pointer, returning
 * Int32.
 */
using System;
using System.Runtime.InteropServices;

namespace TorneMex
{
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate Int32 AEAPOCTRLCALLBACK(
        [In] Int32 iType,
        [In] Int32 iValue,
        [In] IntPtr lpContext);
}
