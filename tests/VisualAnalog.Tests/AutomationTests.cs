using System.IO;
using System.Net.Sockets;
using System.Xml;
using RALDAREN.Scripting;
using Xunit;

namespace VisualAnalog.Tests
{
    // The automation server (issue 12): XMLScriptManager behind a TcpScriptServer on loopback.
    // TODO when 024 builds: the same through frmMain (Globals.OpenAs, Canvas.Run, a block's result).
    public class AutomationTests
    {
        private class Block : IScriptable
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public double Gain { [Scriptable(Name = "GetGain")] get; [Scriptable(Name = "SetGain")] set; }
            [Scriptable(Description = "Results.")]
            public double[] GetResults(int size = 2) { return new double[size]; }
        }

        private class Canvas : IScriptable, IScriptableProvider
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public Block Graph = new Block { Name = "Graph1" };
            public IScriptable[] ScriptItems { get { return new IScriptable[] { Graph, null }; } }
            [Scriptable]
            public int RunCount(int count) { Graph.Gain *= count; return 1; }
        }

        private static XmlElement Ask(StreamReader reader, StreamWriter writer, string request)
        {
            writer.WriteLine(request);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(reader.ReadLine());
            return doc.DocumentElement;
        }

        [Fact]
        public void ClientOnLoopbackListsCallsAndGetsErrors()
        {
            XMLScriptManager manager = new XMLScriptManager("VisualAnalog", "Automation", "1.0");
            Canvas canvas = new Canvas { Name = "Canvas1" };
            manager.Config.AddObject(canvas);
            TcpScriptServer server = new TcpScriptServer("127.0.0.1", 55101, manager);
            Assert.True(server.Activate());
            try
            {
                using (TcpClient client = new TcpClient("127.0.0.1", 55101))
                {
                    StreamReader reader = new StreamReader(client.GetStream());
                    StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
                    XmlElement list = Ask(reader, writer, "<list/>");
                    Assert.Equal("Canvas1.Graph1", ((XmlElement)list.SelectSingleNode("object[member/@name='SetGain']")).GetAttribute("name"));
                    Assert.Equal("Results.", list.SelectSingleNode("object/member[@name='GetResults']/@description").Value);
                    Assert.Equal("<result type=\"Void\"></result>", Ask(reader, writer, "<call object=\"Canvas1.Graph1\" member=\"SetGain\"><arg>2.5</arg></call>").OuterXml);
                    Assert.Equal("1", Ask(reader, writer, "<call object=\"Canvas1\" member=\"RunCount\"><arg>3</arg></call>").InnerText);
                    Assert.Equal("7.5", Ask(reader, writer, "<call object=\"Canvas1.Graph1\" member=\"GetGain\"/>").InnerText);
                    Assert.Equal(3, Ask(reader, writer, "<call object=\"Canvas1.Graph1\" member=\"GetResults\"><arg>3</arg></call>").SelectNodes("item").Count);
                    Assert.Equal("error", Ask(reader, writer, "<call object=\"Canvas1\" member=\"Open\"/>").Name);
                    Assert.Equal("error", Ask(reader, writer, "<call object=\"Canvas2\" member=\"RunCount\"><arg>1</arg></call>").Name);
                    Assert.Contains("count", Ask(reader, writer, "<call object=\"Canvas1\" member=\"RunCount\"><arg>x</arg></call>").InnerText);
                    Assert.Equal("2", Ask(reader, writer, "<call object=\"Canvas1.Graph1\" member=\"GetResults\"/>").SelectNodes("item").Count.ToString());
                }
                Assert.True(server.Deactivate());
                Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", 55101));
                Assert.True(server.Activate());
            }
            finally
            {
                server.Deactivate();
            }
        }
    }
}
