/*
 * Runs the vector generator and the I/Q correction blocks on test canvases and checks the samples
 * that reach a Probe. Data is built as interleaved I/Q pairs and checked through per-pair means.
 * The vector generator is also covered through saving and loading its config, reopening a whole
 * canvas, refusing a ragged file, and reopening its settings form at the same size. Each run uses
 * its own Form and a single RefreshData pass.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using BaseBlockControls;
using DortaTor.Vector.Blocks;
using H.Blocks;
using WireDataTypes;
using Xunit;

namespace VisualAnalog.Tests
{
	/// <summary>The vector generator (005, DortaTor.Vector.Common) and the I/Q corrections (018) on a canvas.</summary>
	public class VectorAndIqTests
	{
		/// <summary>Runs block -> catcher once on a canvas and returns what arrived.</summary>
		static WD_Samples Run(BaseBlock source, BaseBlock process)
		{
			using (Form form = new Form())
			{
				BlockView view = TestBlocks.Canvas(form);
				Probe sink = new Probe();
				// With no process block the source feeds the Probe directly. Otherwise the source
				// feeds the process block, which feeds the Probe.
				TestBlocks.Chain(view, process == null ? new[] { source, sink } : new[] { source, process, sink });
				view.RefreshData(BlockView.RefreshConstants.Once, 1);
				// The Probe's input is taken before the form is disposed.
				return (WD_Samples)sink.Input;
			}
		}

		static double[] Iq(Func<int, double> i, Func<int, double> q, int n)
		{
			return Enumerable.Range(0, 2 * n).Select(k => k % 2 == 0 ? i(k / 2) : q(k / 2)).ToArray();
		}

		static double Mean(double[] iq, Func<double, double, double> f)
		{
			double s = 0;
			for (int k = 0; k < iq.Length; k += 2) s += f(iq[k], iq[k + 1]);
			// Divides by the number of pairs, not by the number of values.
			return s / (iq.Length / 2);
		}

		[Fact]
		public void VectorGeneratorOutputsTheFileItLoadedAndReopensOnACanvas()
		{
			string file = Path.Combine(Path.GetTempPath(), "va_vector_test.txt");
			// The file mixes a comment line with space, comma and tab separators. All three rows
			// must still read as the pairs (1,−1), (2,−2), (3,−3).
			File.WriteAllText(file, "# I Q\n1 -1\n2,-2\n3\t-3\n");
			// a block's saved config with a vector configuration naming the file
			XmlDocument doc = new XmlDocument();
			XmlElement elem = (XmlElement)doc.AppendChild(doc.CreateElement("block"));
			new SB_VectorGenerator().SaveConfig(doc, elem);
			XmlElement config = (XmlElement)elem.AppendChild(doc.CreateElement("VectorConfigurationFile"));
			// The path is put into the attribute as it is, so a path containing quotes or & would
			// make this InnerXml invalid.
			config.InnerXml = "<DataFile path=\"" + file + "\" sampleRate=\"2e6\"/>";
			config.SetAttribute("selectedIndex", "0");
			SB_VectorGenerator gen = new SB_VectorGenerator();
			Assert.True(gen.LoadConfig(doc, elem));

			WD_Samples output = Run(gen, null);
			Assert.IsType<WD_WaveformComplex>(output);
			Assert.Equal(new double[] { 1, -1, 2, -2, 3, -3 }, output.Data);
			Assert.Equal(2e6, output.get_SampleFreq(DotNETRoutines.Constants.FreqUnits.Hz));

			// the saved config names the same file and rate
			XmlDocument saved = new XmlDocument();
			XmlElement savedElem = (XmlElement)saved.AppendChild(saved.CreateElement("block"));
			Assert.True(gen.SaveConfig(saved, savedElem));
			XmlElement fileElem = (XmlElement)savedElem.SelectSingleNode("VectorConfigurationFile/DataFile");
			Assert.Equal(file, fileElem.GetAttribute("path"));
			Assert.Equal(2e6, double.Parse(fileElem.GetAttribute("sampleRate"), System.Globalization.CultureInfo.InvariantCulture));

			// a canvas Vector Generator -> probe, saved and opened again, holds both and gives the same samples
			using (Form form = new Form())
			using (Form form2 = new Form())
			{
				BlockView view = TestBlocks.Canvas(form);
				SB_VectorGenerator onCanvas = new SB_VectorGenerator();
				Assert.True(onCanvas.LoadConfig(saved, savedElem));
				TestBlocks.Chain(view, onCanvas, new Probe());
				// Reopen writes the canvas out and reads it into the second form. The samples are
				// compared only after that reload.
				BlockView loaded = TestBlocks.Reopen(view, form2);
				loaded.RefreshData(BlockView.RefreshConstants.Once, 1);
				Assert.Equal(output.Data, ((Probe)loaded.Blocks[1]).Data);
			}

			// a file whose rows differ in column count is refused
			File.WriteAllText(file, "1 -1\n2\n");
			config.SetAttribute("selectedIndex", "0");
			Assert.False(new SB_VectorGenerator().LoadConfig(doc, elem));
		}

		[Fact]
		public void VectorGeneratorSettingsReopenAtTheSizeTheyWereClosedWith()
		{
			using (Form form = new Form())
			{
				SB_VectorGenerator gen = new SB_VectorGenerator();
				TestBlocks.Chain(TestBlocks.Canvas(form), gen);
				BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
				// The first item of the fbTop bar is the button that opens the settings form.
				object settingsButton = ((CustomForms.FlatBar)typeof(SB_VectorGenerator).GetField("fbTop", flags).GetValue(gen)).Items[0];
				Func<frmVectorGenerator> open = () =>
				{
					typeof(SB_VectorGenerator).GetMethod("ToolButton_Click", flags).Invoke(gen, new[] { settingsButton, EventArgs.Empty });
					return (frmVectorGenerator)typeof(SB_VectorGenerator).GetField("_frmSettings", flags).GetValue(gen);
				};
				frmVectorGenerator settings = open();
				System.Drawing.Size first = settings.Size;
				((Button)settings.AcceptButton).PerformClick();
				settings = open();
				Button ok = (Button)settings.AcceptButton;
				Assert.Equal(first, settings.Size);
				// The OK button's screen rectangle must lie inside the client area of the reopened
				// form.
				Assert.True(settings.ClientRectangle.Contains(settings.RectangleToClient(ok.RectangleToScreen(ok.ClientRectangle))));
				((Button)settings.CancelButton).PerformClick();
			}
		}

		[Fact]
		public void DcCorrectionRemovesTheOffsetOfIAndQ()
		{
			int n = 256;
			double[] input = Iq(k => Math.Cos(0.1 * k) + 0.5, k => Math.Sin(0.1 * k) - 0.25, n);
			double[] output = Run(new DataSource(new WD_WaveformComplex(input, 1)), new PB_DC_Corr()).Data;
			Assert.Equal(0, Mean(output, (i, q) => i), 9);
			Assert.Equal(0, Mean(output, (i, q) => q), 9);
			Assert.Equal(input[0] - Mean(input, (i, q) => i), output[0], 9);
		}

		[Fact]
		public void QecBalancesGainAndPhaseOfQ()
		{
			// Q 20% too strong and 10 degrees off quadrature
			int n = 1024;
			double phi = 10 * Math.PI / 180;
			// 37 whole cycles fit in 1024 samples, so the I·Q mean and the power means have no
			// partial-cycle leftovers.
			double[] input = Iq(k => Math.Cos(2 * Math.PI * 37 * k / n), k => 1.2 * Math.Sin(2 * Math.PI * 37 * k / n + phi), n);
			double[] output = Run(new DataSource(new WD_WaveformComplex(input, 1)), new PB_QEC()).Data;
			Assert.Equal(0, Mean(output, (i, q) => i * q), 9);
			Assert.Equal(Mean(output, (i, q) => i * i), Mean(output, (i, q) => q * q), 9);
			Assert.Equal(input.Where((v, k) => k % 2 == 0), output.Where((v, k) => k % 2 == 0));
		}
	}
}
