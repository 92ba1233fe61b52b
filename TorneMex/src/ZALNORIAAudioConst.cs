/*
 * Defines bit flags for speaker positions, one bit each from 0x1 to 0x800 so they can be ORed into
 * one channel mask, plus a channel-count constant of 8.
 */
namespace TorneMex
{
    public class ZALNORIAAudioConst
    {
        public const uint SPK_MAP_LEFT = 0x1;
        public const uint SPK_MAP_RIGHT = 0x2;
        public const uint SPK_MAP_CENT = 0x4;
        public const uint SPK_MAP_LFE = 0x8;
        public const uint SPK_MAP_LBACK = 0x10;
        public const uint SPK_MAP_RBACK = 0x20;
        public const uint SPK_MAP_LWIDE = 0x40;
        public const uint SPK_MAP_RWIDE = 0x80;
        public const uint SPK_MAP_LSIDE = 0x100;
        public const uint SPK_MAP_RSIDE = 0x200;
        public const uint SPK_MAP_LHP = 0x400;
        public const uint SPK_MAP_RHP = 0x800;
        public const uint MAXCHAN = 8;
    }
}
