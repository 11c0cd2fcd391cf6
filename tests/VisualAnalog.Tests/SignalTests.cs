/*
 * Checks the signal helpers at fixed points. These are aliasing and frequency/bin mapping for real
 * and complex spectra, conversions between number formats and word layouts, and histogram
 * ordering. It also checks the capture flow of DataCaptureBase through a two-source subclass that
 * logs its calls and fills each signal with its own key. The capture test relies on call order:
 * headers are added first, then CaptureSignalData or Histogram.FormatData runs over them.
 */
using System;
using System.Collections;
using System.Linq;
using RALDAREN.Signal;
using RALDAREN.Signal.Analysis;
using RALDAREN.Signal.Capture;
using Xunit;

namespace VisualAnalog.Tests
{
    // Rules of 003 RALDARENSignal: adianalysis, captures and the ADC model.
    public class SignalTests
    {
        [Fact]
        public void FrequenciesAliasIntoTheBinsOfRealAndComplexSpectra()
        {
            double fs = 100e6;
            // Real data folds into 0..fs/2; complex data wraps into -fs/2..fs/2.
            Assert.Equal(10e6, adianalysis.AliasFrequency(0, 90e6, fs), 3);
            Assert.Equal(10e6, adianalysis.AliasFrequency(0, 110e6, fs), 3);
            Assert.Equal(-40e6, adianalysis.AliasFrequency(1, 60e6, fs), 3);
            Assert.Equal(-10e6, adianalysis.AliasFrequency(1, -10e6, fs), 3);
            // Real spectra start at DC and end at the Nyquist bin; complex ones have DC in the middle.
            Assert.Equal(256, adianalysis.FrequencyToBin(0, 25e6, 1024, fs));
            Assert.Equal(256, adianalysis.FrequencyToBin(1, -25e6, 1024, fs));
            Assert.Equal(25e6, adianalysis.BinToFrequency(1, 768, 1024, fs), 3);
            // Out-of-range bins are clamped: −5 becomes 0, a real spectrum stops at its Nyquist
            // bin 512, and a complex one stops at 1023.
            Assert.Equal(new[] { 0, 512, 1023 }, new[] { adianalysis.LimitBin(0, -5, 1024), adianalysis.LimitBin(0, 1024, 1024), adianalysis.LimitBin(1, 1024, 1024) });
        }

        [Fact]
        public void NumberFormatsConvertCodesWordsAndHistograms()
        {
            // 12-bit value -3 is 4093 in two's complement, 2045 offset binary, 0x803 in Gray code.
            int[] v = { -3, 5, -2048 }, tc = new int[3], ob = new int[3], gray = new int[3], back = new int[3];
            adianalysis.ConvertNumberFormat(ref tc[0], ref v[0], 3, 12, (int)NumberFormat.Signed, (int)NumberFormat.TwosComplement);
            adianalysis.ConvertNumberFormat(ref ob[0], ref tc[0], 3, 12, (int)NumberFormat.TwosComplement, (int)NumberFormat.OffsetBinary);
            adianalysis.ConvertNumberFormat(ref gray[0], ref ob[0], 3, 12, (int)NumberFormat.OffsetBinary, (int)NumberFormat.GrayCode);
            adianalysis.ConvertNumberFormat(ref back[0], ref gray[0], 3, 12, (int)NumberFormat.GrayCode, (int)NumberFormat.Signed);
            // −2048 becomes 2048 in two's complement and 0 in offset binary. 5 stays 5 and becomes
            // 2053 once offset by 2048.
            Assert.Equal(new[] { 4093, 5, 2048 }, tc);
            Assert.Equal(new[] { 2045, 2053, 0 }, ob);
            Assert.Equal(0x803, gray[0]);
            // Converting back from Gray code to signed must reproduce the original values exactly.
            Assert.Equal(v, back);

            // A 12-bit code in the top of a 16-bit word; weighting scales it to full scale +/- 1.
            double[] word = { 0xFFD0 }, value = new double[1], weighted = new double[1], again = new double[1];
            adianalysis.ConvertToSigned(ref value[0], ref word[0], 1, 12, 16, (int)NumberFormat.TwosComplement, 1, 0);
            adianalysis.ConvertToSigned(ref weighted[0], ref word[0], 1, 12, 16, (int)NumberFormat.TwosComplement, 1, 1);
            adianalysis.ConvertFromSigned(ref again[0], ref weighted[0], 1, 12, 16, (int)NumberFormat.TwosComplement, 1, 1);
            // 0xFFD0 shifted down by 16 − 12 = 4 bits gives 0xFFD = 4093, which is −3 in two's
            // complement. Weighting divides by 2048. Converting back restores the word with its
            // low 4 bits at zero.
            Assert.Equal(new[] { -3.0, -3.0 / 2048, 0xFFD0 }, new[] { value[0], weighted[0], again[0] });

            // Histograms of raw codes come out ordered from the most negative value.
            int[] samples = { 7, 7, 0, 4, 4, 4 }, hist = new int[8], formatted = new int[8];
            adianalysis.Histogram(ref hist[0], ref samples[0], samples.Length, 3, 0);
            adianalysis.HistFormat(ref formatted[0], ref hist[0], 8, 3, 3, (int)NumberFormat.TwosComplement);
            // Raw counts sit at codes 0:1, 4:3 and 7:2. Reordered from −4 to 3 (codes
            // 4,5,6,7,0,1,2,3), they read 3,0,0,2,1,0,0,0.
            Assert.Equal(new[] { 3, 0, 0, 2, 1, 0, 0, 0 }, formatted);
        }

