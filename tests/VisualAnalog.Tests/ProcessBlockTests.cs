/*
 * Tests drive source and process blocks without drawing them, wiring each input node straight to
 * an upstream output node and refreshing the blocks one by one in the order the caller lists them.
 * Probe blocks at the ends capture what arrives, and the tests read the probe's Input or Data.
 * Settings are changed through the same save, edit and load path a canvas file takes, so they are
 * checked as stored values and not only as properties. A few tests put blocks on a BlockView
 * canvas instead, or reach a block's private settings form through reflection.
 */
using System;
using System.Linq;
using System.Xml;
using BaseBlockControls;
using ProcessBlockControls;
using SourceBlockControls;
using WireDataTypes;
using Xunit;

namespace VisualAnalog.Tests
{
    // The source and process blocks (021, 023) joined by wires as a canvas joins them, each refreshed
    // in order as a canvas refresh runs them, with a results block reading what reaches it.
    public class ProcessBlockTests
    {
        /// <summary>
        /// Reading Handle makes WinForms create the control's window handle, which a block built
        /// outside a canvas would otherwise lack. SetNotify gives it a status panel to report to.
        /// The block itself is returned so the call can wrap a constructor in an initializer.
        /// </summary>
        static T Up<T>(T block) where T : BaseBlock { IntPtr h = block.Handle; block.SetNotify(new CustomForms.StatusBarPanelMsg()); return block; }

        /// <summary>
        /// The input node accepts the upstream output node. A refused connection fails the test
        /// here rather than showing up later as missing data.
        /// </summary>
        static void Join(BaseBlock from, int output, BaseBlock to, int input)
        {
            Assert.True(((IBlockInput)to).Node(input).ConnectNode(((IBlockOutput)from).Node(output), new Wire()));
        }

        /// <summary>
        /// Blocks are refreshed strictly in argument order and the wiring is not consulted. Callers
        /// must therefore list every upstream block before the blocks it feeds, or a block reads
        /// stale data or none.
        /// </summary>
        static void Run(params BaseBlock[] blocks) { foreach (BaseBlock b in blocks) b.RefreshData(); }

        // Sets saved settings as a canvas file does: save, change the named elements or attributes, load.
        static void Configure(BaseBlock block, params string[] nameValues)
        {
            // Saving first fills the element with every current setting, so any name not passed
            // keeps its value when the element is loaded back.
            XmlDocument doc = new XmlDocument();
            XmlElement e = (XmlElement)doc.AppendChild(doc.CreateElement("Block"));
            block.SaveConfig(doc, e);
            // Pairs are name then value, and the value text is written exactly as the file stores
            // it, for example "False" or "200000000". A name that matches no attribute makes
            // e[name] return null, so the element must then exist or this line throws. An odd
            // count of arguments runs past the end of the array.
            for (int i = 0; i < nameValues.Length; i += 2)
                if (e.HasAttribute(nameValues[i])) e.SetAttribute(nameValues[i], nameValues[i + 1]);
                else e[nameValues[i]].InnerText = nameValues[i + 1];
            // LoadConfig must return true, so a value the block rejects fails the test.
            Assert.True(block.LoadConfig(doc, e));
        }

        /// <summary>
        /// Wraps fixed data in an upstream block; its Data can be swapped later to feed a different
        /// input on the next refresh.
        /// </summary>
        static DataSource Source(WireData data) { return Up(new DataSource(data)); }

        /// <summary>
        /// Element k is f(k) for k from 0 to length - 1.
        /// </summary>
        static double[] Wave(int length, Func<int, double> f) { return Enumerable.Range(0, length).Select(f).ToArray(); }

        // interleaved I/Q samples
        static double[] Iq(int length, Func<int, double> i, Func<int, double> q) { return Wave(2 * length, k => k % 2 == 0 ? i(k / 2) : q(k / 2)); }

        /// <summary>
        /// Each element is compared after rounding to 9 decimal places. This suits results of
        /// floating-point transforms that cannot match exactly.
        /// </summary>
        static void Near(double[] expected, double[] actual)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (int k = 0; k < expected.Length; k++) Assert.Equal(expected[k], actual[k], 9);
        }

        // feed -> block -> probe on output 0, run once in order; the probe is returned
        static Probe Through(WireData data, BaseBlock block)
        {
            // Only output 0 of the block is observed, so blocks with several outputs need their
            // own wiring.
            DataSource feed = Source(data);
            Probe probe = Up(new Probe());
            Join(feed, 0, block, 0); Join(block, 0, probe, 0);
            Run(feed, block, probe);
            return probe;
        }

