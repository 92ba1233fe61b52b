/*
 * Lays out one media parameter for marshaling: its type, supported curve flags, minimum, maximum
 * and neutral values, and two strings each marshaled inline as a fixed 32-character buffer.
 */
using System.Runtime.InteropServices;

namespace TorneMex.Dmo;

internal struct MediaParamInfo
{
    private MediaParamType mpType;

    private MediaParamCurveType mopCaps;

    private float mpdMinValue;

    private float mpdMaxValue;

    private float mpdNeutralValue;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    private string szUnitText;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    private string szLabel;
}