        [Fact]
        public void CaptureGroupsHeadersBySourceAndHistogramCountsCaptures()
        {
            TwoSourceCapture capture = new TwoSourceCapture();
            capture.Headers.Add(capture.GetHeader(20));
            capture.Headers.Add(capture.GetHeader(10));
            IList data = capture.CaptureSignalData();
            Assert.Equal("start 2,capture 1,capture 2", string.Join(",", capture.Log));
            // Sources are captured in SourceList order, so key 10 from source 1 comes before key
            // 20 from source 2. The data still comes back in the order the headers were added.
            Assert.Equal(new[] { 20, 10 }, data.Cast<DigitalData>().Select(s => s.Header.Key));

            // 32 samples in captures of 8: four captures, each adding 8 counts of the key's code.
            IList hists = new Histogram(32, 8).FormatData(capture);
            Assert.Equal(32, ((DigitalData)hists[1]).DataArray[10]);
            Assert.Equal(1 << 16, ((DigitalData)hists[1]).DataArray.Length);
            // After formatting, the header keeps the length of 16 that GetHeader gave it.
            Assert.Equal(16, ((SignalHeader)capture.Headers[0]).Length);

            capture.Headers.Add(new SignalHeader("x", 30, 8));
            // Key 30 belongs to neither source, whose keys are only 10 and 20, so the capture
            // throws.
            Assert.Throws<SignalException>(() => capture.CaptureSignalData());
        }

        /// <summary>
        /// Each source owns the single key SourceID·10. Every captured signal repeats its key
        /// Length times, so a histogram of it counts only that code. Log records the start and each
        /// per-source capture in the order they run.
        /// </summary>
        class TwoSourceCapture : DataCaptureBase
        {
            public System.Collections.Generic.List<string> Log = new System.Collections.Generic.List<string>();

            public TwoSourceCapture()
            {
                SourceList.AddRange(new[] { new SourceHeader(1), new SourceHeader(2) });
            }

            public override int[] GetKeys() { return new[] { 10, 20 }; }
            protected override int[] GetKeys(SourceHeader source) { return new[] { source.SourceID * 10 }; }
            public override SignalHeader GetHeader(int key) { return new SignalHeader("k" + key, key, 16); }
            public override int[] GetLengths(int key) { return GetLengthArray(4, 8); }
            public override Type GetSignalType(int key) { return typeof(DigitalData); }
            protected override void OnStartCapture(CaptureListEventArgs e) { Log.Add("start " + e.Headers.Count); }

            protected override IList Capture(SourceHeader source, IList headers)
            {
                Log.Add("capture " + source.SourceID);
                return headers.Cast<SignalHeader>().Select(h => new DigitalData(h, Enumerable.Repeat(h.Key, h.Length).ToArray(), SignalFormat.Real, 1)).ToList();
            }
        }
    }
}