        [Fact]
        public void ToneGivesItsFftPeakAtItsBinAndIfftGivesTheSamplesBack()
        {
            SB_ToneGenerator gen = Up(new SB_ToneGenerator());
            PB_FFT fft = Up(new PB_FFT());
            PB_Router router = Up(new PB_Router());
            PB_IFFT ifft = Up(new PB_IFFT());
            Probe spectrum = Up(new Probe()), wave = Up(new Probe());
            // The router sends the spectrum both to a probe and to the inverse FFT, so one run
            // checks the FFT and the round trip back to samples.
            Join(gen, 0, fft, 0); Join(fft, 0, router, 0); Join(router, 0, spectrum, 0); Join(router, 1, ifft, 0); Join(ifft, 0, wave, 0);
            Run(gen, fft, router, spectrum, ifft, wave);

            // Output 0 holds the samples and output 1 the tone list that produced them.
            double[] x = ((WD_Samples)gen.GetOutputData(0)).Data;
            WD_CWTone tone = ((WD_CWTone_List)gen.GetOutputData(1)).Tones[0];
            // Here 100e6 is taken as the generator's default rate. A tone at coherent frequency f
            // therefore sits at bin f / 100e6 * 1024.
            double bin = tone.GetCoherentFrequency(DotNETRoutines.Constants.FreqUnits.Hz) / 100e6 * x.Length;
            // The spectrum arrives as interleaved real and imaginary parts. Bin k's power is re² +
            // im², and only the first half of the bins is searched.
            double[] power = Enumerable.Range(0, x.Length / 2).Select(k => spectrum.Data[2 * k] * spectrum.Data[2 * k] + spectrum.Data[2 * k + 1] * spectrum.Data[2 * k + 1]).ToArray();
            Assert.Equal(1024, x.Length);
            // Matching to 6 decimals requires the coherent frequency to land exactly on a whole
            // bin.
            Assert.Equal(bin, Array.IndexOf(power, power.Max()), 6);
            Assert.Equal(x.Length, wave.Data.Length);
            for (int i = 0; i < x.Length; i++) Assert.Equal(x[i], wave.Data[i], 9);
        }

        [Fact]
        public void WindowShapesTheWaveform()
        {
            // With all-ones input, the output is the window itself.
            double[] ones = Enumerable.Repeat(1.0, 64).ToArray();
            DataSource feed = Source(new WD_WaveformReal(ones, 100));
            PB_Window window = Up(new PB_Window());
            Probe probe = Up(new Probe());
            Join(feed, 0, window, 0); Join(window, 0, probe, 0);
            // The default window type is checked first, so the values below belong to that window.
            Assert.Equal("Blackman-Harris", window.WindowType);
            Run(feed, window, probe);
            // This is the window's value at its first point, the alternating sum of its cosine
            // terms.
            Assert.Equal(0.00006, probe.Data[0], 8);
            // The maximum of 1 sits at index N/2 = 32 and not between two samples.
            Assert.Equal(1.0, probe.Data[32], 8);
            // Symmetry about index 32 for k and 64 - k shows a periodic window of length 64, whose
            // point 64 would repeat point 0.
            for (int k = 1; k < 32; k++) Assert.Equal(probe.Data[k], probe.Data[64 - k], 12);
            Assert.True(probe.Data[16] > probe.Data[8] && probe.Data[8] > probe.Data[4]);
        }

        [Fact]
        public void FormattersTurnCodesIntoValues()
        {
            DataSource feed = Source(new WD_WaveformReal(new double[] { 0, 127, 128, 255 }, 100));
            PB_InputFormatter input = Up(new PB_InputFormatter());
            PB_OutputFormatter output = Up(new PB_OutputFormatter());
            Probe probe = Up(new Probe());
            // Two's complement in and offset binary out means the values cross a format boundary
            // in the middle of the chain.
            input.NumberFormat = RALDAREN.Signal.NumberFormat.TwosComplement;
            output.NumberFormat = RALDAREN.Signal.NumberFormat.OffsetBinary;
            // Alignment equal to resolution leaves the 8 bits unshifted within the word.
            foreach (PB_NumberFormatter f in new PB_NumberFormatter[] { input, output }) { f.Resolution = 8; f.Alignment = 8; }
            Join(feed, 0, input, 0); Join(input, 0, output, 0); Join(output, 0, probe, 0);
            Run(feed, input, output, probe);
            // Each signed code is divided by 2^(8-1) = 128. Code 128 reads as -128, giving -1, and
            // 255 reads as -1, giving -1/128.
            Assert.Equal(new double[] { 0, 127 / 128.0, -1, -1 / 128.0 }, ((WD_Array)input.GetOutputData(0)).Data);
            // Offset binary adds 128 after scaling back: -1 becomes 0, 0 becomes 128 and 127/128
            // becomes 255.
            Assert.Equal(new double[] { 128, 255, 0, 127 }, probe.Data);
        }

