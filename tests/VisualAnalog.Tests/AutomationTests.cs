/*
 * Starts the program as a separate process and drives its script server over a loopback TCP
 * connection. The test lists the scriptable objects, opens a template canvas under a name of its
 * choosing, adds a tone, runs once, reads the FFT results, and checks the error replies. Every
 * reply is an XML string, turned into an element by Xml. The finally block kills the process and
 * waits for it to exit, whether the test passes or fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Xml;
using Xunit;

namespace VisualAnalog.Tests
{
    // The automation server: the program's XMLScriptManager behind its TcpScriptServer on
    // loopback, with frmMain as "Globals" and the open canvases and their blocks as script objects.
    public class AutomationTests
    {
        /// <summary>
        /// A reply that is not well-formed XML throws XmlException from LoadXml, which fails the
        /// test.
        /// </summary>
        private static XmlElement Xml(string reply)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(reply);
            return doc.DocumentElement;
        }

        [Fact]
        public void ClientOnLoopbackOpensRunsAndReadsACanvas()
        {
            // The template is found by climbing three directories up from the test's base
            // directory.
            string file = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../bin/Templates/SingleToneFFTData.vac"));
            Process program = ProgramTests.StartProgram("");
            try
            {
                using (TcpClient client = ProgramTests.Connect(program))
                {
                    Func<string, string> call = ProgramTests.Client(client);
                    XmlElement list = Xml(call("<list/>"));
                    // The list reply describes each object, its members and their parameter names,
                    // so XPath can check that OpenAs takes file_name.
                    Assert.NotNull(list.SelectSingleNode("object[@name='Globals']/member[@name='OpenAs']/param[@name='file_name']"));
                    // OpenAs(name, file) returns Void, and afterwards the canvas is listed under
                    // that name and its blocks as name.block.
                    Assert.Equal("<result type=\"Void\"></result>", call("<call object=\"Globals\" member=\"OpenAs\"><arg>Tone</arg><arg>" + file + "</arg></call>"));
                    list = Xml(call("<list/>"));
                    Assert.NotNull(list.SelectSingleNode("object[@name='Tone']/member[@name='RunCount']"));
                    Assert.NotNull(list.SelectSingleNode("object[@name='Tone.DataGrid1']/member[@name='GetResults']"));

                    // a 20 MHz tone at 100 MSPS, 1024 points, lands in FFT bin 205 (coherent: 20.01953 MHz)
                    call("<call object=\"Tone.ToneGenerator1\" member=\"AddTone\"><arg>20000000</arg><arg>0</arg><arg>0</arg></call>");
                    // RunCount with 1 replies with the count it ran.
                    Assert.Equal("1", Xml(call("<call object=\"Tone\" member=\"RunCount\"><arg>1</arg></call>")).InnerText);
                    double[] fft = Xml(call("<call object=\"Tone.DataGrid1\" member=\"GetResults\"/>")).SelectNodes("item").Cast<XmlNode>()
                        .Select(item => double.Parse(item.InnerText, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    // 2048 values are 1024 complex bins, interleaved as real and imaginary.
                    Assert.Equal(2048, fft.Length);
                    // Power of the first 512 bins, up to Nyquist: re² + im².
                    double[] power = Enumerable.Range(0, 512).Select(k => fft[2 * k] * fft[2 * k] + fft[2 * k + 1] * fft[2 * k + 1]).ToArray();
                    // 20 / 100 · 1024 = 204.8, which moves to the whole-cycle bin 205; the test
                    // accepts 205 as either of the two strongest bins.
                    Assert.Contains(205, Enumerable.Range(0, 512).OrderByDescending(k => power[k]).Take(2));

                    // Each bad call gets an <error> element back and the connection stays usable
                    // for the next call.
                    Assert.Equal("error", Xml(call("<call object=\"Tone\" member=\"Rewind\"/>")).Name);
                    Assert.Equal("error", Xml(call("<call object=\"Canvas9\" member=\"Run\"/>")).Name);
                    // A count that does not parse ("x") produces an error whose text mentions
                    // count.
                    Assert.Contains("count", Xml(call("<call object=\"Tone\" member=\"RunCount\"><arg>x</arg></call>")).InnerText);

                    // a member that fails on the UI thread (SaveData runs through Control.Invoke) replies with its own message
                    call("<call object=\"Globals\" member=\"OpenAs\"><arg>Plot</arg><arg>" + file.Replace("FFTData", "FFT") + "</arg></call>");
                    // Index 0 is passed to SaveData, and the reply carries the failing member's
                    // own out-of-range message.
                    Assert.Contains("out of range", Xml(call("<call object=\"Plot.Graph1\" member=\"SaveData\"><arg>0</arg><arg>x.csv</arg></call>")).InnerText);
                }
            }
            finally
            {
                // Kill and then WaitForExit make sure the process has ended before the next test
                // starts another one.
                program.Kill();
                program.WaitForExit();
            }
        }
    }
}
