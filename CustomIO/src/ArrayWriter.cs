/*
 * Writes arrays as text, one element per line, which is the layout ArrayReader reads back. Each
 * overload walks the array in order and calls WriteLine with the element or a converted form of
 * it. The integer overloads that take a convertToHex flag and an encryptor first let the encryptor
 * change the caller's array in place. They then write either decimal numerals or lowercase hex
 * digits with no prefix, the form that ArrayReader's base 16 overloads parse. Narrow and unsigned
 * types are widened before hex conversion so that the digits keep the value's meaning.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Text;
using NumberFormats;
using ElementEncryptor = CustomIO.Encryption.ElementEncryptor;

namespace CustomIO
{
    /// <summary>
    /// Inherits StreamWriter, so output is buffered and reaches the stream only on Flush, Close or
    /// Dispose.
    /// </summary>
    public class ArrayWriter : StreamWriter
    {

        /// <summary>
        /// FileMode.Create truncates an existing file or makes a new one. FileShare.ReadWrite lets
        /// other handles open the file while it is being written.
        /// </summary>
        public ArrayWriter(string filename) : 
            base(new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
        { }

        /// <summary>
        /// When append is true, existing content is kept and new lines go at its end. When it is
        /// false, this behaves like the single-argument constructor.
        /// </summary>
        public ArrayWriter(string filename, bool append) :
            base(new FileStream(filename, append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
        { }

        public ArrayWriter(string filename, Encoding encoding) : 
            base(new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite), encoding)
        { }

        public ArrayWriter(Stream output) : base(output)
        { }

        public ArrayWriter(Stream output, Encoding encoding) : base(output, encoding)
        { }

        public void Write(double[] values)
        {
            for (int i = 0; i <= values.Length - 1; i++)
            {
                WriteLine(values[i]);
            }
        }

        public void Write(double[] values, INumberConversion conv)
        {
            for (int i = 0; i <= values.Length - 1; i++)
            {
                // Each value goes through conv first, and whatever Convert returns is what gets
                // written.
                WriteLine(conv.Convert(values[i]));
            }
        }

        public void Write(double[] values, IHexConversion conv)
        {
            for (int i = 0; i <= values.Length - 1; i++)
            {
                WriteLine(conv.ConvertHex(values[i]));
            }
        }

        public void Write(float[] values)
        {
            for (int i = 0; i <= values.Length - 1; i++)
            {
                WriteLine(values[i]);
            }
        }

        public void Write(decimal[] values)
        {
            for (int i = 0; i <= values.Length - 1; i++)
            {
                WriteLine(values[i]);
            }
        }

        public void Write(byte[] values)
        {
            // No hex and no encryptor, so each byte is written as a decimal numeral such as 200.
            Write(values, false, null);
        }

        public void Write(byte[] values, bool convertToHex, ElementEncryptor encryptor)
        {
            // The encryptor runs on values itself, so after this call the caller's array holds the
            // encrypted elements, not only the output.
            if ((encryptor != null))
            {
                encryptor(values);
            }
            if (convertToHex == true)
            {
                for (int i = 0; i <= values.Length - 1; i++)
                {
                    // Convert.ToString(byte, 16) gives lowercase digits without leading zeros, so
                    // 10 becomes "a" and 255 becomes "ff".
                    WriteLine(Convert.ToString(values[i], 16));
                }
            }
            else
            {
                for (int i = 0; i <= values.Length - 1; i++)
                {
                    WriteLine(Convert.ToInt32(values[i]));
                }
            }
        }


        public void Write(short[] values)
        {
            Write(values, false, null);
        }

        public void Write(short[] values, bool convertToHex, ElementEncryptor encryptor)
        {
            if ((encryptor != null))
            {
                encryptor(values);
            }
            if (convertToHex == true)
            {
                for (int i = 0; i <= values.Length - 1; i++)
                {
                    // Convert.ToString(short, 16) writes the 16-bit two's complement pattern for
                    // negatives. So -1 becomes "ffff", which ArrayReader.ReadShort with base 16
                    // turns back into -1.
                    WriteLine(Convert.ToString(values[i], 16));
                }
            }
            else
            {
                for (int i = 0; i <= values.Length - 1; i++)
                {
                    WriteLine(Convert.ToInt32(values[i]));
                }
            }
        }

        public void Write(int[] values)
        {
            Write(values, false, null);
        }

        public void Write(int[] values, bool convertToHex, ElementEncryptor encryptor)
        {
            if ((encryptor != null))
            {
                encryptor(values);
            }
            if (convertToHex == true)
            {
                for (int i = 0; i <= values.Length - 1; i++)
                {
                    // Negative ints come out as eight hex digits, so -1 is written as "ffffffff".
                    WriteLine(Convert.ToString(values[i], 16));
                }
            }
            else
            {
                for (int i = 0; i <= values.Length - 1; i++)
                {
                    WriteLine(values[i]);
                }
            }       
        }

        public void Write(long[] values)
        {
            Write(values, false, null);
        }

        public void Write(long[] values, bool convertToHex, ElementEncryptor encryptor)
        {
            if ((encryptor != null))
            {
                encryptor(values);
            }
            if (convertToHex == true)
            {
                for (int i = 0; i <= values.Length - 1; i++)
                {
                    // Negative longs come out as sixteen hex digits, so -1 is written as sixteen f
                    // digits.
                    WriteLine(Convert.ToString(values[i], 16));
                }
            }
            else
            {
                for (int i = 0; i <= values.Length - 1; i++)
                {
                    WriteLine(values[i]);
                }
            }      
        }

        public void Write(string[] values)
        {
            for (int i = 0; i <= values.Length - 1; i++)
            {
                WriteLine(values[i]);
            }
        }

        /// <summary>
        /// Each bool is written as the text True or False.
        /// </summary>
        public void Write(bool[] values)
        {
            for (int i = 0; i <= values.Length - 1; i++)
            {
                WriteLine(values[i]);
            }
        }

        [CLSCompliant(false)]
        public void Write(sbyte[] values)
        {
            for (int i = 0; i <= values.Length - 1; i++)
            {
                // Widened to int so that negative values keep their sign, so -5 is written as -5.
                WriteLine(Convert.ToInt32(values[i]));
            }
        }

        [CLSCompliant(false)]
        public void Write(sbyte[] values, bool convertToHex, ElementEncryptor encryptor)
        {
            if ((encryptor != null))
            {
                encryptor(values);
            }
            if (convertToHex == true)
            {
                for (int i = 0; i <= values.Length - 1; i++)
                {
                    // Convert.ToString has no base form for sbyte, so the value is widened to
                    // short first. As a result -1 becomes "ffff" and 127 becomes "7f".
                    WriteLine(Convert.ToString(Convert.ToInt16(values[i]), 16));
                }
            }
            else
            {
                for (int i = 0; i <= values.Length - 1; i++)
                {
                    WriteLine(Convert.ToInt32(values[i]));
                }
            }     
        }

        [CLSCompliant(false)]
        public void Write(ushort[] values)
        {
            for (int i = 0; i <= values.Length - 1; i++)
            {
                WriteLine(Convert.ToInt32(values[i]));
            }
        }

        [CLSCompliant(false)]
        public void Write(ushort[] values, bool convertToHex, ElementEncryptor encryptor)
        {
            if ((encryptor != null))
            {
                encryptor(values);
            }
            if (convertToHex == true)
            {
                for (int i = 0; i <= values.Length - 1; i++)
                {
                    // Widened to int so that values above 32767 stay positive. For example, 65535
                    // becomes "ffff".
                    WriteLine(Convert.ToString(Convert.ToInt32(values[i]), 16));
                }
            }
            else
            {
                for (int i = 0; i <= values.Length - 1; i++)
                {
                    WriteLine(Convert.ToInt32(values[i]));
                }
            }      
        }

        [CLSCompliant(false)]
        public void Write(uint[] values)
        {
            for (int i = 0; i <= values.Length - 1; i++)
            {
                WriteLine(values[i]);
            }
        }

        [CLSCompliant(false)]
        public void Write(uint[] values, bool convertToHex, ElementEncryptor encryptor)
        {
            if ((encryptor != null))
            {
                encryptor(values);
            }
            if (convertToHex == true)
            {
                for (int i = 0; i <= values.Length - 1; i++)
                {
                    // Convert.ToString has no base form for uint, so the value goes through long,
                    // which holds every uint. For example, 3000000000 becomes "b2d05e00".
                    WriteLine(Convert.ToString(Convert.ToInt64(values[i]), 16));
                }
            }
            else
            {
                for (int i = 0; i <= values.Length - 1; i++)
                {
                    WriteLine(values[i]);
                }
            }   
        }

        [CLSCompliant(false)]
        public void Write(ulong[] values)
        {
            for (int i = 0; i <= values.Length - 1; i++)
            {
                WriteLine(values[i]);
            }
        }

        /// <summary>
        /// Convert.ToString has no base form for ulong, and this overload writes decimal only.
        /// </summary>
        [CLSCompliant(false)]
        public void Write(ulong[] values, ElementEncryptor encryptor)
        {
            if ((encryptor != null))
            {
                encryptor(values);
            }
            for (int i = 0; i <= values.Length - 1; i++)
            {
                WriteLine(values[i]);
            }
        }
    }
}