        [Fact]
        public void BitBlocksUseTheNumberFormatsConversions()
        {
            DataSource feed = Source(new WD_WaveformReal(new double[] { 1, 4 }, 100));
            PB_BitProcessor proc = Up(new PB_BitProcessor());
            PB_BitShifter shift = Up(new PB_BitShifter());
            Probe probe = Up(new Probe());
            // Both bit blocks are set through their saved settings. The names and values follow
            // the block's stored form.
            Configure(proc, "Process", "Invert", "Resolution", "4");
            Configure(shift, "Process", "Up", "Resolution", "4", "Shift", "1");
            Join(feed, 0, proc, 0); Join(proc, 0, shift, 0); Join(shift, 0, probe, 0);
            Run(feed, proc, shift, probe);
            // within 4 bits: 14 up by one is 12
            Assert.Equal(new double[] { 14, 11 }, ((WD_Array)proc.GetOutputData(0)).Data);
            // 11 (1011) shifted up is 10110, and keeping the low 4 bits leaves 0110 = 6.
            Assert.Equal(new double[] { 12, 6 }, probe.Data);
            // 0001 and 0100 flipped end for end are 1000 and 0010; down by one, 4 and 1
            Configure(proc, "Process", "Flip", "Resolution", "4");
            Configure(shift, "Process", "Down", "Resolution", "4", "Shift", "1");
            Run(feed, proc, shift, probe);
            Assert.Equal(new double[] { 8, 2 }, ((WD_Array)proc.GetOutputData(0)).Data);
            Assert.Equal(new double[] { 4, 1 }, probe.Data);
        }

        [Fact]
        public void SplitMergeDecimationAndSubsetKeepTheRightSamples()
        {
            double[] iq = new double[32];
            for (int n = 0; n < 16; n++) { iq[2 * n] = n; iq[2 * n + 1] = 100 + n; }
            DataSource feed = Source(new WD_WaveformComplex(iq, 100));
            PB_ComplexSplitter split = Up(new PB_ComplexSplitter());
            PB_ComplexMerger merge = Up(new PB_ComplexMerger());
            PB_Decimation dec = Up(new PB_Decimation());
            PB_Subset subset = Up(new PB_Subset());
            Probe probe = Up(new Probe());
            Join(feed, 0, split, 0); Join(split, 0, merge, 0); Join(split, 1, merge, 1); Join(merge, 0, dec, 0); Join(dec, 0, subset, 0); Join(subset, 0, probe, 0);
            // Decimation by 2 from offset 1 keeps pairs 1, 3, 5 and so on, and halves the 100 rate
            // to 50.
            Configure(dec, "Decimation", "2", "Offset", "1");
            // Start and Samples count I/Q pairs. Positions 2 to 4 of the decimated pairs 1, 3, 5,
            // 7, 9 are pairs 5, 7 and 9.
            Configure(subset, "Start", "2", "Samples", "3");
            Run(feed, split, merge, dec, subset, probe);
            // Output 1 of the splitter carries the Q parts 100 to 115.
            Assert.Equal(Enumerable.Range(100, 16).Select(v => (double)v), ((WD_Array)split.GetOutputData(1)).Data);
            Assert.Equal(iq, ((WD_Array)merge.GetOutputData(0)).Data);
            Assert.Equal(50, ((WD_Samples)dec.GetOutputData(0)).SampleFreq);
            Assert.Equal(new double[] { 5, 105, 7, 107, 9, 109 }, probe.Data);

            // five I/Q pairs decimated by 3 keep pairs 0 and 3 whole, with no stray half pair
            PB_Decimation byThree = Up(new PB_Decimation());
            Configure(byThree, "Decimation", "3", "Offset", "0");
            // The input holds 10 values, and the output holds pairs 0 and 3 as 4 values.
            Assert.Equal(new double[] { 0, 100, 3, 103 }, Through(new WD_WaveformComplex(Iq(5, n => n, n => 100 + n), 100), byThree).Data);
        }

