/*
 * A launchable tool with title, command, arguments and working directory, saved as XML attributes.
 * Assigning MenuItem makes that menu item run the tool, and a failed start is shown as an error
 * box instead of being thrown. Clone copies only the four strings, so the editing dialog can work
 * on copies without touching live menu items.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using RALDAREN;

namespace VisualAnalog
{
    /// <summary>
    /// A program the user starts from the Tools menu: its menu text, command, arguments and
    /// initial directory. Kept in the cfg file as an ext_tool element.
    /// </summary>
    public class ExternalTool : ICloneable, IXmlLoadable, IXmlWriteable
    {
        private string _title = "New Tool";
        private string _command = "";
        private string _arguments = "";
        private string _initial_dir = "";
        private ToolStripMenuItem _menu_item;

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }

        public string Command
        {
            get
            {
                return _command;
            }
            set
            {
                _command = value;
            }
        }

        public string Arguments
        {
            get
            {
                return _arguments;
            }
            set
            {
                _arguments = value;
            }
        }

        public string InitialDirectory
        {
            get
            {
                return _initial_dir;
            }
            set
            {
                _initial_dir = value;
            }
        }

        public string DisplayText
        {
            get
            {
                return _title;
            }
        }

        /// <summary>
        /// The Tools menu item of this tool; clicking it runs the tool.
        /// </summary>
        public ToolStripMenuItem MenuItem
        {
            get
            {
                return _menu_item;
            }
            // The handler is removed from the old item before the new one is hooked, so a replaced
            // item stops running this tool and a reassigned item never runs it twice.
            set
            {
                if (_menu_item != null)
                {
                    _menu_item.Click -= new EventHandler(_menu_item_Click);
                }
                _menu_item = value;
                if (_menu_item != null)
                {
                    _menu_item.Click += new EventHandler(_menu_item_Click);
                }
            }
        }

        public void Run()
        {
            ProcessStartInfo info = new ProcessStartInfo(_command, _arguments);
            // An empty initial directory leaves the process's default working directory in place.
            if (_initial_dir != "")
            {
                info.WorkingDirectory = _initial_dir;
            }
            // Throws when the command cannot be started; the menu click handler catches that.
            Process.Start(info);
        }

        private void _menu_item_Click(object sender, EventArgs e)
        {
            try
            {
                Run();
            }
            catch (Exception ex)
            {
                // Failures are reported to the user, not rethrown, so a bad command cannot escape
                // the menu event.
                MessageBox.Show(string.Format("Unable to start \"{0}\":\n\n{1}", _command, ex.Message), "VisualAnalog", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The menu item is not copied, so a clone runs nothing from the menu until it gets one of
        /// its own.
        /// </summary>
        public object Clone()
        {
            ExternalTool tool = new ExternalTool();
            tool._title = _title;
            tool._command = _command;
            tool._arguments = _arguments;
            tool._initial_dir = _initial_dir;
            return tool;
        }

        /// <summary>
        /// A missing attribute reads back as an empty string, so a saved element without a title
        /// yields "" and not "New Tool". This always returns true.
        /// </summary>
        public bool FromXmlNode(XmlDocument doc, XmlElement node)
        {
            _title = node.GetAttribute("title");
            _command = node.GetAttribute("command");
            _arguments = node.GetAttribute("arguments");
            _initial_dir = node.GetAttribute("initial_dir");
            return true;
        }

        /// <summary>
        /// All four attributes are always written, even when empty, so a reload restores the exact
        /// values.
        /// </summary>
        public bool ToXmlNode(XmlDocument doc, XmlElement node)
        {
            node.SetAttribute("title", _title);
            node.SetAttribute("command", _command);
            node.SetAttribute("arguments", _arguments);
            node.SetAttribute("initial_dir", _initial_dir);
            return true;
        }
    }
}
