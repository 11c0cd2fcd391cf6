/*
 * Tests the main window's features in two ways. In process, they build frmCanvas, frmComponents,
 * frmLog and frmOptions directly and drive them through public members or reflection. Out of
 * process, they start the built executable under mono and talk to its automation server over TCP.
 * The in-process tests share the static Ran list, so a test clears it before checking run order.
 * The out-of-process tests always go StartProgram, then Connect, then Client or WaitOpen, and kill
 * the program in a finally block; keys that only the real window handles are sent through Xlib by
 * TypeKeys.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using BaseBlockControls;
using CustomForms;
using RALDAREN.App;
using WireDataTypes;
using Xunit;

namespace VisualAnalog.Tests
{
	/// <summary>The main window's jobs (024): frmCanvas, frmComponents and the other forms in process;
	/// frmMain itself as a separate program (it reads the ini beside the running executable).</summary>
	public class ProgramTests
	{
		/// <summary>
		/// Shared by every test: Tone and Plot append themselves here in the order their
		/// ProcessData runs, so a test must clear it before asserting a sequence.
		/// </summary>
		static readonly List<BaseBlock> Ran = new List<BaseBlock>();

		/// <summary>
		/// A source whose only output is always ready and is a two-sample real waveform, so a
		/// canvas holding it runs with no setup.
		/// </summary>
		public class Tone : SourceBlock
		{
			public override WireData GetOutputData(int Index) { return new WD_WaveformReal(new double[] { 1, 2 }, 1); }
			public override Type GetOutputDataType(int Index) { return typeof(WD_WaveformReal); }
			public override bool GetOutputDataReady(int Index) { return true; }
			public override bool ProcessData() { Ran.Add(this); return true; }
		}

		/// <summary>
		/// Accepts only WD_WaveformReal on its input, which is what lets Connect(tone, 0, plot, 0)
		/// succeed in WiredCanvas.
		/// </summary>
		public class Plot : ResultsBlock
		{
			public override bool CheckInputDataType(int Index, Type DataType) { return DataType == typeof(WD_WaveformReal); }
			public override bool ProcessData() { Ran.Add(this); return true; }
		}

		/// <summary>
		/// The canvas is shown before use; View then finds its BlockView as the first control.
		/// </summary>
		static frmCanvas NewCanvas()
		{
			frmCanvas canvas = new frmCanvas(new StatusBarPanelMsg());
			canvas.Show();
			return canvas;
		}

		/// <summary>
		/// Relies on the BlockView being Controls[0]; the cast throws if another control comes
		/// first.
		/// </summary>
		static BlockView View(frmCanvas canvas)
		{
			return (BlockView)canvas.Controls[0];
		}

		/// <summary>
		/// The shared two-block fixture: Tone at (40, 40) with output 0 wired to input 0 of Plot at
		/// (240, 80), a location the save test checks after reopening.
		/// </summary>
		static frmCanvas WiredCanvas()
		{
			frmCanvas canvas = NewCanvas();
			Tone tone = new Tone();
			Plot plot = new Plot();
			View(canvas).Blocks.Add(tone, 40, 40);
			View(canvas).Blocks.Add(plot, 240, 80);
			Assert.True(View(canvas).Connect(tone, 0, plot, 0));
			return canvas;
		}

		[Fact]
		public void CanvasWithTwoWiredBlocksSavedAndReopenedIsTheSameAndRuns()
		{
			// A fixed temp path, overwritten on every run.
			string file = Path.Combine(Path.GetTempPath(), "va_saved.vac");
			using (frmCanvas canvas = WiredCanvas())
			{
				canvas.DisplayName = "Two blocks";
				canvas.Locked = true;
				Assert.True(canvas.SaveAs(file));
				// A successful SaveAs leaves the canvas marked unchanged.
				Assert.False(canvas.StateChanged);
			}
			using (frmCanvas canvas = NewCanvas())
			{
				Assert.True(canvas.Open(file));
				Assert.Equal("Two blocks", canvas.DisplayName);
				Assert.True(canvas.Locked);
				Assert.Equal(file, canvas.FileName);
				BlockList blocks = View(canvas).Blocks;
				// The round trip keeps block order as well as type: Tone first, Plot second.
				Assert.Equal(new[] { typeof(Tone), typeof(Plot) }, new[] { blocks[0].GetType(), blocks[1].GetType() });
				Assert.Equal(new Point(240, 80), blocks[1].Location);
				// The wire survives: input node 0 of the reopened Plot targets a node owned by the
				// reopened Tone.
				Assert.Same(blocks[0], ((IBlockInput)blocks[1]).Node(0).TargetNode.ParentBlock);

				// Canvas > Run (the main window runs each selected canvas once) and the scripted Run
				Ran.Clear();
				Assert.True(canvas.Run(BlockView.RefreshConstants.Once, 1));
				Assert.Equal(1, canvas.RunCount(2));
				// Six entries are three passes in all, one from Run and two from RunCount(2), each
				// processing Tone before Plot.
				Assert.Equal(new BaseBlock[] { blocks[0], blocks[1], blocks[0], blocks[1], blocks[0], blocks[1] }, Ran.ToArray());
			}

			// an old .xml block file opens unlocked and is saved as .vac
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			// Rebuilds the old format by copying each child of the saved canvas root under a
			// BlockConfig root; only child nodes are copied, not attributes of the canvas element.
			XmlElement old = doc.CreateElement("BlockConfig");
			foreach (XmlNode node in doc["canvas"].ChildNodes)
				old.AppendChild(node.CloneNode(true));
			string xml = Path.Combine(Path.GetTempPath(), "va_old.xml");
			File.WriteAllText(xml, old.OuterXml);
			using (frmCanvas canvas = NewCanvas())
			{
				Assert.True(canvas.Open(xml));
				Assert.Equal(2, View(canvas).Blocks.Count);
				Assert.False(canvas.Locked);
				// The canvas reports a .vac name beside the old file, not the .xml it was read
				// from.
				Assert.Equal(Path.ChangeExtension(xml, ".vac"), canvas.FileName);
			}
		}

		[Fact]
		public void UndoAfterAddingABlockRemovesItAndRedoBringsItBack()
		{
			using (MDIContainerForm main = new MDIContainerForm())
			{
				main.Show();
				frmCanvas canvas = NewCanvas();
				// AddChildForm is non-public; the parameter-type array picks the overload taking
				// MDIChildForm, and registering the canvas is what lets the container's Undo and
				// Redo reach it.
				typeof(MDIContainerForm).GetMethod("AddChildForm", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(MDIChildForm) }, null).Invoke(main, new object[] { canvas });
				// Activated after registration; the Undo and Redo calls below act on this canvas,
				// as the assertions check.
				canvas.Activate();
				Tone tone = new Tone();
				canvas.AddBlock(tone);
				Assert.True(canvas.StateChanged);
				// The add pushes one named entry on the canvas's undo stack.
				Assert.Equal("Add Block(s)", canvas.UndoStack.Peek().Name);

				// Undo and Redo are private parameterless methods, called through reflection with
				// null arguments.
				typeof(MDIContainerForm).GetMethod("Undo", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, null);
				Assert.Empty(View(canvas).Blocks);
				typeof(MDIContainerForm).GetMethod("Redo", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, null);
				// Redo restores the same block instance, not a new one.
				Assert.Same(tone, View(canvas).Blocks[0]);
			}
		}

		[Fact]
		public void ComponentsListTheBlocksByCategoryAndAddOneToTheCanvas()
		{
			using (frmComponents components = new frmComponents(new StatusBarPanelMsg()))
			using (frmCanvas canvas = NewCanvas())
			{
				BlockTreeNode graph = null;
				// Walks two levels, categories then their blocks; the last node under Results
				// named Graph is kept.
				foreach (TreeNode category in ((BlockTreeView)components.Controls[0]).Nodes)
					foreach (TreeNode node in category.Nodes)
						if (category.Text == "Results" && node.Text == "Graph")
							graph = (BlockTreeNode)node;
				Assert.NotNull(graph);

				// The components form raises BlockAddRequest instead of touching a canvas; this
				// handler routes the new block to the test canvas.
				components.BlockAddRequest += (sender, e) => canvas.AddBlock(e.Block);
				((BlockTreeView)components.Controls[0]).SelectedNode = graph;
				// The double-click handler is called with a null sender and acts on the
				// SelectedNode set just above, so these two steps must stay in this order.
				typeof(frmComponents).GetMethod("tvComponents_DoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(components, new object[] { null, EventArgs.Empty });
				// The node yields a new RB_Graph instance, which becomes the canvas's first block.
				Assert.Equal("ResultsBlockControls.RB_Graph", View(canvas).Blocks[0].GetType().FullName);
			}
		}

		[Fact]
		public void NewCanvasTemplatesComeFromTheIniBuilders()
		{
			// Saved and restored at the end so later tests see the same working directory.
			string dir = Environment.CurrentDirectory;
			// The ini is read from the test output folder, not from the working directory.
			Assert.True(Ini.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VisualAnalog.ini")));
			IniObjectList builders = Ini.Config.ConfigObjectList("builder_list");
			string file = Path.Combine(Path.GetTempPath(), "va_template.vac");
			using (frmCanvas canvas = WiredCanvas())
			{
				canvas.DisplayName = "My template";
				Assert.True(canvas.SaveAs(file));
			}
			using (frmCanvas canvas = NewCanvas())
			{
				IniObject blank = builders.ConfigObject("blank");
				// The blank builder gets an empty argument; the template builder below gets the
				// saved canvas path.
				ICanvasBuilder builder = (ICanvasBuilder)blank.LoadObject(blank.SourceDocument, blank.SourceElement, "");
				Assert.True(builder.BuildCanvas(View(canvas)));
				Assert.Empty(View(canvas).Blocks);

				IniObject template = builders.ConfigObject("template");
				builder = (ICanvasBuilder)template.LoadObject(template.SourceDocument, template.SourceElement, file);
				Assert.True(builder.BuildCanvas(View(canvas)));
				Assert.Equal(2, View(canvas).Blocks.Count);
				// The builder's IDescriptive name comes from the DisplayName saved in the template
				// file.
				Assert.Equal("My template", ((RALDAREN.IDescriptive)builder).Name);
			}
			Environment.CurrentDirectory = dir;
		}

		[Fact]
		public void ExternalToolRunsFromItsMenuItemAndKeepsItsSettings()
		{
			string file = Path.Combine(Path.GetTempPath(), "va_tool_ran");
			// Deleted first so its existence afterwards proves the tool ran this time.
			File.Delete(file);
			ExternalTool tool = new ExternalTool { Title = "Touch", Command = "touch", Arguments = file };
			XmlDocument doc = new XmlDocument();
			XmlElement elem = doc.CreateElement("ext_tool");
			// The tool goes through an XML round trip, so the click below also checks that Command
			// and Arguments survived it.
			tool.ToXmlNode(doc, elem);
			ExternalTool loaded = new ExternalTool();
			loaded.FromXmlNode(doc, elem);
			// Assigning MenuItem must hook the click up, since clicking the item is the only thing
			// that launches the command here.
			loaded.MenuItem = new ToolStripMenuItem(loaded.DisplayText);
			loaded.MenuItem.PerformClick();
			// The command runs as a separate process; this polls up to 100 times, 50 ms apart,
			// about five seconds.
			for (int i = 0; i < 100 && !File.Exists(file); i++)
				Thread.Sleep(50);
			Assert.True(File.Exists(file));
		}

		[Fact]
		public void LogWindowShowsOnlyTheChosenLevels()
		{
			// These settings are process-wide statics, so they are saved here and put back in
			// finally whatever the test does.
			bool info = userSettingsContainer.setLogInfom, warning = userSettingsContainer.setLogWarningm, error = userSettingsContainer.setLogErrorm;
			try
			{
				userSettingsContainer.setLogInfom = false;
				userSettingsContainer.setLogWarningm = true;
				userSettingsContainer.setLogErrorm = false;
				using (frmLog log = new frmLog())
				{
					// Four levels are written, but with only warnings enabled only the third line
					// is expected to appear.
					log.appendText("Ready", StatusConstants.Normal);
					log.appendText("Loading...", StatusConstants.Busy);
					log.appendText("Check the clock", StatusConstants.Warning);
					log.appendText("Capture failed", StatusConstants.Error);
					// Exactly one non-empty line, so a trailing empty line after the last newline
					// is ignored.
					Assert.Single(((RichTextBox)log.Controls[0]).Lines, line => line != "");
					// EndsWith allows text written ahead of the message on the same line.
					Assert.EndsWith("Check the clock", ((RichTextBox)log.Controls[0]).Lines[0]);
				}
			}
			finally
			{
				userSettingsContainer.setLogInfom = info;
				userSettingsContainer.setLogWarningm = warning;
				userSettingsContainer.setLogErrorm = error;
			}
		}

		[Fact]
		public void OptionsAreKeptInTheConfigurationAndReadBack()
		{
			XmlDocument doc = new XmlDocument();
			// saved holds the settings from before the dialog, changed those after OK; the finally
			// block restores from saved.
			XmlElement saved = doc.CreateElement("GlobalOptions"), changed = doc.CreateElement("GlobalOptions");
			userSettingsContainer.writeCfg(doc, saved);
			try
			{
				using (frmOptions options = new frmOptions())
				{
					options.Show();
					// The dialog's controls are private fields, so they are read by name through
					// reflection.
					Func<string, object> control = name => typeof(frmOptions).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(options);
					((RadioButton)control("LargeNodeBtn")).Checked = true;
					((CheckBox)control("stopCaptureOnError")).Checked = true;
					((RadioButton)control("AllCanPrntRBtn")).Checked = true;
					((Button)options.AcceptButton).PerformClick();
				}
				// Writes the changed settings, resets the statics from saved, then reads changed
				// back. The assertions therefore show values that came through the configuration,
				// not values the dialog set directly.
				userSettingsContainer.writeCfg(doc, changed);
				userSettingsContainer.readCfg(doc, saved);
				Assert.True(userSettingsContainer.readCfg(doc, changed));
				// Choosing the large node button gives a node size of 10 by 16.
				Assert.Equal(new Size(10, 16), userSettingsContainer.nodeSizem);
				Assert.True(userSettingsContainer.stopCaptureOnErrorm);
				Assert.Equal(userSettingsContainer.printAreaOptions.AllCanvases, userSettingsContainer.printModem);
			}
			finally
			{
				userSettingsContainer.readCfg(doc, saved);
			}
		}

		[Fact]
		public void CanvasImageForPrintingShowsItsBlocks()
		{
			using (frmCanvas canvas = WiredCanvas())
			using (frmCanvas empty = NewCanvas())
			{
				// Counts distinct colours, sampling every second pixel in each direction, so a
				// quarter of the pixels.
				Func<Bitmap, int> colours = image =>
				{
					HashSet<int> seen = new HashSet<int>();
					for (int x = 0; x < image.Width; x += 2)
						for (int y = 0; y < image.Height; y += 2)
							seen.Add(image.GetPixel(x, y).ToArgb());
					return seen.Count;
				};
				// More than two colours beyond the empty canvas's count shows that the blocks and
				// the wire were drawn into the image.
				Assert.True(colours(canvas.getBitmap(false)) > colours(empty.getBitmap(false)) + 2);
			}
		}

		/// <summary>The program as the README starts it, with its cfg kept in a temporary folder.</summary>
		internal static Process StartProgram(string args, DataReceivedEventHandler output = null)
		{
			// The executable is reached three levels up from the test output folder.
			string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../bin/VisualAnalog.exe"));
			// The exe path is quoted so spaces survive; the two fixed flags come first, then the
			// caller's arguments.
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" --no-startup-prompt --enable-automation " + args)
				{ UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
			// MONO_IOMAP=all makes Mono match file paths without regard to case.
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			// XDG_CONFIG_HOME points the program's configuration at a temp folder, so the user's
			// own settings are not touched.
			info.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(Path.GetTempPath(), "va_config");
			Process program = Process.Start(info);
			// its console output is read (and dropped without a handler), so the program never writes to a closed pipe
			program.OutputDataReceived += output;
			program.ErrorDataReceived += output;
			program.BeginOutputReadLine();
			program.BeginErrorReadLine();
			return program;
		}

		/// <summary>Connects to the automation server of a started program; null once it has ended.</summary>
		internal static TcpClient Connect(Process program)
		{
			// Up to 600 tries 100 ms apart, about a minute, stopping early once the program exits;
			// null is returned in either case.
			for (int i = 0; i < 600 && !program.HasExited; i++)
			{
				try
				{
					// The automation server's fixed loopback port; a refused connection means it
					// is not listening yet.
					return new TcpClient("127.0.0.1", 55001);
				}
				catch (SocketException)
				{
					Thread.Sleep(100);
				}
			}
			return null;
		}

		/// <summary>Sends one request line to the automation server and returns its one-line reply.</summary>
		internal static Func<string, string> Client(TcpClient client)
		{
			StreamReader reader = new StreamReader(client.GetStream());
			// A bare line feed ends each request on every platform, and AutoFlush sends it before
			// ReadLine blocks for the reply.
			StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
			// Each request gets exactly one reply line, and reader and writer share one stream, so
			// calls must not overlap.
			return request => { writer.WriteLine(request); return reader.ReadLine(); };
		}

		[Fact]
		public void CommandLineOpensACanvasAndACanvasList()
		{
			string templates = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../bin/Templates"));
			string a = Path.Combine(templates, "SingleToneFFT.vac"), b = Path.Combine(templates, "SingleToneFFTData.vac");
			string list = Path.Combine(Path.GetTempPath(), "va_list.vacl");
			// A list in which a is selected and b has focus, with SelMode off.
			File.WriteAllText(list, "<canList><GlobalStgs SelMode=\"false\"/><can0 filename=\"" + a + "\" sel=\"true\" foc=\"false\"/>" +
				"<can1 filename=\"" + b + "\" sel=\"false\" foc=\"true\"/></canList>");
			// The first pass opens the single canvas a, the second the list, so b must be open
			// only in the second pass.
			foreach (string canvas in new[] { a, list })
			{
				Process program = StartProgram("--canvas \"" + canvas + "\"");
				try
				{
					using (TcpClient client = Connect(program))
					{
						Func<string, string> call = Client(client);
						// the program opens the file after its server has started, so the client waits for it
						string isOpenA = "<call object=\"Globals\" member=\"IsOpen\"><arg>" + a + "</arg></call>";
						// Polls for up to ten seconds; the assertion below makes the final check.
						for (int i = 0; i < 100 && !call(isOpenA).Contains(">True<"); i++)
							Thread.Sleep(100);
						Assert.Contains(">True<", call(isOpenA));
						Assert.Contains(canvas == list ? ">True<" : ">False<", call("<call object=\"Globals\" member=\"IsOpen\"><arg>" + b + "</arg></call>"));
					}
				}
				finally
				{
					// Killed in finally so a failed assertion leaves no program running.
					program.Kill();
					program.WaitForExit();
				}
			}
		}

		/// <summary>Waits until the program behind client has opened file; returns the call to its server.</summary>
		static Func<string, string> WaitOpen(TcpClient client, string file)
		{
			Func<string, string> call = Client(client);
			string isOpen = "<call object=\"Globals\" member=\"IsOpen\"><arg>" + file + "</arg></call>";
			// Does not assert; callers check the open state themselves after it returns.
			for (int i = 0; i < 100 && !call(isOpen).Contains(">True<"); i++)
				Thread.Sleep(100);
			return call;
		}

		[Fact]
		public void CanvasListSavedWithRunSelectedCanvasOnlyReopensAllItsCanvases()
		{
			string templates = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../bin/Templates"));
			string a = Path.Combine(templates, "SingleToneFFT.vac"), b = Path.Combine(templates, "SingleToneFFTData.vac");
			string list = Path.Combine(Path.GetTempPath(), "va_sel.vacl");
			// as saveCanList writes it with "run selected canvas only" on and the second canvas on top
			File.WriteAllText(list, "<?xml version=\"1.0\" encoding=\"utf-8\"?><canList><GlobalStgs SelMode=\"true\" />" +
				"<can0 filename=\"" + a + "\" sel=\"false\" foc=\"false\" /><can1 filename=\"" + b + "\" sel=\"true\" foc=\"true\" /></canList>");
			Process program = StartProgram("--canvas \"" + list + "\"");
			try
			{
				using (TcpClient client = Connect(program))
				{
					// b, the canvas on top, is waited for first; a must then already be open too.
					Func<string, string> call = WaitOpen(client, b);
					Assert.Contains(">True<", call("<call object=\"Globals\" member=\"IsOpen\"><arg>" + b + "</arg></call>"));
					Assert.Contains(">True<", call("<call object=\"Globals\" member=\"IsOpen\"><arg>" + a + "</arg></call>"));
				}
			}
			finally
			{
				program.Kill();
				program.WaitForExit();
			}
		}

		[Fact]
		public void ClosingACanvasNotSelectedForRunningRaisesNoError()
		{
			string templates = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../bin/Templates"));
			string a = Path.Combine(templates, "SingleToneFFT.vac"), b = Path.Combine(Path.GetTempPath(), "va_unselected.vac");
			// A copy of the data template renamed so the canvas can be closed by the name
			// Unselected.
			File.WriteAllText(b, File.ReadAllText(Path.Combine(templates, "SingleToneFFTData.vac")).Replace("s_name=\"ToneFFT\"", "s_name=\"Unselected\""));
			string list = Path.Combine(Path.GetTempPath(), "va_unsel.vacl");
			File.WriteAllText(list, "<canList><GlobalStgs SelMode=\"false\"/><can0 filename=\"" + a + "\" sel=\"true\" foc=\"false\"/>" +
				"<can1 filename=\"" + b + "\" sel=\"false\" foc=\"true\"/></canList>");
			List<string> output = new List<string>();
			// Output handlers run on other threads, so the list is locked; e.Data is null at end
			// of stream, which the final check allows for.
			Process program = StartProgram("--canvas \"" + list + "\"", (sender, e) => { lock (output) output.Add(e.Data); });
			try
			{
				using (TcpClient client = Connect(program))
				{
					Func<string, string> call = WaitOpen(client, b);
					// Closing by name with false as the second argument returns an empty Void
					// result.
					Assert.Equal("<result type=\"Void\"></result>", call("<call object=\"Globals\" member=\"Close\"><arg>Unselected</arg><arg>false</arg></call>"));
					Assert.Contains(">False<", call("<call object=\"Globals\" member=\"IsOpen\"><arg>" + b + "</arg></call>"));
				}
			}
			finally
			{
				program.Kill();
				program.WaitForExit();
			}
			// the closed handler, which takes the canvas's toolbar button away, ran to its end (Mono prints what a handler throws)
			Assert.DoesNotContain(output, line => line != null && line.Contains("Exception"));
		}

		[Fact]
		public void ContinuousRunFromTheMainWindowEndsWhenTheStopBlockSeesTheHistogramFull()
		{
			// a tone of 1024 samples to a histogram of 3 runs' samples, whose "full" output feeds a Stop block,
			// and to a second (2^20 samples) that counts what ran
			string file = Path.Combine(Path.GetTempPath(), "va_stop.vac");
			using (frmCanvas canvas = NewCanvas())
			{
				// Wiring: tone into the router, router output 0 to the full histogram and output 1
				// to the counter, and output 1 of the full histogram to the Stop block.
				BaseBlock tone = new SourceBlockControls.SB_ToneGenerator(), router = new ProcessBlockControls.PB_Router(), stop = new ResultsBlockControls.RB_Stop();
				// HistSize is 3 × 1024 = 3072; the counter keeps its default size.
				ProcessBlockControls.PB_Histogram full = new ProcessBlockControls.PB_Histogram { HistSize = 3 * 1024 }, counter = new ProcessBlockControls.PB_Histogram();
				BlockView view = View(canvas);
				view.Blocks.Add(tone, 20, 40); view.Blocks.Add(router, 420, 40); view.Blocks.Add(full, 560, 40); view.Blocks.Add(counter, 560, 200); view.Blocks.Add(stop, 800, 40);
				Assert.True(view.Connect(tone, 0, router, 0) && view.Connect(router, 0, full, 0) && view.Connect(router, 1, counter, 0) && view.Connect(full, 1, stop, 0));
				Assert.True(canvas.SaveAs(file));
			}
			Process program = StartProgram("");
			try
			{
				using (TcpClient client = Connect(program))
				{
					Func<string, string> call = Client(client);
					// OpenAs names the canvas Stop, which is the prefix of object paths such as
					// Stop.Histogram2.
					call("<call object=\"Globals\" member=\"OpenAs\"><arg>Stop</arg><arg>" + file + "</arg></call>");
					// Canvas > Continuous Run (Ctrl+F5) in the main window runs the opened canvas, which is selected
					Assert.True(TypeKeys("VisualAnalog", 0xFFE3, 0xFFC2));
					Func<string> counted = () => call("<call object=\"Stop.Histogram2\" member=\"GetCurrentSize\"/>");
					// Three runs of 1024 samples put 3072 samples in the counter.
					for (int i = 0; i < 100 && !counted().Contains(">3072<"); i++)
						Thread.Sleep(100);
					// Still 3072 a second later shows the run stopped instead of merely passing
					// that count.
					Thread.Sleep(1000);
					Assert.Contains(">3072<", counted());
				}
			}
			finally
			{
				program.Kill();
				program.WaitForExit();
			}
		}

		/// <summary>
		/// The Xlib entry points TypeKeys needs to find a window and send it key events.
		/// </summary>
		[DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
		[DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);
		[DllImport("libX11.so.6")] static extern IntPtr XDefaultRootWindow(IntPtr display);
		[DllImport("libX11.so.6")] static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
		[DllImport("libX11.so.6")] static extern int XFetchName(IntPtr display, IntPtr window, out IntPtr name);
		[DllImport("libX11.so.6")] static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
		[DllImport("libX11.so.6")] static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref XKeyEvent e);

		/// <summary>
		/// Padded to 192 bytes so the native call can read a whole event's worth of memory through
		/// the ref argument.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 192)]
		struct XKeyEvent { public int type; public IntPtr serial; public int send_event; public IntPtr display, window, root, subwindow, time; public int x, y, x_root, y_root; public uint state, keycode; public int same_screen; }

		/// <summary>Types the keys (X keysyms, held down in order and let go in reverse, e.g. Control_L then F5) in the
		/// top-level window whose name starts with title.</summary>
		static bool TypeKeys(string title, params int[] keysyms)
		{
			// A null name opens the display given by the DISPLAY environment variable.
			IntPtr display = XOpenDisplay(IntPtr.Zero), root, parent, children, name;
			int count;
			// Only direct children of the root window are searched.
			XQueryTree(display, XDefaultRootWindow(display), out root, out parent, out children, out count);
			for (int i = 0; i < count; i++)
			{
				// children is a native array of window ids, read one pointer at a time.
				XKeyEvent e = new XKeyEvent { display = display, window = Marshal.ReadIntPtr(children, i * IntPtr.Size), root = root, same_screen = 1 };
				// XFetchName returns 0 for a window without a name, which is skipped.
				if (XFetchName(display, e.window, out name) == 0 || !Marshal.PtrToStringAnsi(name).StartsWith(title))
					continue;
				// KeyPress (2, KeyPressMask) for each, then KeyRelease (3, KeyReleaseMask) in reverse
				foreach (int k in keysyms.Concat(Enumerable.Reverse(keysyms).Select(k => -k)))
				{
					// Negative entries are the releases added by the Concat above; the absolute
					// value recovers the keysym.
					e.type = k > 0 ? 2 : 3;
					e.keycode = XKeysymToKeycode(display, (IntPtr)Math.Abs(k));
					XSendEvent(display, e.window, true, (IntPtr)(k > 0 ? 1 : 2), ref e);
				}
				// Only the first matching window gets the keys.
				XCloseDisplay(display);
				return true;
			}
			XCloseDisplay(display);
			// false when no top-level window matches the title.
			return false;
		}
	}
}