        [Fact]
        public void ArrayAndScalarMathUseTheTaggedRoutines()
        {
            // complex inputs: (1 + 2i)(3 + 4i) = -5 + 10i, (1 + 0i)(0 + 1i) = i; then times 2
            DataSource a = Source(new WD_WaveformComplex(new double[] { 1, 2, 1, 0 }, 100)), b = Source(new WD_WaveformComplex(new double[] { 3, 4, 0, 1 }, 100));
            PB_MathArrays product = Up(new PB_MathArrays());
            PB_MathArrayScalar scale = Up(new PB_MathArrayScalar());
            Probe probe = Up(new Probe());
            // Arrays are multiplied element by element as complex numbers and not part by part.
            Configure(product, "Method", "Multiply");
            // These setting names are given exactly as this block saves them, which differs in
            // case from the PB_MathArrays call above.
            Configure(scale, "method", "Multiply", "i", "2");
            Join(a, 0, product, 0); Join(b, 0, product, 1); Join(product, 0, scale, 0); Join(scale, 0, probe, 0);
            Run(a, b, product, scale, probe);
            // The real parts are 1·3 - 2·4 = -5, and the imaginary parts 1·4 + 2·3 = 10.
            Assert.Equal(new double[] { -5, 10, 0, 1 }, ((WD_Array)product.GetOutputData(0)).Data);
            Assert.Equal(new double[] { -10, 20, 0, 2 }, probe.Data);
        }

        [Fact]
        public void AverageAndPeakHoldRunOverRefreshes()
        {
            // The same data object stays in the source, so changing its contents in place feeds
            // the second refresh.
            WD_WaveformReal data = new WD_WaveformReal(new double[] { 2, -4 }, 100);
            DataSource feed = Source(data);
            PB_Router router = Up(new PB_Router());
            PB_RunAvg avg = Up(new PB_RunAvg());
            PB_PeakHold peak = Up(new PB_PeakHold());
            Probe avgProbe = Up(new Probe()), peakProbe = Up(new Probe());
            Join(feed, 0, router, 0); Join(router, 0, avg, 0); Join(router, 1, peak, 0); Join(avg, 0, avgProbe, 0); Join(peak, 0, peakProbe, 0);
            Run(feed, router, avg, peak, avgProbe, peakProbe);
            data.InitData(new double[] { 4, -8 });
            Run(feed, router, avg, peak, avgProbe, peakProbe);
            // The mean over two refreshes gives (2 + 4) / 2 = 3 and (-4 - 8) / 2 = -6.
            Assert.Equal(new double[] { 3, -6 }, avgProbe.Data);
            Assert.Equal(2, avg.Count);
            // Each element keeps its largest value so far: max(2, 4) = 4 and max(-4, -8) = -4.
            Assert.Equal(new double[] { 4, -4 }, peakProbe.Data);
        }

        [Fact]
        public void HilbertGivesTheAnalyticSignal()
        {
            // 0.5 + cos in: the real part is the input, the imaginary part its Hilbert transform, sin (DC has none)
            Func<int, double> cos = n => Math.Cos(2 * Math.PI * 7 * n / 16), sin = n => Math.Sin(2 * Math.PI * 7 * n / 16);
            // The tone has 7 whole cycles in 16 samples, so the transform has no leakage to blur
            // the result.
            Probe probe = Through(new WD_WaveformReal(Wave(16, n => 0.5 + cos(n)), 100), Up(new PB_Hilbert()));
            Assert.IsType<WD_WaveformComplex>(probe.Input);
            // A real input gives complex output with interleaved I/Q parts.
            Near(Iq(16, n => 0.5 + cos(n), sin), probe.Data);
        }

        [Fact]
        public void InverseSincLiftsEachToneByXOverSinXNormalisedAtNyquist()
        {
            // gain (pi k/N) / sin(pi k/N) times sinc(pi/2) = 2/pi: DC 2/pi, bin N/4 1/sqrt(2)
            Func<int, double> cos = n => Math.Cos(2 * Math.PI * 4 * n / 16);
            Probe probe = Through(new WD_WaveformReal(Wave(16, n => 1 + cos(n)), 100), Up(new PB_InverseSinc()));
            // At bin 4 of 16, x = pi/4. Then (pi/4) / sin(pi/4) · 2/pi = sqrt(2)/2.
            Near(Wave(16, n => 2 / Math.PI + cos(n) / Math.Sqrt(2)), probe.Data);
        }

