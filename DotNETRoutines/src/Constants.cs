/*
 * Holds enums for bit-limiting modes, frequency and time unit scales, number formats and window
 * types. It also has display-text ToString overloads and SelectBitLim, which builds a
 * BitLimConstants value from three flags. SelectBitLim and the BitLimConstants ToString overload
 * both depend on the declared order of the bit-limiting members.
 */
using System;

namespace DotNETRoutines
{
    public class Constants
    {
        /// <summary>
        /// Members run from 0 to 7 in declaration order, so bit 2 means unsigned, bit 1 means
        /// wrapped and bit 0 means truncated; SelectBitLim builds values by that rule.
        /// </summary>
        public enum BitLimConstants
        {
            scr,
            sct,
            swr,
            swt,
            ucr,
            uct,
            uwr,
            uwt
        }

        public enum FreqUnits
        {
            Hz = 1,
            kHz = 0x3e8,
            MHz = 0xf4240,
            GHz = 0x3b9aca00
        }

        public enum NumberFormats
        {
            TwosComplement,
            OffsetBinary
        }

        /// <summary>
        /// Backed by long because ps, a million million, is beyond the int range; each value is how
        /// many of that unit make one second.
        /// </summary>
        public enum TimeUnits : long
        {
            s = 1L,
            ms = 0x3e8L,
            us = 0xf4240L,
            ns = 0x3b9aca00L,
            ps = 0xe8d4a51000L
        }

        public enum WindowConstants
        {
            wndNone,
            wndBH4,
            wndHanning
        }

        /// <summary>
        /// Any value other than wndBH4 or wndHanning gives "None", including wndNone and
        /// out-of-range casts.
        /// </summary>
        public static string ToString(WindowConstants Value)
        {
            WindowConstants constants = Value;
            if (constants != WindowConstants.wndBH4)
            {
                if (constants == WindowConstants.wndHanning)
                {
                    return "Hanning";
                }
                return "None";
            }
            return "Blackman-Harris";
        }

        public static string ToString(NumberFormats Value)
        {
            if (Value == NumberFormats.OffsetBinary)
            {
                return "Offset Binary";
            }
            return "Two's Complement";
        }

        public static string ToString(BitLimConstants Value)
        {
            switch (Value)
            {
                case BitLimConstants.scr:
                    return "Signed, Clipped, Rounded";

                case BitLimConstants.sct:
                    return "Signed, Clipped, Truncated";

                case BitLimConstants.swr:
                    return "Signed, Wrapped, Rounded";

                case BitLimConstants.swt:
                    return "Signed, Wrapped, Truncated";

                case BitLimConstants.ucr:
                    return "Unsigned, Clipped, Rounded";

                case BitLimConstants.uct:
                    return "Unsigned, Clipped, Truncated";

                case BitLimConstants.uwr:
                    return "Unsigned, Wrapped, Rounded";
            }
            // Reached for uwt and for any value outside 0 to 7.
            return "Unsigned, Wrapped, Truncated";
        }

        public static BitLimConstants SelectBitLim(bool Unsigned, bool Wrapped, bool Truncated)
        {
            // Convert.ToInt16 of a bool yields 0 or 1, so Math.Abs leaves it unchanged. Example:
            // Unsigned true, Wrapped false and Truncated true give 4 | 0 | 1 = 5, which is uct.
            return (BitLimConstants)(((System.Math.Abs((short)Convert.ToInt16(Unsigned)) * 4) | (System.Math.Abs((short)Convert.ToInt16(Wrapped)) * 2)) | System.Math.Abs((short)Convert.ToInt16(Truncated)));
        }
    }
}
