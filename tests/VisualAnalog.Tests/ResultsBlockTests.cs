/*
 * Builds small canvases that feed fixed waveforms, FFT data or a single value from DataSource
 * blocks into the results blocks. The blocks are then driven through BlockView.RefreshData as a
 * run would drive them. Their private state is read through reflection to check what each one
 * shows, saves or does. Each test creates its own Form, so no canvas state carries over from one
 * test to another. Files go under the temp folder and are deleted after the test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using BaseBlockControls;
using CustomIO;
using ResultsBlockControls;
using WireDataTypes;
using Xunit;

namespace VisualAnalog.Tests
{
	/// <summary>The result blocks (022) fed from a source on a canvas, as the program joins them.</summary>
	public class ResultsBlockTests
	{
		/// <summary>
		/// Source i goes at (20, 40 + 120·i) and feeds input i of the block at (300, 40), so two
		/// inputs stack at y 40 and 160. Connect must succeed for every pair, or the test fails
		/// here rather than later during refresh.
		/// </summary>
		static BlockView Canvas(Form form, BaseBlock block, params WireData[] inputs)
		{
			form.Size = new System.Drawing.Size(900, 700);
			BlockView view = TestBlocks.Canvas(form);
			// sources first: Connect leaves the refresh order as the blocks were added
			DataSource[] srcs = new DataSource[inputs.Length];
			for (int i = 0; i < inputs.Length; i++)
				view.Blocks.Add(srcs[i] = new DataSource { Data = inputs[i] }, 20, 40 + 120 * i);
			view.Blocks.Add(block, 300, 40);
			for (int i = 0; i < inputs.Length; i++)
				Assert.True(view.Connect(srcs[i], 0, block, i));
			return view;
		}

		/// <summary>
		/// Reads a private instance field by its exact name. A misspelt name makes GetField return
		/// null, and the GetValue call on it then throws a NullReferenceException.
		/// </summary>
		static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		[Fact]
		public void GraphPlotsEachInputAsAPanelWithinMergedBounds()
		{
			using (Form form = new Form())
			{
				RB_Graph graph = new RB_Graph();
				BlockView view = Canvas(form, graph, new WD_WaveformReal(new double[] { 1, -30, 2, 0 }, 1),
					new WD_WaveformReal(new double[] { 5, 6, 7, 8, 9, 10 }, 1));
				view.RefreshData(BlockView.RefreshConstants.Once, 1);

				BlockGraphCtls.GraphData gd = Field<BlockGraphCtls.GraphData[]>(graph, "_graph_data")[0];
				// Each connected input gets its own panel, and PanelList is read at indices 1 and
				// 2 for the first and second input.
				Assert.Equal(2, gd.PanelList.Count);
				Assert.Equal(4, gd.PanelList[1].get_Data(1).Length);
				Assert.Equal(new double[] { 5, 6, 7, 8, 9, 10 }, (double[])gd.PanelList[2].get_Data(1).YArray);
				// X spans the longer second input, Y the larger first one (±next power of two)
				AxBlockGraphCtls.AxRALDARENGraph plot = Field<AxBlockGraphCtls.AxRALDARENGraph>(graph, "grData0");
				Assert.True(plot.DataLoaded);
				// X runs from 0 to 5 because the longer input has 6 samples at rate 1. Y is ±32
				// because the largest magnitude, 30 from the first input, rounds up to the power
				// of two 32.
				Assert.Equal(new double[] { 0, -32, 5, 32 }, new[] { plot.XMin, plot.YMin, plot.XMax, plot.YMax });
			}
		}

		[Fact]
		public void FloatedPlotSavesAsAnImageOfItsPixels()
		{
			string file = Path.Combine(Path.GetTempPath(), "va_plot_" + Guid.NewGuid().ToString("N") + ".png");
			using (Form form = new Form())
			{
				RB_Graph graph = new RB_Graph();
				BlockView view = Canvas(form, graph, new WD_WaveformReal(new double[] { 0, 100, -100, 50 }, 1));
				view.RefreshData(BlockView.RefreshConstants.Once, 1);
				// The button size is taken before floating so that it can be compared after the
				// plot has floated twice.
				System.Drawing.Size button = Field<CustomForms.FlatBarButton[]>(graph, "_buttons")[0].Size;
				graph.FloatForm();
				frmPlot plot = Field<frmPlot>(graph, "_frm_plot");
				// Lets the floated form process its pending messages before its size is recorded
				// and its pixels are saved.
				Application.DoEvents();
				System.Drawing.Size size = plot.Size;
				try
				{
					plot.SaveForm(file);
					// the red trace (Color1 255) is in the image
					using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(file))
						Assert.Contains(Enumerable.Range(0, image.Width * image.Height),
							i => image.GetPixel(i % image.Width, i / image.Width).ToArgb() == System.Drawing.Color.Red.ToArgb());
				}
				finally
				{
					// The plot is closed before the second FloatForm call, so that call builds a
					// fresh plot whose size can be compared.
					plot.Close();
					File.Delete(file);
				}
				// floated again, the plot has the size it had and the block's buttons theirs
				graph.FloatForm();
				plot = Field<frmPlot>(graph, "_frm_plot");
				Assert.Equal(size, plot.Size);
				Assert.Equal(button, Field<CustomForms.FlatBarButton[]>(graph, "_buttons")[0].Size);
				plot.Close();
			}
		}

		[Fact]
		public void SaveDataWritesTheFrequenciesAndLevelsOfAnFft()
		{
			string file = Path.GetTempFileName();
			using (Form form = new Form())
			{
				RB_Graph graph = new RB_Graph();
				// 4 complex samples at 8 MHz (re/im interleaved): bins at DC, 2 and 4 MHz
				BlockView view = Canvas(form, graph, new WD_FFT_Real(new double[] { 1, 0, 0.1, 0, 0.5, 0.5, 0, 0.01 }, 8));
				view.RefreshData(BlockView.RefreshConstants.Once, 1);
				// as Save Data As... writes the chosen input, past its file dialog
				DataTypes.ICsvFileWriter input = (DataTypes.ICsvFileWriter)Field<System.Collections.Generic.List<WireData>>(graph, "_input_data")[0];
				// Uses the settings of input 0 from DataSettingsList, the same index as the input
				// being written.
				Assert.True(input.WriteCsvAll(file, (DataTypes.GraphDataSettings)graph.DataSettingsList[0]));
			}
			string[] lines = File.ReadAllLines(file);
			File.Delete(file);
			Assert.Equal("X,Y", lines[0]);
			// Four samples at 8 MHz give bins 2 MHz apart. Only DC through the Nyquist bin at 4
			// MHz are written, so the file has three data rows.
			Assert.Equal(new double[] { 0, 2e6, 4e6 }, lines.Skip(1).Select(l => double.Parse(l.Split(',')[0])));
			// The levels equal 20·log10 of each bin's magnitude: 1 gives 0, 0.1 gives -20, and
			// |0.5+0.5j| ≈ 0.707 gives -3.01 dB.
			Assert.Equal(new double[] { 0, -20, -3.01 }, lines.Skip(1).Select(l => Math.Round(double.Parse(l.Split(',')[1]), 2)));
		}

		[Fact]
		public void DataGridShowsOneRowPerSampleInTheChosenBase()
		{
			using (Form form = new Form())
			{
				RB_DataGrid grid = new RB_DataGrid();
				BlockView view = Canvas(form, grid, new WD_WaveformReal(new double[] { 1.5, 255, -2 }, 1));
				view.RefreshData(BlockView.RefreshConstants.Once, 1);
				DataGrid dg = Field<DataGrid>(grid, "dgData");
				Assert.Equal(3, ((System.Collections.IList)dg.DataSource).Count);
				// Each row holds one sample in column 0, and decimal values keep their fraction
				// and sign.
				Assert.Equal(new[] { "1.5", "255", "-2" }, new[] { dg[0, 0], dg[1, 0], dg[2, 0] });

				XmlDocument doc = new XmlDocument();
				XmlElement e = doc.CreateElement("block");
				e.SetAttribute("numFormat", "Hexadecimal");
				// A new number format only applies after LoadConfig, and the grid shows it only
				// after the next refresh. In hexadecimal, 255 shows as FF.
				grid.LoadConfig(doc, e);
				view.RefreshData(BlockView.RefreshConstants.Once, 1);
				Assert.Equal("FF", Field<DataGrid>(grid, "dgData")[1, 0]);
			}
		}

		/// <summary>
		/// Starts from the block's own saved config, switches on auto_save and points File_0 at the
		/// target file, then loads it back. A single refresh then writes the file. The file is read
		/// only after the form is disposed.
		/// </summary>
		static double[] SaveAndRead(WD_Samples data, string file, Func<ArrayReader, double[]> read)
		{
			using (Form form = new Form())
			{
				RB_PatternSaver saver = new RB_PatternSaver();
				BlockView view = Canvas(form, saver, data);
				XmlDocument doc = new XmlDocument();
				XmlElement e = (XmlElement)doc.AppendChild(doc.CreateElement("block"));
				saver.SaveConfig(doc, e);
				e["properties"].SetAttribute("auto_save", "True");
				e["File_0"].InnerText = file;
				Assert.True(saver.LoadConfig(doc, e));
				view.RefreshData(BlockView.RefreshConstants.Once, 1);
			}
			using (ArrayReader reader = new ArrayReader(file))
				return read(reader);
		}

		[Fact]
		public void PatternSaverWritesSamplesThatReadBack()
		{
			string dir = Path.Combine(Path.GetTempPath(), "va_saver_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			try
			{
				double[] samples = { 0, 12.25, -7, 4095 };
				Assert.Equal(samples, SaveAndRead(new WD_WaveformReal(samples, 1), Path.Combine(dir, "a.txt"), r => r.ReadDouble()));
				// a .hex name writes hex text
				string hex = Path.Combine(dir, "a.hex");
				double[] codes = { 0, 10, 255, 4095 };
				Assert.Equal(codes, SaveAndRead(new WD_WaveformReal(codes, 1), hex, r => r.ReadDouble((NumberFormats.IHexConversion)new NumberFormats.HexConversion())));
				Assert.Equal("ff", File.ReadAllLines(hex)[2]);
				// encrypted data is written scrambled; the same keyed stream restores it
				WD_WaveformReal secret = new WD_WaveformReal(codes, 1);
				secret.SecurityLevel = RALDAREN.DataSecurityLevel.Encrypted;
				string enc = Path.Combine(dir, "e.txt");
				// The reader returns null because only the file that gets written is needed here.
				SaveAndRead(secret, enc, r => null);
				Assert.NotEqual(new[] { "0", "10", "255", "4095" }, File.ReadAllLines(enc));
				using (ArrayReader reader = new ArrayReader(enc))
					Assert.Equal(new ushort[] { 0, 10, 255, 4095 }, reader.ReadUShort(10, Encryption.RNG_Encoder));
			}
			finally { Directory.Delete(dir, true); }
		}

		[Fact]
		public void CommentTextIsSavedWithTheCanvasAndLoadsBack()
		{
			using (Form form = new Form())
			using (Form form2 = new Form())
			{
				BlockView view = TestBlocks.Canvas(form);
				CommentBlock comment = new CommentBlock();
				view.Blocks.Add(comment, 40, 40);
				// as the user edits it: the edit button, typing, then leaving the box
				Func<string, MethodInfo> on = name => typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
				on("OnClick").Invoke(Field<Control>(comment, "btnEdit"), new object[] { EventArgs.Empty });
				TextBox box = Field<TextBox>(comment, "txtEdit");
				// The text contains <, > and &, so the round trip also covers XML escaping in the
				// saved config.
				box.Text = "Tone <1> & 2";
				on("OnValidated").Invoke(box, new object[] { EventArgs.Empty });
				XmlDocument doc = new XmlDocument(), file = new XmlDocument();
				Assert.True(view.SaveConfig(doc, (XmlElement)doc.AppendChild(doc.CreateElement("canvas"))));

				// The config is reparsed from its serialized text, so loading reads only what was
				// actually written out.
				file.LoadXml(doc.OuterXml);
				BlockView loaded = TestBlocks.Canvas(form2);
				Assert.True(loaded.LoadConfig(file, file.DocumentElement));
				Assert.Equal("Tone <1> & 2", Field<Label>(loaded.Blocks[0], "lblComment").Text);
			}
		}

		[Fact]
		public void StopBlockEndsTheRunOnlyOnANonZeroValue()
		{
			foreach (double value in new double[] { 0, 1 })
				using (Form form = new Form())
				{
					BlockView view = Canvas(form, new RB_Stop(), new WD_Double(value));
					view.RefreshData(BlockView.RefreshConstants.Count, 3);
					// With 0 the source runs all 3 counted times. With 1 the run stops after the
					// first pass.
					Assert.Equal(value == 0 ? 3 : 1, ((DataSource)view.Blocks[0]).Runs);
				}
		}
	}
}