        [Fact]
        public void ResamplerPadsOrCutsTheSpectrumToTheNewRate()
        {
            // tones of 3 and 7 cycles in 16 samples at 100 MHz keep their cycles in 32 samples at 200 MHz;
            // in 8 at 50 MHz only the 3 below the new Nyquist (4) are left
            Func<int, int, double> tones = (n, length) => Math.Cos(2 * Math.PI * 3 * n / length) + (length > 8 ? Math.Cos(2 * Math.PI * 7 * n / length) : 0);
            // The cycle counts stay fixed and the sample count changes, so each expected output is
            // the same tones on the new grid.
            WD_WaveformReal data = new WD_WaveformReal(Wave(16, n => tones(n, 16)), 100);
            foreach (int rate in new[] { 200, 50 })
            {
                // A new resampler is built for each rate, so the second pass does not carry state
                // from the first.
                PB_Resampler resampler = Up(new PB_Resampler());
                // The rate is set in Hz, and the output's SampleFreq is read back in MHz, as 200
                // or 50.
                Configure(resampler, "SampleFrequency", (rate * 1e6).ToString());
                Probe probe = Through(data, resampler);
                Assert.Equal(rate, ((WD_Samples)probe.Input).SampleFreq, 9);
                // 16 samples become 16 · 200 / 100 = 32 at 200 MHz and 16 · 50 / 100 = 8 at 50
                // MHz.
                Near(Wave(16 * rate / 100, n => tones(n, 16 * rate / 100)), probe.Data);
            }
        }

        [Fact]
        public void PowerBlockGivesPowerInDecibelsAndPhaseInDegrees()
        {
            DataSource feed = Source(new WD_WaveformComplex(new double[] { 3, 4, 0, -2 }, 100));
            PB_Power power = Up(new PB_Power());
            Probe level = Up(new Probe()), phase = Up(new Probe());
            Join(feed, 0, power, 0); Join(power, 0, level, 0); Join(power, 1, phase, 0);
            Run(feed, power, level, phase);
            // The magnitudes are |3 + 4i| = 5 and |0 - 2i| = 2, expressed as 20·log10 of the
            // magnitude.
            Near(new[] { 20 * Math.Log10(5), 20 * Math.Log10(2) }, level.Data);
            // Phase is atan2(Q, I) in degrees: about 53.13 for 3 + 4i and -90 for -2i.
            Near(new[] { Math.Atan2(4, 3) * 180 / Math.PI, -90 }, phase.Data);

            // real input gives its phase too: 0 for a positive sample, 180 for a negative one
            DataSource real = Source(new WD_WaveformReal(new double[] { 3, -2 }, 100));
            PB_Power realPower = Up(new PB_Power());
            Probe realPhase = Up(new Probe());
            // Only output 1, the phase, is wired. The level output stays unconnected.
            Join(real, 0, realPower, 0); Join(realPower, 1, realPhase, 0);
            Run(real, realPower, realPhase);
            Near(new[] { 0.0, 180 }, realPhase.Data);
        }

        [Fact]
        public void MixerShiftsByTheNearestWholeCycleFrequency()
        {
            // bin 1 of 16 at 16 MHz mixed with 2.2 MHz (2.2 cycles, so 2) comes out at bin 3; complex in gives complex out
            PB_Mixer mixer = Up(new PB_Mixer());
            // Frequency is in Hz. At 16 MHz over 16 samples, 2.2 MHz gives 2.2 cycles per record,
            // which rounds to 2.
            Configure(mixer, "Frequency", "2200000");
            // Input bin 1 plus 2 cycles gives output bin 3.
            Probe probe = Through(new WD_WaveformComplex(Iq(16, n => Math.Cos(2 * Math.PI * n / 16), n => Math.Sin(2 * Math.PI * n / 16)), 16), mixer);
            Near(Iq(16, n => Math.Cos(2 * Math.PI * 3 * n / 16), n => Math.Sin(2 * Math.PI * 3 * n / 16)), probe.Data);
        }

