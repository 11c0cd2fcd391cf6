/*
 * Runs the analysis blocks on a canvas. Each test feeds made-up data, from a DataSource or a tone
 * chain, into an FFT, sample, logic or IQ analysis block and checks the named results the block
 * reports. Run wires the blocks and refreshes the canvas once, Result pulls one value by its key,
 * Spectrum builds a seeded noisy multi-tone FFT, and NewFftBlock loads a minimal ini before making
 * the FFT analysis block so the block has a listed calculator. Expected values are worked out from
 * the input's amplitudes, bins and sample values.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using BaseBlockControls;
using Collections;
using DataAnalysis;
using DataAnalysis.Blocks;
using EvalADC.Blocks;
using ProcessBlockControls;
using RALDAREN.App;
using RALDAREN.Signal.Analysis.FFT;
using SourceBlockControls;
using WireDataTypes;
using Xunit;
using Calc = DataAnalysis.CustomFFTAnalysis.StandardCalculations;

namespace VisualAnalog.Tests
{
	/// <summary>The analysis blocks (014) and their analyses (015): a source feeds an analysis block on a canvas.</summary>
	public class AnalysisTests
	{
		/// <summary>A calculator for the ini's fft_calc_list, which the FFT analysis needs at least one of.</summary>
		public class ListedCalc : FrequencyBandCalculator
		{
			public ListedCalc(XmlElement elem) : base(elem) { }
		}

		/// <summary>
		/// Chains a DataSource holding the input into the block, refreshes once, and requires the
		/// analysis to be ready before returning it. The form is disposed afterwards, but the
		/// result object stays usable.
		/// </summary>
		static WD_DataAnalysis Run(WireData input, PB_AnalysisBase block)
		{
			using (Form form = new Form())
			{
				BlockView view = TestBlocks.Canvas(form);
				TestBlocks.Chain(view, new DataSource(input), block);
				view.RefreshData(BlockView.RefreshConstants.Once, 1);
				WD_DataAnalysis result = (WD_DataAnalysis)block.GetOutputData(0);
				Assert.True(result.DataReady);
				return result;
			}
		}

		/// <summary>
		/// Scans the result's key/value pairs for the key. Values are rounded to 9 decimals so that
		/// exact comparisons with computed doubles pass, and a missing key throws ArgumentException
		/// naming it.
		/// </summary>
		static double Result(WD_DataAnalysis result, string key)
		{
			foreach (KeyValuePair pair in result.GetKeyValuePairs(-1))
				if (pair.Key == key) return Math.Round(double.Parse(pair.SimpleValue), 9);
			throw new ArgumentException(key);
		}

		/// <summary>Real FFT (as PB_FFT makes it) of 4096 samples at 100 MHz: tones (bin, amplitude) plus white noise of sigma.</summary>
		static WD_FFT_Real Spectrum(double sigma, params double[] tones)
		{
			const int n = 4096;
			// A fixed seed makes the noise, and with it the SNR, the same on every run.
			Random rnd = new Random(7);
			double[] x = new double[n];
			for (int i = 0; i < n; i++)
			{
				// Box-Muller Gaussian noise. NextDouble lies in [0, 1), so 1 - u lies in (0, 1]
				// and the log never sees zero.
				x[i] = sigma * Math.Sqrt(-2 * Math.Log(1 - rnd.NextDouble())) * Math.Cos(2 * Math.PI * rnd.NextDouble());
				// Tones come in (bin, amplitude) pairs. A tone at bin b makes b whole cycles over
				// the 4096 samples, so it falls on a single FFT bin.
				for (int t = 0; t < tones.Length; t += 2)
					x[i] += tones[t + 1] * Math.Sin(2 * Math.PI * tones[t] * i / n);
			}
			// The 100 is the sample rate in MHz, so bin 101 reads as 101 * 100 / 4096 ≈ 2.466 MHz.
			return new WD_FFT_Real(DotNETRoutines.Signal.RealFFT(x), 100);
		}

		static PB_FFTAnalysis NewFftBlock()
		{
			// The working directory is saved before the ini is loaded and the block is made.
			string file = Path.GetTempFileName(), dir = Environment.CurrentDirectory;
			// The fft_calc_list names ListedCalc by this test assembly's file and full type name,
			// so the calculator can be loaded from that file.
			File.WriteAllText(file, "<configuration><object_list name='fft_calc_list'><object name='Listed' assembly='" + typeof(ListedCalc).Assembly.Location +
				"' type='" + typeof(ListedCalc).FullName + "'/></object_list></configuration>");
			Assert.True(Ini.Load(file));
			PB_FFTAnalysis block = new PB_FFTAnalysis();
			// Restores the working directory, so that any change made while loading or
			// constructing does not carry into later code.
			Environment.CurrentDirectory = dir;
			return block;
		}

		[Fact]
		public void FftAnalysisGivesSnrThdAndSfdrOfTheSpectrum()
		{
			// 0.5 tone, noise sigma 1e-4: SNR = (0.5^2 / 2) / 1e-8 = 70.97 dB
			WD_DataAnalysis snr = Run(Spectrum(1e-4, 101, 0.5), NewFftBlock());
			Assert.InRange(Result(snr, "SNR"), 70.97 - 1, 70.97 + 1);
			Assert.Equal(2.466, Result(snr, "Fund Frequency"), 3);

			// 2nd harmonic at 1/100 of the tone: THD -40 dBc; a spur at 1/50 (-34 dBc) is the largest, so SFDR 34 dBc
			WD_DataAnalysis dist = Run(Spectrum(1e-6, 101, 0.5, 202, 5e-3, 777, 1e-2), NewFftBlock());
			// Bin 202 is twice bin 101, so it is counted as the second harmonic; 777 is not a
			// multiple of 101, so it is counted as a spur.
			Assert.Equal(-40, Result(dist, "THD"), 1);
			Assert.Equal(20 * Math.Log10(50), Result(dist, "SFDR"), 1);

			// two fundamentals of 0.5: the carrier is their total power, SNR = (2 x 0.5^2 / 2) / 1e-8 = 73.98 dB
			PB_FFTAnalysis twoTone = NewFftBlock();
			CustomFFTAnalysis analysis = (CustomFFTAnalysis)twoTone.Analysis;
			analysis.SelectPreset(CustomFFTAnalysis.Presets.TwoTone);
			// Bands 0 to 2 of the Two Tone preset are DC, Fund 1 and Fund 2, so this makes the
			// second tone a reference as well.
			analysis.FrequencyBands[2].Calc = FrequencyBand.Calculation.Reference;
			analysis.StandardCalc |= Calc.SNR;
			Assert.InRange(Result(Run(Spectrum(1e-4, 101, 0.5, 301, 0.5), twoTone), "SNR"), 73.98 - 1, 73.98 + 1);
		}

		[Fact]
		public void FftAndLogicAnalysisCanvasSavedAndOpenedAgainGivesTheSameResults()
		{
			using (Form form = new Form())
			using (Form form2 = new Form())
			{
				// Tone -> FFT -> FFT Analysis, and a tone -> Logic Analysis
				BlockView view = TestBlocks.Canvas(form);
				BaseBlock[] fft = { new SourceBlockControls.SB_ToneGenerator(), new ProcessBlockControls.PB_FFT(), NewFftBlock() };
				TestBlocks.Chain(view, fft);
				SourceBlockControls.SB_ToneGenerator tone = new SourceBlockControls.SB_ToneGenerator();
				PB_LogicAnalysis logic = new PB_LogicAnalysis();
				view.Blocks.Add(tone, 20, 240); view.Blocks.Add(logic, 200, 240);
				Assert.True(view.Connect(tone, 0, logic, 0));
				view.RefreshData(BlockView.RefreshConstants.Once, 1);
				// The chain's third block is the FFT analysis, since blocks are indexed in the
				// order they were added.
				WD_DataAnalysis fftResult = (WD_DataAnalysis)((ProcessBlock)fft[2]).GetOutputData(0);

				BlockView loaded = TestBlocks.Reopen(view, form2);
				loaded.RefreshData(BlockView.RefreshConstants.Once, 1);
				// The reopened view keeps the order tone, FFT, FFT analysis, tone, logic, so index
				// 2 is the FFT analysis and index 4 the logic analysis.
				WD_DataAnalysis fftAgain = (WD_DataAnalysis)((ProcessBlock)loaded.Blocks[2]).GetOutputData(0);
				Assert.True(fftAgain.DataReady);
				Assert.Equal(Result(fftResult, "SNR"), Result(fftAgain, "SNR"));
				Assert.Equal(Result(fftResult, "Fund Frequency"), Result(fftAgain, "Fund Frequency"));
				Assert.Equal((double[])((WD_DataAnalysis)logic.GetOutputData(0)).GetPanel().get_Data(1).YArray,
					(double[])((WD_DataAnalysis)((ProcessBlock)loaded.Blocks[4]).GetOutputData(0)).GetPanel().get_Data(1).YArray);
			}
		}

		[Fact]
		public void FftSettingsAddATypedBandAndApplyAChosenPreset()
		{
			CustomFFTAnalysis analysis = (CustomFFTAnalysis)NewFftBlock().Analysis;
			analysis.ShowSettings();
			frmFFTSettings settings = Application.OpenForms.OfType<frmFFTSettings>().Single();
			Control body = settings.Controls.Find("pnlBody", true)[0];
			Func<string, Button> button = name => (Button)settings.Controls.Find(name, true)[0];

			// a name typed into the grid's empty last row, then Tab, as a user adds a band
			DataGridView grid = body.Controls.OfType<DataGridView>().Single();
			grid.CurrentCell = grid.Rows[grid.NewRowIndex].Cells[0];
			grid.BeginEdit(true);
			grid.EditingControl.Text = "Spur X";
			// Tab is sent through the grid's non-public ProcessDialogKey, the way a key press
			// would arrive, so the typed name is committed as a new row.
			typeof(DataGridView).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { Keys.Tab });
			button("btnApply").PerformClick();
			Assert.Equal("Spur X", analysis.FrequencyBands.Last().Name);

			body.Controls.OfType<ComboBox>().First().SelectedItem = "Two Tone";
			button("btnOK").PerformClick();
			// the Two Tone preset's own bands (DC, two tones, 2 x 5 harmonics, 6 products, worst other) and calculations
			Assert.Equal(new[] { "DC", "Fund 1", "Fund 2" }, analysis.FrequencyBands.Take(3).Select(band => band.Name));
			// 1 DC + 2 tones + 2 × 5 harmonics + 6 products + 1 worst other = 20 bands, so the
			// typed band is replaced, not kept.
			Assert.Equal(20, analysis.FrequencyBands.Count);
			Assert.Equal(Calc.ABN | Calc.NPH | Calc.SFDR, analysis.StandardCalc);
		}

		[Fact]
		public void ModelBlocksKeepTheToneRateThroughToFftAnalysis()
		{
			// Tone (100 MHz, 4096 samples, 9.79 MHz) -> model -> Input Formatter -> FFT -> FFT Analysis, for both model blocks
			string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", "ADC", "Ideal12BitADC.adc");
			PB_GenModel generic = new PB_GenModel();
			// The generic model is built from the file once. The ADC model gets the same file
			// inside the loop, after it is chained.
			generic.CreateModel(file);
			PB_ADCModel adc = new PB_ADCModel();
			foreach (ProcessBlock model in new ProcessBlock[] { generic, adc })
				using (Form form = new Form())
				{
					BlockView view = TestBlocks.Canvas(form);
					SB_ToneGenerator tone = new SB_ToneGenerator();
					PB_InputFormatter format = new PB_InputFormatter();
					PB_FFTAnalysis analysis = NewFftBlock();
					TestBlocks.Chain(view, tone, model, format, new PB_FFT(), analysis);
					tone.SampleCount = 4096;
					tone.SetFrequency(0, 9.79e6);
					if (model == adc)
					{
						adc.ModelFile = file;
						format.NumberFormat = RALDAREN.Signal.NumberFormat.TwosComplement;
						// Only the ADC model's output needs this: it is read as 12-bit two's
						// complement codes aligned at bit 12.
						format.Resolution = format.Alignment = 12;
					}
					view.RefreshData(BlockView.RefreshConstants.Once, 1);
					WD_DataAnalysis result = (WD_DataAnalysis)analysis.GetOutputData(0);
					Assert.True(result.DataReady);
					Assert.Equal(9.79, Result(result, "Fund Frequency"), 2);
					// An ideal 12-bit quantiser gives about 6.02 * 12 + 1.76 ≈ 74 dB, hence the 72
					// to 75 window.
					Assert.InRange(Result(result, "SNR"), 72, 75);
				}
		}

		[Fact]
		public void SampleAnalysisGivesMinMaxMeanAndRms()
		{
			WD_DataAnalysis real = Run(new WD_WaveformReal(new double[] { 1, -3, 4, 2 }, 1), new PB_SampleAnalysis());
			// For 1, -3, 4, 2: range 4 - (-3) = 7, mean 4 / 4 = 1, RMS √((1 + 9 + 16 + 4) / 4) =
			// √7.5.
			Assert.Equal(new double[] { -3, 4, 7, 1, Math.Round(Math.Sqrt(7.5), 9) },
				new[] { Result(real, "Min."), Result(real, "Max."), Result(real, "Range"), Result(real, "Average"), Result(real, "RMS") });

			// complex data: I and Q apart, RMS of both together
			WD_DataAnalysis iq = Run(new WD_WaveformComplex(new double[] { 1, 2, 3, -4 }, 1), new PB_SampleAnalysis());
			Assert.Equal(new double[] { 2, 1, -1, Math.Round(Math.Sqrt(5 + 10), 9) },
				new[] { Result(iq, "Samples"), Result(iq, "I - Min."), Result(iq, "Q - Average"), Result(iq, "RMS") });
		}

		[Fact]
		public void LogicAnalysisSplitsCodesIntoBitTraces()
		{
			PB_LogicAnalysis block = new PB_LogicAnalysis();
			((LogicAnalysis)block.Analysis).HighBit = 2;
			WD_DataAnalysis result = Run(new WD_WaveformReal(new double[] { 5, 2, 7, 0 }, 1), block);
			// trace k (bits 0..2 of 5, 2, 7, 0) sits at k, raised by 0.5 where the bit is set
			Assert.Equal(new double[] { 0.5, 0, 0.5, 0 }, (double[])result.GetPanel().get_Data(1).YArray);
			// In binary, 5, 2, 7, 0 are 101, 010, 111, 000. Bit 1 is set only for 2 and 7, so
			// trace 1 reads 1, 1.5, 1.5, 1.
			Assert.Equal(new double[] { 1, 1.5, 1.5, 1 }, (double[])result.GetPanel().get_Data(2).YArray);
			Assert.Equal(new double[] { 2.5, 2, 2.5, 2 }, (double[])result.GetPanel().get_Data(3).YArray);
			Assert.Equal(4, Result(result, "Length"));
		}

		[Fact]
		public void IQAnalysisGivesAmplitudesOffsetsAndPhase()
		{
			// I = 0.1 + 0.8 cos(wt), Q = -0.05 + 0.6 sin(wt + 10 deg): Q lags I by 80 degrees
			double[] data = new double[2 * 256];
			for (int i = 0; i < 256; i++)
			{
				data[2 * i] = 0.1 + 0.8 * Math.Cos(2 * Math.PI * 5 * i / 256);
				data[2 * i + 1] = -0.05 + 0.6 * Math.Sin(2 * Math.PI * 5 * i / 256 + Math.PI / 18);
			}
			WD_DataAnalysis result = Run(new WD_WaveformComplex(data, 1), new PB_IQAnalysis());
			Assert.Equal(0.8, Result(result, "I - Amplitude"), 6);
			Assert.Equal(0.6, Result(result, "Q - Amplitude"), 6);
			Assert.Equal(80, Result(result, "Phase"), 6);
			Assert.Equal(-0.05, Result(result, "Q - Offset"), 6);
			// The panel's first trace holds one point per complex sample, which is 256 and not the
			// 512 doubles.
			Assert.Equal(256, result.GetPanel().get_Data(1).Length);
		}
	}
}
