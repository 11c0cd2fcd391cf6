/*
 * Checks the base libraries one rule at a time: number format conversions, round trips through
 * ArrayWriter and ArrayReader, SI prefix formatting and parsing, and the ini loader. The tests
 * share no state except the global Ini configuration, which the last test replaces by loading its
 * own temporary file. That test deletes the file when it is done.
 */
using System;
using System.IO;
using Collections;
using CustomIO;
using NumberFormats;
using RALDAREN.App;
using RALDAREN.Math;
using Xunit;

namespace VisualAnalog.Tests
{
    // Rules of the base parts (004 RALDAREN, 011 DotNETRoutines, 007, 020 NumberFormats, 010 CustomIO).
    public class BasePartsTests
    {
        [Fact]
        public void NumberFormatsConvertBetweenFormatsThroughSigned()
        {
            // Signed −1 as 8-bit two's complement is 0xFF, which is 255.
            Assert.Equal(255, new Signed(8, typeof(TwosComplement)).Convert(-1));
            // In reverse, two's complement 255 read as signed is −1.
            Assert.Equal(-1, new TwosComplement(8, typeof(Signed)).Convert(255));
            // Two's complement 255 is signed −1; the 8-bit offset adds 128, giving 127.
            Assert.Equal(127, new TwosComplement(8, typeof(UnsignedOffset)).Convert(255));
            // Offset 255 is signed 127, two's complement 127, Gray 127 ^ 63 = 64; and back.
            Assert.Equal(64, new UnsignedOffset(8, typeof(GrayCode)).Convert(255));
            Assert.Equal(255, new GrayCode(8, typeof(UnsignedOffset)).Convert(64));
            // Here ConvertHex from Signed gives the decimal text "255", while HexConversion with
            // the "0x" prefix gives "0x80" for 128.
            Assert.Equal(new[] { "255", "0x80" }, new[] { new Signed(8, typeof(TwosComplement)).ConvertHex(-1), new HexConversion().ConvertHex(128, "0x") });
        }

        [Fact]
        public void ArrayWriterAndReaderRoundTrip()
        {
            double[] values = new double[1500];
            for (int i = 0; i < values.Length; i++) values[i] = i - 700.25;
            long[] codes = { -1, 0, 255, 4096 };
            // 1500 fractional values, negative and positive, must come back exactly as written.
            Assert.Equal(values, RoundTrip(w => w.Write(values), r => r.ReadDouble()));
            Assert.Equal(new double[] { -1, 0, 255, 4096 }, RoundTrip(w => w.Write(new double[] { -1, 0, 255, 4096 }, (IHexConversion)new HexConversion()), r => r.ReadDouble((IHexConversion)new HexConversion())));
            // The codes include −1 and 4096, so the reader must keep the sign and values wider
            // than 8 bits.
            Assert.Equal(codes, RoundTrip(w => w.Write(codes, true, null), r => r.ReadLong(16, null)));
        }

        /// <summary>
        /// Writes into one memory stream, flushes so buffered bytes reach it, then reads from a
        /// fresh stream over the bytes, which starts at position 0.
        /// </summary>
        static T RoundTrip<T>(Action<ArrayWriter> write, Func<ArrayReader, T> read)
        {
            MemoryStream ms = new MemoryStream();
            ArrayWriter w = new ArrayWriter(ms);
            write(w);
            w.Flush();
            return read(new ArrayReader(new MemoryStream(ms.ToArray())));
        }

        [Fact]
        public void SIFormatsWithPrefixAndUnit()
        {
            SI.PrefixFormatProvider volts = new SI.PrefixFormatProvider(SI.Units.V_volt);
            // "Sk" forces the kilo prefix: 1500 V is 1.50 kV with F2.
            Assert.Equal("1.50 kV", string.Format(volts, "{0:F2Sk}", 1500.0));
            // "S*" picks the prefix from the magnitude: 4.7e6 is 4.7 MV.
            Assert.Equal("4.7 MV", string.Format(volts, "{0:F1S*}", 4.7e6));
            // Lowercase "sm" scales into milli but writes no prefix or unit: 0.0025 gives "2.5".
            Assert.Equal("2.5", string.Format(volts, "{0:F1sm}", 0.0025));
            // The symbols between milli and kilo, both ends included and ascending, with "" for no
            // prefix.
            Assert.Equal(new[] { "m", "c", "d", "", "da", "h", "k" }, SI.GetPrefixSymbols(SI.Prefixes.m_milli, SI.Prefixes.k_kilo));
        }

        [Fact]
        public void SIParsesPrefixedValues()
        {
            SI.PrefixFormatProvider volts = new SI.PrefixFormatProvider(SI.Units.V_volt);
            Assert.Equal(4700.0, (double)volts.Unformat("4.7 kV"), 6);
            // The prefix is given apart from the text: "Sm" applied to 4.7 gives 0.0047.
            Assert.Equal(0.0047, (double)volts.Unformat("Sm", "4.7"), 9);
            // Text that is not a number comes back unchanged as the string.
            Assert.Equal("volts", volts.Unformat("volts"));
        }

        [Fact]
        public void IniReadsObjectsFeaturesAndLoadsConfiguredTypes()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<configuration><object name='main_form'><feature name='internal' enabled='false'/><feature name='log_window'/></object>" +
                "<object_list name='component_list' rev_level='Rev2'><object name='Desc' assembly='" + typeof(RALDAREN.IDescription).Assembly.Location +
                "' type='RALDAREN.Strings.Description'/></object_list></configuration>");
            Assert.True(Ini.Load(file));
            IniObject main = Ini.Config.ConfigObject("main_form");
            Assert.False(main.ConfigFeature("internal").Enabled);
            Assert.True(main.ConfigFeature("log_window").Enabled);
            // A feature the object does not list returns null.
            Assert.Null(main.ConfigFeature("update"));
            IniObjectList list = Ini.Config.ConfigObjectList("component_list");
            Assert.Equal("Rev2", list.SourceElement.GetAttribute("rev_level"));
            // LoadObject builds the configured type from its assembly path, passing "x" to it, and
            // that becomes the object's Name here.
            Assert.Equal("x", ((RALDAREN.IDescription)list.ConfigObject("Desc").LoadObject("x")).Name);
            File.WriteAllText(file, "<other/>");
            // A file without a configuration root makes Load return false and leaves Loaded false.
            Assert.False(Ini.Load(file) || Ini.Loaded);
            File.Delete(file);
        }
    }
}
