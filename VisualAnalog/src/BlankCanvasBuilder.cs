/*
 * Builds the New Project choice that starts from an empty canvas. Its name, description and
 * auto-config flag come from attributes of its XML element, and building only clears the canvas.
 */
using System.Xml;
using BaseBlockControls;
using RALDAREN;

namespace VisualAnalog
{
    /// <summary>
    /// New Project template builder for an empty canvas. Made from its ini builder_list object
    /// (attributes display_name, description, auto_config) and the template's args.
    /// </summary>
    public class BlankCanvasBuilder : ICanvasBuilder, IDescriptive
    {
        protected XmlElement _source;
        protected string _args;
        protected string _name;
        protected string _description;

        public BlankCanvasBuilder(XmlDocument doc, XmlElement source, string args)
        {
            _source = source;
            _args = args;
            // The name falls back to "Untitled" only when the attribute is absent. An empty
            // display_name attribute gives an empty name.
            _name = source.HasAttribute("display_name") ? source.GetAttribute("display_name") : "Untitled";
            _description = source.GetAttribute("description");
        }

        public bool AllowAutoConfig
        {
            get
            {
                // This compares exactly, so "True" or "1" leave auto-config off, and so does a
                // missing attribute, since GetAttribute then returns an empty string.
                return _source.GetAttribute("auto_config") == "true";
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
        }

        /// <summary>
        /// Always clears the canvas and reports success. Subclasses can override this to add
        /// blocks.
        /// </summary>
        public virtual bool BuildCanvas(BlockView canvas)
        {
            canvas.Clear();
            return true;
        }
    }
}
