/*
 * Tests the ADC device finder and the ADC capture blocks against the simulated evaluation board,
 * along with the capture and FIFO settings forms and the ADC model block. Most tests run inside
 * WithBoard. It writes a temporary ini that lists two converters, loads it, and passes the board
 * setting and tone string to TestBlocks.WithSimBoard. The chip id in the board setting decides
 * which ini converter, if any, the board answers. Captured words are turned back into signed
 * codes, and their strongest FFT bin is checked against the tone's cycle count, which SimBoard
 * rounds to the nearest odd number. Tests that need the shipped VisualAnalog.ini load it
 * themselves.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BaseBlockControls;
using CustomForms;
using EvalADC.Blocks;
using RALDAREN.App;
using RALDAREN.ADC.Device;
using RALDAREN.Forms;
using RALDAREN.Signal.Device;
using RALDAREN.Signal.Capture;
using WireDataTypes;
using Xunit;

namespace VisualAnalog.Tests
{
    /// <summary>The ADC device finder (001) and the ADC blocks (012) on the simulated HSC-ADC-EVALC board.</summary>
    [Collection("HadBoard")]
    public class AdcTests
    {
        // The ini entries the finder and the capture block read: one SPI converter (chip ID 0x32), one with its own parser
        // id (chip ID 0x6A) and the block's op modes.
        const string IniText = "<configuration><object_list name=\"hsc_adc_list\">" +
            "<object name=\"Sim ADC\" type=\"RALDAREN.ADC.Device.StandardADC, RALDARENADC\" device_id=\"32\" fs=\"100\" res=\"16\" fpga_file=\"{0}\"/>" +
            "<object name=\"AD9434\" type=\"RALDAREN.ADC.Device.AD9434, RALDARENADC\" device_id=\"6A\" fs=\"100\" res=\"12\"/></object_list>" +
            "<object_list name=\"component_list\"><object name=\"ADC Data Capture\"><feature name=\"op_modes\"/></object></object_list></configuration>";

        /// <summary>
        /// Runs a test with the simulated board and a fresh temporary ini. The default tone string
        /// has the VA_SIM_TONE shape: 10 MHz at 100 MSPS, 16 bits, two's complement, -1 dBFS.
        /// </summary>
        static void WithBoard(string setting, Action test, string tone = "10,100,16,twos,-1")
        {
            string ini = Path.GetTempFileName();
            // The ini's own path fills the fpga_file placeholder, so the FPGA file the Sim ADC
            // entry names always exists; AutoConfigure relies on this.
            File.WriteAllText(ini, string.Format(IniText, ini));
            try
            {
                TestBlocks.WithSimBoard(setting, tone, () =>
                {
                    // The ini has to be loaded before the test body runs, because the finder and
                    // the capture block read their entries from it.
                    Assert.True(Ini.Load(ini));
                    test();
                });
            }
            finally
            {
                // Runs even when an assertion throws, so no temporary ini is left behind.
                File.Delete(ini);
            }
        }

        [Fact]
        public void FinderFindsTheConverterOnlyOnABoardThatAnswersItsChipId()
        {
            WithBoard("HSC-ADC-EVALC,0x32", () =>
            {
                // Chip id 0x32 matches the Sim ADC entry's device_id of 32, so exactly one device
                // is found.
                ADCBase adc = (ADCBase)Assert.Single(new ADCDeviceFinder().FindDevices());
                Assert.Equal("Sim ADC", adc.Name);
                Assert.Equal(ADCEvalBase.EvalBoardType.C, adc.Board.BoardType);
            });
            // No ini entry has device_id 33, so a board answering 0x33 yields no device.
            WithBoard("HSC-ADC-EVALC,0x33", () => Assert.Empty(new ADCDeviceFinder().FindDevices()));
            // With no board setting there is no simulated board at all, so nothing is found.
            WithBoard(null, () => Assert.Empty(new ADCDeviceFinder().FindDevices()));
        }

        [Fact]
        public void StartupPromptOpensOnTheCategoryOfTheFoundDevice()
        {
            // Chip id 0xB9 is matched against the shipped ini rather than the test ini, and it is
            // expected to resolve to AD9250.
            TestBlocks.WithSimBoard("HSC-ADC-EVALC,0xB9", null, () =>
            {
                // the shipped ini's finder, made as frmMain makes it
                Assert.True(Ini.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VisualAnalog.ini")));
                // Loads the ADC entry of device_finder_list as an object, so the finder is built
                // by the same ini-driven path the application uses.
                IDeviceFinder finder = (IDeviceFinder)Ini.Config.ConfigObjectList("device_finder_list").ConfigObject("ADC").LoadObject();
                IDevice adc = (IDevice)Assert.Single(finder.FindDevices());
                Assert.Equal("AD9250", adc.Name);
                using (NewProjectForm prompt = new NewProjectForm())
                {
                    prompt.Category = adc.AppLoadInfo;
                    prompt.Show();
                    // The prompt is given the found device's load info as its category, and the
                    // template it preselects must be the FFT capture one.
                    Assert.Equal("ADC Capture FFT", ((ListView)prompt.Controls.Find("lstVwTemplates", true)[0]).SelectedItems[0].Text);
                }
            });
        }

        [Fact]
        public void AutoConfigureProgramsTheFpgaFromTheFileTheDeviceNames()
        {
            WithBoard("HSC-ADC-EVALC,0x32", () =>
            {
                ADCDeviceFinder finder = new ADCDeviceFinder();
                ADCBase adc = (ADCBase)Assert.Single(finder.FindDevices());
                // the FPGA file named in the ini exists, so the board can be configured with it
                Assert.True(adc.Configurable);
                adc.Board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
                // Writes a marker value into FPGA register 0x20. A later read of 0 then proves
                // that configuring reset the register, and not that the register was never
                // written, since the simulator reads unwritten registers as 0.
                adc.Board.Write(0x20, 0x5A);
                // Message display is turned off before AutoConfigure runs.
                finder.DisplayMessage = false;
                finder.AllowAutoConfig = true;
                finder.AutoConfigure(null, adc);
                // a programmed FPGA starts from its power-up registers
                adc.Board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
                Assert.Equal(0, adc.Board.Read(0x20));
            });
        }

        [Fact]
        public void CaptureBlockOutputsTheToneAndItsHistogram()
        {
            WithBoard("HSC-ADC-EVALC,0x32", () =>
            {
                SB_ADCCapture block = new SB_ADCCapture();
                block.SetNotify(new StatusBarPanelMsg());
                Assert.Equal("Sim ADC", block.ADC.Name);

                block.ClearADCHeaders();
                // Asks for one capture of 4096 samples.
                block.AddADCHeader(0, 4096);
                Assert.True(block.ProcessData());
                WD_WaveformReal wave = Assert.IsType<WD_WaveformReal>(block.GetOutputData(0));
                // two's complement 16-bit codes; 10 MHz at 100 MSPS
                double[] x = wave.Data.Select(v => (double)(short)(int)v).ToArray();
                Assert.Equal(4096, x.Length);
                // The tone holds the odd cycle count nearest 10/100*4096 = 409.6. That rounds to
                // 410, which is even, and because 409.6 < 410 it drops to 409, so the peak must
                // fall within 408.6 to 410.6.
                Assert.InRange(TestBlocks.PeakBin(x), 0.1 * x.Length - 1, 0.1 * x.Length + 1);

                block.OpModeID = (int)OperationModeID.Histogram;
                // Histogram mode outputs a WD_Histogram, and its bin counts must add up to 2^16.
                block.HistSize = 1 << 16;
                block.HistBufferSize = 1 << 14;
                Assert.True(block.ProcessData());
                WD_Histogram hist = Assert.IsType<WD_Histogram>(block.GetOutputData(0));
                // Each counted sample lands in exactly one bin, so the sum equals the 65536
                // samples asked for.
                Assert.Equal(1 << 16, hist.Data.Sum());
            });
        }

        [Fact]
        public void DeviceWithItsOwnParserIdCapturesTheTone()
        {
            // Chip id 0x6A selects the AD9434 entry. The tone argument below narrows the simulated
            // words to 12 bits so they match that converter's res.
            WithBoard("HSC-ADC-EVALC,0x6A", () =>
            {
                SB_ADCCapture block = new SB_ADCCapture();
                block.SetNotify(new StatusBarPanelMsg());
                Assert.Equal("AD9434", block.ADC.Name);

                block.ClearADCHeaders();
                block.AddADCHeader(0, 4096);
                Assert.True(block.ProcessData());
                // 12-bit two's complement codes of a -1 dBFS tone; 10 MHz at 100 MSPS
                double[] x = ((WD_WaveformReal)block.GetOutputData(0)).Data.Select(v => v >= 2048 ? v - 4096 : v).ToArray();
                Assert.Equal(4096, x.Length);
                Assert.InRange(TestBlocks.PeakBin(x), 0.1 * x.Length - 1, 0.1 * x.Length + 1);
                // At -1 dBFS the amplitude is 10^(-1/20) * 2047 ≈ 0.891 * 2047 ≈ 1824, which
                // leaves two codes of slack for rounding.
                Assert.InRange(x.Max(), 0.891 * 2047 - 2, 0.891 * 2047 + 2);
            }, "10,100,12,twos,-1");
        }

        [Fact]
        public void DevicesThatSetUpTheirOwnCaptureCaptureTheTone()
        {
            // one "Ch. A Data" capture by the device of the shipped ini that the board answers
            Func<string, SB_ADCCapture> capture = name =>
            {
                // Each capture reloads the shipped ini, because the device must come from its
                // entries and not from WithBoard's test ini.
                Assert.True(Ini.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VisualAnalog.ini")));
                SB_ADCCapture block = new SB_ADCCapture();
                block.SetNotify(new StatusBarPanelMsg());
                Assert.Equal(name, block.ADC.Name);
                block.ClearADCHeaders();
                block.AddADCHeader(0, 4096);
                Assert.True(block.ProcessData());
                return block;
            };
            // Lion with only its first ADC asked for (131072 samples, the length it forces)
            TestBlocks.WithSimBoard("HSC-ADC-EVALC,0xA4", null,
                () => Assert.Equal(131072, ((WD_WaveformReal)capture("Lion").GetOutputData(0)).Data.Length));

            // Kanas2Eng decodes in the debug mode its register 0x256 holds (2)
            Environment.SetEnvironmentVariable("VA_SIM_REGS", "0x256=2");
            // VA_SIM_REGS is set before the board is made. SimBoard keys its current board on this
            // variable and reads the presets when a chip's registers are first created, so the
            // preset 2 sits in register 0x256 before the device reads it.
            try
            {
                TestBlocks.WithSimBoard("HSC-ADC-EVALC,0xA3", null, () =>
                {
                    // OutputMode is not public, so it is read by reflection to confirm the device
                    // decoded register 0x256 as Mode2.
                    ADCBase adc = capture("Kanas2Eng").ADC;
                    Assert.Equal("Mode2", adc.GetType().GetProperty("OutputMode", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(adc).ToString());
                });
            }
            finally
            {
                // Clears the preset so boards made by later tests start with register 0x256 at
                // zero.
                Environment.SetEnvironmentVariable("VA_SIM_REGS", null);
            }
        }

        [Fact]
        public void LengthCellChangesTheCaptureLength()
        {
            // Needs no board: the form is given a StandardADC made directly with chip id 0x32.
            using (frmADCCapture form = new frmADCCapture(null, 0, new ArrayList { new StandardADC("S", 0x32) }, 0))
            {
                form.Show();
                DataGrid grid = (DataGrid)form.Controls.Find("dgOutput", true)[0];
                ComboBox list = ((RALDAREN.Forms.DataGridComboBoxColumn)grid.TableStyles[0].GridColumnStyles["Length"]).ComboBox;
                // the cell's editor opens again after a try left without a choice
                grid.CurrentCell = new DataGridCell(0, 1);
                grid.CurrentCell = new DataGridCell(0, 0);
                grid.CurrentCell = new DataGridCell(0, 1);
                Assert.True(list.Visible);
                Assert.Equal(15, list.Items.Count);
                // Choosing 4096 in the cell's list and then clicking Accept must leave the form
                // with one header of that length.
                list.SelectedItem = 4096;
                form.AcceptButton.PerformClick();
                Assert.Equal(4096, ((RALDAREN.Signal.SignalHeader)Assert.Single(form.HeaderList)).Length);
            }
        }

        [Fact]
        public void EachDeviceSettingsControlOpensInTheCaptureSettingsAndApplies()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<object allow_settings=\"true\" allow_debug=\"true\" isOutputModeEnabled=\"true\"/>");
            var shown = new System.Collections.Generic.Dictionary<string, string>();
            // Covers every concrete ADCBase subclass in the device assembly, each built through
            // its (name, chip id) constructor.
            foreach (Type t in typeof(ADCBase).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(ADCBase)) && !t.IsAbstract))
            {
                ADCBase adc = (ADCBase)Activator.CreateInstance(t, t.Name, 0x32);
                // The attributes enable settings, debug and output mode, so each device shows its
                // full settings control.
                adc.LoadININode(doc, doc.DocumentElement);
                using (frmADCCapture form = new frmADCCapture(null, 0, new ArrayList { adc }, 0))
                {
                    form.Show();
                    Control control = form.Controls.Find("gbDeviceSettings", true)[0].Controls[0];
                    // Applying the settings runs each device's apply path against its own control.
                    // Controls that are not settings controls, such as StandardADC's Label, are
                    // only recorded.
                    if (control is RALDAREN.ISettingsControl)
                        adc.ApplySettings((RALDAREN.ISettingsControl)control);
                    // Records the type name of the control each device showed, so the expected
                    // control per device can be checked after every form is closed.
                    shown[t.Name] = control.GetType().Name;
                }
            }
            Assert.Equal("AD6657Control", shown["AD6657"]);
            Assert.Equal("AD6676Control", shown["AD6676"]);
            Assert.Equal("AD9251Control", shown["AD9251"]);
            Assert.Equal("AD9253Control", shown["AD9253"]);
            Assert.Equal("AD9434Control", shown["AD9434"]);
            Assert.Equal("DefaultADCStandardFPGAControl", shown["AD9645"]);
            Assert.Equal("Label", shown["StandardADC"]);
        }

        [Fact]
        public void ModelBlockQuantisesItsInputWithTheShippedModel()
        {
            using (Form form = new Form())
            {
                BlockView view = TestBlocks.Canvas(form);
                // A sine of 0.9 with 31 whole cycles in 1024 samples, so every code level the sine
                // reaches is exercised.
                double[] v = Enumerable.Range(0, 1024).Select(k => 0.9 * Math.Sin(2 * Math.PI * 31 * k / 1024)).ToArray();
                PB_ADCModel model = new PB_ADCModel();
                TestBlocks.Chain(view, new DataSource(new WD_WaveformReal(v, 100e6)), model);
                // Loads the Ideal12BitADC model shipped under Models/ADC next to the block's
                // assembly, and Imported confirms it was read.
                model.ModelFile = Path.Combine(Path.GetDirectoryName(typeof(PB_ADCModel).Assembly.Location), "Models", "ADC", "Ideal12BitADC.adc");
                Assert.True(model.Imported);
                view.RefreshData(BlockView.RefreshConstants.Once, 1);

                // 12-bit two's complement codes of a 0.9 V sine on a 2 V p-p range
                double[] codes = ((WD_Samples)model.GetOutputData(0)).Data.Select(c => c >= 2048 ? c - 4096 : c).ToArray();
                Assert.Equal(1024, codes.Length);
                // 0.9 of full scale gives a top code near 0.9 * 2047 ≈ 1842 and a bottom code near
                // -0.9 * 2048 ≈ -1843. A two-code margin allows for rounding.
                Assert.InRange(codes.Max(), 0.9 * 2047 - 2, 0.9 * 2047 + 2);
                Assert.InRange(codes.Min(), -0.9 * 2048 - 2, -0.9 * 2048 + 2);
                // Sample 5 must equal the ideal sine value scaled by 2048 and rounded, so the
                // model adds no offset or gain error.
                Assert.Equal(Math.Round(0.9 * Math.Sin(2 * Math.PI * 31 * 5 / 1024) * 2048), codes[5], 0);
            }
        }

        [Fact]
        public void Fifo4xBlockCapturesTheToneOnACanvas()
        {
            // EVALB with no chip id leaves the simulated chip id at its default of 0xFF.
            WithBoard("HSC-ADC-EVALB", () =>
            {
                using (Form form = new Form())
                {
                    BlockView view = TestBlocks.Canvas(form);
                    SB_FIFO4x fifo = new SB_FIFO4x();
                    view.Blocks.Add(fifo, 40, 40);
                    // A single refresh runs the FIFO block's capture on the canvas.
                    view.RefreshData(BlockView.RefreshConstants.Once, 1);

                    // 1024 samples (the default) of 16-bit two's complement codes; 10 MHz at 100 MSPS
                    WD_Samples wave = (WD_Samples)fifo.GetOutputData(0);
                    Assert.True(wave.DataReady);
                    double[] x = wave.Data.Select(v => (double)(short)(int)v).ToArray();
                    Assert.Equal(1024, x.Length);
                    // For the default 1024 samples, 0.1 * 1024 = 102.4 rounds to 102, which is
                    // even, and 102.4 ≥ 102 moves it up to 103 cycles, inside 101.4 to 103.4.
                    Assert.InRange(TestBlocks.PeakBin(x), 0.1 * x.Length - 1, 0.1 * x.Length + 1);
                }
            });

            // OK in the FIFO settings keeps the fill mode they opened with
            FIFO4x board = new FIFO4x();
            using (frmFIFO4x settings = new frmFIFO4x(board))
            {
                settings.Show();
                settings.AcceptButton.PerformClick();
            }
            Assert.Equal(FIFO4x.FIFOFillMode.NoSuspend, board.FillMode);

            // a capture the board refuses (nothing filled yet) gives no samples
            TestBlocks.WithSimBoard("HSC-ADC-EVALB,0x01", null, () =>
            {
                FIFO4x fifo = new FIFO4x();
                fifo.ShowErrorMessages = false;
                // Error messages are turned off on this FIFO4x before the refused capture, which
                // must give an empty result.
                Assert.Empty(fifo.CaptureFIFO(1024));
            });
        }
    }
}
