using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using BaseBlockControls;
using WireDataTypes;
using Xunit;

namespace VisualAnalog.Tests
{
	/// <summary>The canvas (006) and the wire data types (016), through BlockView as the program uses it.</summary>
	public class CanvasTests
	{
		static readonly List<BaseBlock> Ran = new List<BaseBlock>();

		public class WaveSource : SourceBlock
		{
			public override WireData GetOutputData(int Index) { return new WD_WaveformReal(new double[] { 1, 2, 3 }, 1); }
			public override Type GetOutputDataType(int Index) { return typeof(WD_WaveformReal); }
			public override bool GetOutputDataReady(int Index) { return true; }
			public override bool ProcessData() { Ran.Add(this); return true; }
		}

		public class WaveProcess : ProcessBlock
		{
			public override bool CheckInputDataType(int Index, Type DataType) { return DataType == typeof(WD_WaveformReal); }
			public override bool ProcessData() { Ran.Add(this); return true; }
		}

		public class WaveResults : ResultsBlock
		{
			public override bool CheckInputDataType(int Index, Type DataType) { return DataType == typeof(WD_WaveformReal); }
			public override bool ProcessData() { Ran.Add(this); return true; }
		}

		public class NumberResults : WaveResults
		{
			public override bool CheckInputDataType(int Index, Type DataType) { return DataType == typeof(WD_Double); }
		}

		static PortNode.NodeConnectState InState(BaseBlock block) { return ((IBlockInput)block).Node(0).ConnectState; }

		[Fact]
		public void WiringChecksDataTypesAndRefusesLoops()
		{
			using (Form form = new Form())
			{
				BlockView view = TestBlocks.Canvas(form);
				WaveSource src = new WaveSource(), src2 = new WaveSource();
				WaveProcess a = new WaveProcess(), b = new WaveProcess(), c = new WaveProcess();
				NumberResults numbers = new NumberResults();
				view.Blocks.Add(src, 40, 40); view.Blocks.Add(a, 200, 40); view.Blocks.Add(b, 360, 40);
				view.Blocks.Add(c, 520, 40); view.Blocks.Add(src2, 40, 240); view.Blocks.Add(numbers, 200, 240);
				Assert.True(view.Connect(src, 0, a, 0));
				Assert.True(view.Connect(a, 0, b, 0));
				Assert.True(view.Connect(src2, 0, numbers, 0));
				// an input already fed refuses a second wire, and so does an output already wired
				Assert.False(view.Connect(src2, 0, a, 0));
				Assert.False(((IBlockOutput)a).Node(0).ConnectNode(((IBlockInput)c).Node(0), new Wire()));
				view.RefreshData(BlockView.RefreshConstants.Once, 1);

				// a waveform reaches the waveform inputs; the number-only input marks its wire invalid
				Assert.Equal(PortNode.NodeConnectState.ConnectValid, InState(b));
				Assert.Equal(PortNode.NodeConnectState.ConnectInvalid, InState(numbers));
				Assert.Equal(PortNode.NodeConnectState.ConnectInvalid, ((IBlockInput)numbers).Node(0).Wire.ConnectState);

				// b's output may be dragged to c, never back to a (which feeds b) nor to b itself
				BlockList targets = view.Blocks.GetValidBlocks(b, ((IBlockOutput)b).Node(0));
				Assert.True(targets.Contains(c));
				Assert.False(targets.Contains(a));
				Assert.False(targets.Contains(b));
			}
		}

		[Fact]
		public void SavedCanvasLoadsBackAndRefreshesSourcesFirst()
		{
			using (Form form = new Form())
			using (Form form2 = new Form())
			{
				BlockView view = TestBlocks.Canvas(form);
				WaveResults res = new WaveResults(); WaveProcess proc = new WaveProcess(); WaveSource src = new WaveSource();
				// added last-to-first, so list order is the reverse of the data flow
				view.Blocks.Add(res, 400, 40); view.Blocks.Add(proc, 220, 40); view.Blocks.Add(src, 40, 40);
				view.Connect(src, 0, proc, 0);
				view.Connect(proc, 0, res, 0);
				XmlDocument doc = new XmlDocument();
				XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement("canvas"));
				Assert.True(view.SaveConfig(doc, root));

				BlockView loaded = TestBlocks.Canvas(form2);
				Assert.True(loaded.LoadConfig(doc, root));
				Assert.Equal(3, loaded.Blocks.Count);
				for (int i = 0; i < 3; i++)
				{
					Assert.Equal(view.Blocks[i].GetType(), loaded.Blocks[i].GetType());
					Assert.Equal(view.Blocks[i].Location, loaded.Blocks[i].Location);
				}
				Assert.Same(loaded.Blocks[2], ((IBlockInput)loaded.Blocks[1]).Node(0).TargetNode.ParentBlock);
				Assert.Same(loaded.Blocks[1], ((IBlockInput)loaded.Blocks[0]).Node(0).TargetNode.ParentBlock);

				Ran.Clear();
				loaded.RefreshData(BlockView.RefreshConstants.Once, 1);
				Assert.Equal(new BaseBlock[] { loaded.Blocks[2], loaded.Blocks[1], loaded.Blocks[0] }, Ran.ToArray());
			}
		}

		[Fact]
		public void WaveformPlotsPerSampleAndFftPlotsInHertz()
		{
			// 4 samples at 2 MHz: X is the sample index, Y the samples, bounds rounded up to a power of two
			WD_WaveformReal wave = new WD_WaveformReal(new double[] { 0, 300.7, -2, 5 }, 2);
			BlockGraphCtls.XYItem_Data line = wave.GetPanel().get_Data(1);
			Assert.Equal(0, line.XStart);
			Assert.Equal(1, line.XInterval);
			Assert.Equal(new double[] { 0, 300.7, -2, 5 }, (double[])line.YArray);
			BlockGraphCtls.GraphBounds bounds = wave.GetBounds();
			Assert.Equal(3, bounds.XMax);
			Assert.Equal(512, bounds.YMax);
			Assert.Equal(2e6, wave.get_SampleFreq(DotNETRoutines.Constants.FreqUnits.Hz));

			// 8 complex bins at 8 MHz: X runs in Hz at fs/N per bin, DC to Nyquist
			WD_FFT_Real fft = new WD_FFT_Real(new double[16], 8);
			BlockGraphCtls.XYItem_Data bins = fft.GetPanel().get_Data(1);
			Assert.Equal(1e6, bins.XInterval);
			Assert.Equal(5, bins.Length);
			Assert.Equal(5e6, fft.GetBounds().XMax);
		}
	}
}