        [Fact]
        public void ResolutionFormatterRoundsAndClipsOrTruncatesToTheBits()
        {
            // 4 bits of full scale 1: steps of 1/8 from -1 to 7/8
            WD_WaveformReal data = new WD_WaveformReal(new double[] { 0.3, -0.3, 0.99, -1.2, 0.0625 }, 100);
            PB_ResolutionFormatter format = Up(new PB_ResolutionFormatter());
            Configure(format, "Resolution", "4");
            // Rounding and clipping are the defaults. 0.3·8 = 2.4 rounds to 2, giving 0.25. 0.99·8
            // = 7.92 rounds to 8, which is clipped to 7, giving 0.875. -1.2·8 = -9.6 rounds to
            // -10, clipped to -8, giving -1. 0.0625·8 = 0.5 rounds to 1.
            Assert.Equal(new double[] { 0.25, -0.25, 0.875, -1, 0.125 }, Through(data, format).Data);
            format = Up(new PB_ResolutionFormatter());
            Configure(format, "Resolution", "4", "Format", "Truncate", "Clip", "False");
            // Truncation rounds down toward minus infinity: -2.4 becomes -3, giving -0.375.
            // Without clipping, -9.6 becomes -10, giving -1.25, and 0.5 becomes 0.
            Assert.Equal(new double[] { 0.25, -0.375, 0.875, -1.25, 0 }, Through(data, format).Data);
        }

        [Fact]
        public void HistogramCountsUpToItsSizeThenSaysFullAndStartsAgain()
        {
            // 3-bit two's complement codes 7 (-1), 0 and 4 (-4); bins run from -4 to 3
            DataSource feed = Source(new WD_WaveformReal(new double[] { 7, 7, 0, 4, 4, 4 }, 100));
            PB_Histogram hist = Up(new PB_Histogram());
            Probe counts = Up(new Probe()), full = Up(new Probe());
            hist.NumberFormat = RALDAREN.Signal.NumberFormat.TwosComplement;
            // HistSize 8 is the number of codes collected before the histogram reports full.
            hist.Resolution = 3; hist.Alignment = 3; hist.HistSize = 8;
            Join(feed, 0, hist, 0); Join(hist, 0, counts, 0); Join(hist, 1, full, 0);
            // Each run returns the full flag from output 1 followed by the 8 bin counts, from bin
            // -4 up to bin 3.
            Func<double[]> run = () => { Run(feed, hist, counts, full); return new[] { ((WD_Double)full.Input).Value }.Concat(counts.Data).ToArray(); };
            // Three codes of -4 go in bin index 0, two of -1 in index 3 and one 0 in index 4. Six
            // of the 8 codes are taken, so the flag is 0.
            Assert.Equal(new double[] { 0, 3, 0, 0, 2, 1, 0, 0, 0 }, run());
            // only the first 2 of the next 6 codes fit
            Assert.Equal(new double[] { 1, 3, 0, 0, 4, 1, 0, 0, 0 }, run());
            // After reporting full, the counts restart from zero and the first run repeats.
            Assert.Equal(new double[] { 0, 3, 0, 0, 2, 1, 0, 0, 0 }, run());
        }

        [Fact]
        public void LatencyCountsFromTheSysrefPeakToThePulseStepIntoTheResults()
        {
            // the peak at 2, the first step of more than 1 after it at 5
            WD_DataAnalysis analysis = new WD_DataAnalysis(new DataAnalysis.SampleAnalysis());
            // The results input is marked ready, so the latency block treats it as valid data to
            // extend.
            analysis.SetDataReady(true);
            DataSource results = Source(analysis);
            DataSource sysref = Source(new WD_WaveformReal(new double[] { 0, 0, 3, 1, 0, 0, 0, 0 }, 100));
            DataSource pulse = Source(new WD_WaveformReal(new double[] { 0, 2, 0, 0, 0, 2, 2, 2 }, 100));
            PB_Latency latency = Up(new PB_Latency());
            Probe probe = Up(new Probe());
            // The inputs are, in order, results on 0, sysref on 1 and pulse on 2.
            Join(results, 0, latency, 0); Join(sysref, 0, latency, 1); Join(pulse, 0, latency, 2); Join(latency, 0, probe, 0);
            Run(results, sysref, pulse, latency, probe);
            // The latency is appended as the last key/value pair of the results passed through.
            Collections.KeyValuePair total = ((WD_DataAnalysis)probe.Input).GetKeyValuePairs(-1).Cast<Collections.KeyValuePair>().Last();
            // The step from 0 to 2 at index 1 comes before the peak and is ignored. 5 - 2 gives 3.
            Assert.Equal(new[] { "Total Latency", "3" }, new[] { total.Key, total.Value });
        }

