/*
 * Holds an unsigned bit pattern of a given width in a long and masks stored values to that width.
 * Single bits and fields are read as new, narrower vectors and written back through the two
 * indexers, which change only the selected bits. Implicit conversions to and from byte, ushort,
 * int, uint and bool let vectors mix with plain numbers. Equality compares values only.
 */
using System;

namespace DortaTor.Common {
    /// <summary>
    /// A register value of a fixed width whose bits and bit fields can be read and written.
    /// Bit 0 is the least significant bit; a field [hi, lo] holds bits hi down to lo.
    /// </summary>
    public class BitVector : IFormattable {
        private int _width;
        private long _value;

        public BitVector(int width) : this(width, 0) {
        }

        public BitVector(int width, long value) {
            _width = width;
            // Masking drops bits above the width: width 4 with value 0x1F keeps 0xF, and an int -1
            // converted at width 32 becomes 0xFFFFFFFF.
            _value = value & _Mask(width);
        }

        public BitVector(byte[] bytes) : this(bytes.Length * 8, 0) {
            for (int i = 0; i < bytes.Length; i++) {
                // Bytes are little-endian: {0x34, 0x12} gives width 16 and value 0x1234.
                _value |= (long)bytes[i] << (8 * i);
            }
        }

        public int Width {
            get { return _width; }
        }

        public ushort Data {
            get { return (ushort)_value; }
            set { _value = value & _Mask(_width); }
        }

        public BitVector this[int bit] {
            get { return this[bit, bit]; }
            set { this[bit, bit] = value; }
        }

        public BitVector this[int hi, int lo] {
            // The constructor masks the shifted value, so [7, 4] of 0xA5 is a width-4 vector
            // holding 0xA.
            get { return new BitVector(hi - lo + 1, _value >> lo); }
            set {
                long mask = _Mask(hi - lo + 1) << lo;
                // Worked case with width 8, value 0xAA and [3, 0] = 5: the mask is 0x0F, and (0xAA
                // & ~0x0F) | 0x05 gives 0xA5. Bits of the assigned value above the field are cut
                // off by the mask.
                _value = ((_value & ~mask) | ((value._value << lo) & mask)) & _Mask(_width);
            }
        }

        private static long _Mask(int width) {
            // C# uses only the low six bits of a long shift count, so a shift by 64 would not give
            // a full mask; widths of 64 and up take all ones instead.
            return width >= 64 ? -1L : (1L << width) - 1;
        }

        public static int Parse(string text, int radix) {
            return Convert.ToInt32(text.Trim(), radix);
        }

        public static implicit operator BitVector(byte value) {
            return new BitVector(8, value);
        }

        public static implicit operator BitVector(ushort value) {
            return new BitVector(16, value);
        }

        public static implicit operator BitVector(int value) {
            return new BitVector(32, value);
        }

        public static implicit operator BitVector(uint value) {
            return new BitVector(32, value);
        }

        public static implicit operator BitVector(bool value) {
            return new BitVector(1, value ? 1 : 0);
        }

        public static implicit operator byte(BitVector value) {
            return (byte)value._value;
        }

        public static implicit operator ushort(BitVector value) {
            return (ushort)value._value;
        }

        public static implicit operator int(BitVector value) {
            return (int)value._value;
        }

        public static explicit operator ulong(BitVector value) {
            return (ulong)value._value;
        }

        public static explicit operator bool(BitVector value) {
            return value._value != 0;
        }

        public static bool operator ==(BitVector a, BitVector b) {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) {
                return ReferenceEquals(a, b);
            }
            // Width is not compared, so an 8-bit and a 16-bit vector both holding 5 are equal.
            // GetHashCode agrees by hashing the value alone.
            return a._value == b._value;
        }

        public static bool operator !=(BitVector a, BitVector b) {
            return !(a == b);
        }

        public override bool Equals(object obj) {
            return obj is BitVector && this == (BitVector)obj;
        }

        public override int GetHashCode() {
            return _value.GetHashCode();
        }

        public override string ToString() {
            // The binary digits are padded to the width, so width 8 with value 5 gives "00000101".
            return Convert.ToString(_value, 2).PadLeft(_width, '0');
        }

        public string ToString(string format, IFormatProvider provider) {
            // A null or empty format gives the padded binary form. Any other format, such as "X",
            // is applied to the underlying long.
            return string.IsNullOrEmpty(format) ? ToString() : _value.ToString(format, provider);
        }
    }
}
