/*
 * Parses a text stream holding one number per line into a typed array, growing a buffer as lines
 * arrive and trimming it to the count read. The double readers share one loop that takes a
 * per-line converter. Two of them store the caller's conversion object in a field for the length
 * of the call so that the converter can reach it. The integer readers each repeat the same loop,
 * parse in a chosen base, and then pass the finished array to an optional encryptor, which works
 * on that array in place. Because the class is a StreamReader, each call consumes the rest of the
 * stream from the current position.
 */
using System;
using System.IO;
using System.Text;
using NumberFormats;
using ElementEncryptor = CustomIO.Encryption.ElementEncryptor;

namespace CustomIO
{
    //** ArrayReader Object - reads an array of numbers from an ASCII text file, can apply optional conversions
    //**
    //**   ArrayReader Members
    //**      [double[] - ReadDouble()] - Reads double types with no conversion.
    //**      [double[] - ReadDouble(INumberConversion Conv)] - Reads double types with an INumberConversion conversion INumberConversion Convert(Value).
    //**      [double[] - ReadDouble(IHexConversion Conv)] - Reads double types with a IHexConversion conversion IHexConversion ConvertHex(string HexValue).
    //**      [long[] - ReadLong()] - Reads long integer types with no conversion.
    //**      [long[] - ReadLong(int fromBase, ElementEncryptor encryptor)] - Reads long integer types in the given base, See: System.Convert.ToInt64(string Value, int FromBase).
    //**      [int[] - ReadInteger()] - Reads integer types with no conversion, See: System.Convert.ToInt32().
    //**      [int[] - ReadInteger(int fromBase, ElementEncryptor encryptor)] - Reads integer types in the given base, See: System.Convert.ToInt32(string Value, int FromBase)
    //**      [short[] - ReadShort()] - Reads short integer types with no conversion.
    //**      [short[] - ReadShort(int fromBase, ElementEncryptor encryptor)] - Reads short types in the given base, See: System.Convert.ToInt16(string Value, int FromBase).
    //**      [byte[] - ReadByte()] - Reads byte types with no conversion.
    //**      [byte[] - ReadByte(int fromBase, ElementEncryptor encryptor)] - Reads byte types in the given base, See: System.Convert.ToByte(string Value, int FromBase).
    //**      [ushort[] - ReadUShort()] - Reads unsighted short integer types with no conversion.
    //**      [ushort[] - ReadUShort(int fromBase, ElementEncryptor encryptor)] - Reads unsigned short integer types in the given base, See: System.Convert.ToUInt16(string Value, int FromBase).
    //**      An encryptor, if given, is applied to the array after it has been read.


    public class ArrayReader : StreamReader
    {
        /// <summary>
        /// Starting capacity of every result buffer. It doubles when full, so 1500 lines grow it
        /// once to 2048, and the final trim brings it back to 1500.
        /// </summary>
        const int INIT_SIZE = 1024;
        /// <summary>
        /// Set only while ReadDouble(IHexConversion) runs and reset to null afterwards, so
        /// ConvertHex can be used only inside that call.
        /// </summary>
        IHexConversion mHexConv;
        /// <summary>
        /// Set only while ReadDouble(INumberConversion) runs and reset to null afterwards, so
        /// ConvertNum can be used only inside that call.
        /// </summary>
        INumberConversion mNumConv;

        /// <summary>
        /// Opens an existing file for reading. FileMode.Open throws if the file is absent, and
        /// FileShare.ReadWrite lets other handles keep writing to the file while it is read.
        /// </summary>
        public ArrayReader(string filename) : 
            base(new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        { }

        public ArrayReader(string filename, Encoding encoding) : 
            base(new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), encoding)
        { }

        public ArrayReader(Stream input) : base(input)
        { }

        public ArrayReader(Stream input, Encoding encoding) : base(input, encoding)
        { }

        /// <summary>
        /// Turns one trimmed line into a double, so a single loop can serve all three ReadDouble
        /// overloads.
        /// </summary>
        delegate double DlgConvert(string Value);

        private double ConvertVal(string Value)
        {
            return Convert.ToDouble(Value);
        }

        private double ConvertNum(string Value)
        {
            // Parses first and then passes the number through the stored INumberConversion, so
            // mNumConv must already be set.
            return mNumConv.Convert(Convert.ToDouble(Value));
        }

        private double ConvertHex(string Value)
        {
            // Receives the raw trimmed text unparsed, so the hex conversion does all of the
            // parsing itself.
            return mHexConv.ConvertHex(Value);
        }

        private double[] ReadDouble(DlgConvert DlgConv)
        {
            double[] Ret;
            long i = 0;
            Ret = new double[INIT_SIZE];
            // Peek returns -1 only at the end of the stream, so the loop runs once per remaining
            // line, including a last line that has no newline.
            while (Peek() > -1)
            {
                if (i == Ret.Length)
                {
                    System.Array.Resize(ref Ret, Ret.Length * 2);
                }
                // Trim removes spaces and tabs around the value, so padded columns still parse.
                Ret[Convert.ToInt32(i)] = DlgConv(ReadLine().Trim());
                i += 1;
            }
            if (i < Ret.Length)
            {
                // i-1+1 equals i, so the array ends up exactly as long as the number of lines
                // read. With no lines it becomes empty.
                System.Array.Resize(ref Ret, Convert.ToInt32(i-1) + 1);
            }
            return Ret;            
        }