        [Fact]
        public void RouterGrowsAnOutputOnceAllAreWiredAndSendsTheInputToEach()
        {
            using (System.Windows.Forms.Form form = new System.Windows.Forms.Form())
            {
                BlockView view = TestBlocks.Canvas(form);
                WD_WaveformReal data = new WD_WaveformReal(new double[] { 1, 2 }, 100);
                PB_Router router = new PB_Router();
                Probe[] probes = { new Probe(), new Probe(), new Probe() };
                TestBlocks.Chain(view, new DataSource(data), router, probes[0]);
                view.Blocks.Add(probes[1], 380, 160); view.Blocks.Add(probes[2], 380, 280);
                // Output 1 is available after wiring from TestBlocks.Chain, which shows the router
                // starts with at least two outputs.
                Assert.True(view.Connect(router, 1, probes[1], 0));
                // dragging the block taller, as its resizer does, adds a third output
                router.Height += 40;
                // Output 2 exists only after the height grows by 40.
                Assert.True(view.Connect(router, 2, probes[2], 0));
                view.RefreshData(BlockView.RefreshConstants.Once, 1);
                // Every probe receives the very same data object and not a copy.
                Assert.All(probes, probe => Assert.Same(data, probe.Input));
            }
        }

        [Fact]
        public void ModelBlockQuantisesToTheModelBits()
        {
            DataSource feed = Source(new WD_WaveformReal(new double[] { -1.5, -1, -0.25, 0, 0.3, 0.5, 0.9999, 1.2 }, 100));
            PB_GenModel model = Up(new PB_GenModel());
            Probe probe = Up(new Probe());
            // The model file is read from the Models folder under the test run's base directory.
            model.CreateModel(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", "ADC", "Ideal12BitADC.adc"));
            Join(feed, 0, model, 0); Join(model, 0, probe, 0);
            Run(feed, model, probe);
            // Each value is scaled by 2048 and limited to the range -2048 to 2047. For example,
            // 0.3·2048 = 614.4 gives 614, and -1.5 and 1.2 hit the two limits.
            Assert.Equal(new double[] { -2048, -2048, -512, 0, 614, 1024, 2047, 2047 }, probe.Data);

            // a tone list on input 1 sets the tessitura to the enabled tone of largest magnitude, with its sign
            WD_CWTone_List list = new WD_CWTone_List(false);
            list.Tones.Add(new WD_CWTone(100, -20, 0.5, 0));
            list.Tones.Add(new WD_CWTone(100, 10, 0.5, 0));
            DataSource tones = Source(list);
            Join(tones, 0, model, 1);
            // Only the tone source is refreshed before the model's property is read.
            Run(tones);
            // Here |-20| is greater than |10|, so the tone with -20 wins, and it is read back from
            // the model as -20e6 Hz.
            Assert.Equal(-20e6, double.Parse(model.Model.GetProp("GLOBAL", "tessitura")));

            // complex input fails the real model's run: the output of the run before is no longer ready
            feed.Data = new WD_WaveformComplex(new double[] { 0, 0, 0.5, 0.5 }, 100);
            // The same feed block now carries complex data, so the model's wiring is unchanged.
            Run(feed, model);
            Assert.False(model.GetOutputData(0).DataReady);
        }

        [Fact]
        public void GenericModelRunsWithTheOsrSavedAndLoadedBack()
        {
            PB_GenModel saved = Up(new PB_GenModel()), model = Up(new PB_GenModel());
            saved.CreateModel(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", "ADC", "Ideal12BitADC.adc"));
            // The OSR is set on the model itself, so it must survive SaveConfig and LoadConfig
            // into a different block.
            saved.Model.SetProp("GLOBAL", "OSR", "2");   // as the dialog's OSR box sets it
            XmlDocument doc = new XmlDocument();
            XmlElement e = (XmlElement)doc.AppendChild(doc.CreateElement("Block"));
            saved.SaveConfig(doc, e);
            Assert.True(model.LoadConfig(doc, e));

            DataSource feed = Source(new WD_WaveformReal(new double[] { 0, 0.5, 0.25, 1, -0.5, 0, -1, 0 }, 100));
            Probe probe = Up(new Probe());
            Join(feed, 0, model, 0); Join(model, 0, probe, 0);
            Run(feed, model, probe);
            // With OSR 2, inputs 0, 2, 4 and 6 (0, 0.25, -0.5, -1) are kept and scaled by 2048.
            Assert.Equal(new double[] { 0, 512, -1024, -2048 }, probe.Data);
            // Halving the sample count halves the 100 rate to 50.
            Assert.Equal(50, ((WD_Samples)model.GetOutputData(0)).SampleFreq);
        }

        [Fact]
        public void GenericModelSettingsShowTheOpenButtonInsideTheirPage()
        {
            using (System.Windows.Forms.Form form = new System.Windows.Forms.Form())
            {
                PB_GenModel model = new PB_GenModel();
                TestBlocks.Chain(TestBlocks.Canvas(form), model);
                // The settings form is reached through the private members fbTop, ToolButton_Click
                // and _frm_settings, so renaming any of them breaks this test only when it runs.
                System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                // The first toolbar item is used as the sender, just as a click on it would pass
                // it.
                object settingsButton = ((CustomForms.FlatBar)typeof(PB_GenModel).GetField("fbTop", flags).GetValue(model)).Items[0];
                typeof(PB_GenModel).GetMethod("ToolButton_Click", flags).Invoke(model, new[] { settingsButton, EventArgs.Empty });
                frmGenModel settings = (frmGenModel)typeof(PB_GenModel).GetField("_frm_settings", flags).GetValue(model);
                System.Windows.Forms.Control open = settings.Controls.Find("btnModelFile", true)[0];
                // The button must lie fully inside its parent's client area and not be clipped off
                // the page.
                Assert.True(open.Parent.ClientRectangle.Contains(open.Bounds));
                ((System.Windows.Forms.Button)settings.CancelButton).PerformClick();
            }
        }

        [Fact]
        public void ToneLoadedIntoAShownCanvasKeepsItsSettingsAndRuns()
        {
            using (System.Windows.Forms.Form form = new System.Windows.Forms.Form())
            {
                BlockView view = TestBlocks.Canvas(form);
                XmlDocument doc = new XmlDocument(), doc2 = new XmlDocument();
                XmlElement saved = (XmlElement)doc.AppendChild(doc.CreateElement("Block")), resaved = (XmlElement)doc2.AppendChild(doc2.CreateElement("Block"));
                // A default tone generator's settings serve as the saved file.
                new SB_ToneGenerator().SaveConfig(doc, saved);
                // as BlockList.LoadConfig does: load, then add to the canvas
                SB_ToneGenerator gen = new SB_ToneGenerator();
                Assert.True(gen.LoadConfig(doc, saved));
                view.Blocks.Add(gen, 40, 40);
                // the saved rate set again, as leaving the rate box or a script does, moves the tone grid's row
                gen.SampleFrequency = 100e6;
                view.RefreshData(BlockView.RefreshConstants.Once, 1);
                gen.SaveConfig(doc2, resaved);
                // The settings saved again must equal the loaded ones exactly, so setting the rate
                // again changed nothing stored.
                Assert.Equal(saved.InnerXml, resaved.InnerXml);
                // The tone's peak must stay within bins 101 to 104 after a refresh on the canvas.
                Assert.InRange(TestBlocks.PeakBin(((WD_Samples)gen.GetOutputData(0)).Data), 101, 104);
            }
        }

        [Fact]
        public void ToneAddedToAShownCanvasPaintsItsEnabledBoxChecked()
        {
            using (System.Windows.Forms.Form form = new System.Windows.Forms.Form())
            {
                BlockView view = TestBlocks.Canvas(form);
                SB_ToneGenerator gen = new SB_ToneGenerator();
                view.Blocks.Add(gen, 40, 40);
                System.Windows.Forms.DataGrid grid = (System.Windows.Forms.DataGrid)gen.Controls.Find("dgTones", true)[0];
                // Row 0, column 0 is taken as the Enabled cell of the first tone.
                System.Drawing.Rectangle cell = grid.GetCellBounds(0, 0);
                using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(grid.Width, grid.Height))
                {
                    // The grid is drawn off screen into the bitmap, so the pixels can be read
                    // without capturing the display.
                    grid.DrawToBitmap(bmp, new System.Drawing.Rectangle(0, 0, grid.Width, grid.Height));
                    // the check mark's dark pixels in the unfocused grid's Enabled cell
                    Assert.Contains(Enumerable.Range(cell.Left, cell.Width), x => Enumerable.Range(cell.Top, cell.Height).Any(y => bmp.GetPixel(x, y).GetBrightness() < 0.3));
                }
            }
        }
    }
}
