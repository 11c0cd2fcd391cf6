using System;
using System.Linq;
using System.Windows.Forms;
using BaseBlockControls;
using CustomForms;
using WireDataTypes;
using Xunit;

namespace VisualAnalog.Tests
{
    /// <summary>A source block that outputs Data and counts its runs.</summary>
    public class DataSource : SourceBlock
    {
        public WireData Data;
        public int Runs;
        public DataSource() { }
        public DataSource(WireData data) { Data = data; }
        public override WireData GetOutputData(int Index) { return Data; }
        public override Type GetOutputDataType(int Index) { return Data.GetType(); }
        public override bool GetOutputDataReady(int Index) { return true; }
        public override System.Drawing.Color GetOutputDataColor(int Index) { return Data.WireColor; }
        public override bool ProcessData() { Runs++; return true; }
    }

    /// <summary>A results block that keeps the data reaching its input.</summary>
    public class Probe : ResultsBlock
    {
        public WireData Input;
        public double[] Data { get { return ((WD_Array)Input).Data; } }
        public override bool CheckInputDataType(int Index, Type DataType) { return true; }
        public override bool ProcessData() { Input = pnlInput.Node(0).Data; return true; }
    }

    public static class TestBlocks
    {
        /// <summary>A canvas filling the form, shown.</summary>
        public static BlockView Canvas(Form form)
        {
            BlockView view = new BlockView();
            view.Dock = DockStyle.Fill;
            view.SetNotify(new StatusBarPanelMsg());
            form.Controls.Add(view);
            form.Show();
            return view;
        }

        /// <summary>The canvas saved as a canvas file holds it, and loaded back into a new canvas on form.</summary>
        public static BlockView Reopen(BlockView view, Form form)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlElement root = (System.Xml.XmlElement)doc.AppendChild(doc.CreateElement("canvas"));
            Assert.True(view.SaveConfig(doc, root));
            BlockView loaded = Canvas(form);
            Assert.True(loaded.LoadConfig(doc, root));
            Assert.Equal(view.Blocks.Count, loaded.Blocks.Count);
            for (int i = 0; i < view.Blocks.Count; i++)
            {
                Assert.Equal(view.Blocks[i].GetType(), loaded.Blocks[i].GetType());
                IBlockInput input = view.Blocks[i] as IBlockInput;
                // each input is wired to the block at the same place in the list
                for (int k = 0; input != null && k < input.NodeCount; k++)
                    Assert.Equal(view.Blocks.IndexOf(input.Node(k).TargetNode?.ParentBlock),
                        loaded.Blocks.IndexOf(((IBlockInput)loaded.Blocks[i]).Node(k).TargetNode?.ParentBlock));
            }
            return loaded;
        }

        /// <summary>Adds the blocks left to right, in flow order (Connect alone does not rebuild the refresh order), and wires output 0 of each to input 0 of the next.</summary>
        public static void Chain(BlockView view, params BaseBlock[] blocks)
        {
            for (int i = 0; i < blocks.Length; i++)
                view.Blocks.Add(blocks[i], 20 + 180 * i, 40);
            for (int i = 1; i < blocks.Length; i++)
                Assert.True(view.Connect(blocks[i - 1], 0, blocks[i], 0));
        }

        /// <summary>The bin below Nyquist where the DFT of x has the most power.</summary>
        public static int PeakBin(double[] x)
        {
            return Enumerable.Range(1, x.Length / 2 - 1).OrderByDescending(bin => Power(x, bin)).First();
        }

        static double Power(double[] x, int bin)
        {
            double re = 0, im = 0;
            for (int k = 0; k < x.Length; k++)
            {
                re += x[k] * Math.Cos(2 * Math.PI * bin * k / x.Length);
                im += x[k] * Math.Sin(2 * Math.PI * bin * k / x.Length);
            }
            return re * re + im * im;
        }

        /// <summary>Runs test with the simulated board (VA_SIM_BOARD, null for none) holding tone (VA_SIM_TONE).</summary>
        public static void WithSimBoard(string board, string tone, Action test)
        {
            Environment.SetEnvironmentVariable("VA_SIM_BOARD", board);
            Environment.SetEnvironmentVariable("VA_SIM_TONE", tone);
            try
            {
                test();
            }
            finally
            {
                Environment.SetEnvironmentVariable("VA_SIM_BOARD", null);
                Environment.SetEnvironmentVariable("VA_SIM_TONE", null);
            }
        }
    }
}