        public double[] ReadDouble()
        {
            return ReadDouble(ConvertVal);
        }

        public double[] ReadDouble(INumberConversion Conv)
        {
            double[] Ret;
            // The field must be set before the shared loop runs because ConvertNum reads it, and
            // it is cleared afterwards.
            mNumConv = Conv;
            Ret = ReadDouble(ConvertNum);
            mNumConv = null;
            return Ret;
        }

        public double[] ReadDouble(IHexConversion Conv)
        {
            double[] Ret;
            mHexConv = Conv;
            Ret = ReadDouble(ConvertHex);
            mHexConv = null;
            return Ret;
        }

        public long[] ReadLong()
        {
            // Base 10 and no encryptor means plain decimal text, with the array returned exactly
            // as parsed.
            return ReadLong(10, null);
        }

        /// <summary>
        /// fromBase must be 2, 8, 10 or 16, or Convert.ToInt64 throws ArgumentException. In base 16
        /// the text is read as a two's complement bit pattern, so sixteen f digits give -1.
        /// </summary>
        public long[] ReadLong(int fromBase, ElementEncryptor encryptor)
        {
            long[] Ret;
            int i = 0;
            Ret = new long[INIT_SIZE];
            while (!EndOfStream)
            {
                if (i == Ret.Length)
                {
                    System.Array.Resize(ref Ret, Ret.Length * 2);
                }
                // i++ stores at the current count and then advances it, so after the loop i equals
                // the number of lines read.
                Ret[i++] = Convert.ToInt64(ReadLine().Trim(), fromBase);
            }
            if (i < Ret.Length)
            {
                System.Array.Resize(ref Ret, i);
            }
            // The encryptor receives the trimmed array, so it sees exactly i elements. It returns
            // nothing, so its only effect is what it changes in Ret itself.
            if (encryptor != null)
            {
                encryptor(Ret);
            }
            return Ret;
        }

        public int[] ReadInteger()
        {
            return ReadInteger(10, null);
        }

        public int[] ReadInteger(int fromBase, ElementEncryptor encryptor)
        {
            int[] Ret;
            int i = 0;
            Ret = new int[INIT_SIZE];
            while (!EndOfStream)
            {
                if (i == Ret.Length)
                {
                    System.Array.Resize(ref Ret, Ret.Length * 2);
                }
                // In base 16, "ffffffff" yields -1, which matches what ArrayWriter writes for -1
                // in hex.
                Ret[i++] = Convert.ToInt32(ReadLine().Trim(), fromBase);
            }
            if (i < Ret.Length)
            {
                System.Array.Resize(ref Ret, i);
            }
            if (encryptor != null)
            {
                encryptor(Ret);
            }
            return Ret;
        }

        public short[] ReadShort()
        {
            return ReadShort(10, null);
        }

        public short[] ReadShort(int fromBase, ElementEncryptor encryptor)
        {
            short[] Ret;
            int i = 0;
            Ret = new short[INIT_SIZE];
            while (!EndOfStream)
            {
                if (i == Ret.Length)
                {
                    System.Array.Resize(ref Ret, Ret.Length * 2);
                }
                // In base 10, a value outside -32768 to 32767 throws OverflowException and ends
                // the read.
                Ret[i++] = Convert.ToInt16(ReadLine().Trim(), fromBase);
            }
            if (i < Ret.Length)
            {
                System.Array.Resize(ref Ret, i);
            }
            if (encryptor != null)
            {
                encryptor(Ret);
            }
            return Ret;
        }

        public byte[] ReadByte()
        {
            return ReadByte(10, null);
        }

        public byte[] ReadByte(int fromBase, ElementEncryptor encryptor)
        {
            byte[] Ret;
            int i = 0;
            Ret = new byte[INIT_SIZE];
            while (!EndOfStream)
            {
                if (i == Ret.Length)
                {
                    System.Array.Resize(ref Ret, Ret.Length * 2);
                }
                // In base 10 the text must be 0 to 255. In base 16, "ff" gives 255.
                Ret[i++] = Convert.ToByte(ReadLine().Trim(), fromBase);
            }
            if (i < Ret.Length)
            {
                System.Array.Resize(ref Ret, i);
            }
            if (encryptor != null)
            {
                encryptor(Ret);
            }
            return Ret;
        }

        public ushort[] ReadUShort()
        {
            return ReadUShort(10, null);
        }

        public ushort[] ReadUShort(int fromBase, ElementEncryptor encryptor)
        {
            ushort[] Ret;
            int i = 0;
            Ret = new ushort[INIT_SIZE];
            while (!EndOfStream)
            {
                if (i == Ret.Length)
                {
                    System.Array.Resize(ref Ret, Ret.Length * 2);
                }
                // In base 16 this accepts values up to "ffff", which is 65535.
                Ret[i++] = Convert.ToUInt16(ReadLine().Trim(), fromBase);
            }
            if (i < Ret.Length)
            {
                System.Array.Resize(ref Ret, i);
            }
            if (encryptor != null)
            {
                encryptor(Ret);
            }
            return Ret;
        }
    }
}
