using System.IO;
using System.Xml;
using BaseBlockControls;

namespace VisualAnalog
{
    /// <summary>
    /// New Project template builder that fills the canvas with the blocks and wires of a canvas
    /// file (.vac); args names the file, relative to the program folder. The new canvas takes
    /// the file's display name and description but no file name, so saving asks for one.
    /// </summary>
    public class TemplateCanvasBuilder : BlankCanvasBuilder
    {
        public TemplateCanvasBuilder(XmlDocument doc, XmlElement source, string args)
            : base(doc, source, args)
        {
            // Built while the current folder is the program folder.
            _args = Path.GetFullPath(args);
        }

        public override bool BuildCanvas(BlockView canvas)
        {
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.Load(_args);
            XmlElement elem = xml["canvas"];
            if (elem.HasAttribute("display_name"))
            {
                _name = elem.GetAttribute("display_name");
                _description = elem.GetAttribute("description");
            }
            canvas.Clear();
            return canvas.LoadConfig(xml, elem);
        }
    }
}
