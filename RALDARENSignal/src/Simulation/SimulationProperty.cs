using System;
using System.Xml;

namespace RALDAREN.Signal.Simulation
{
    /// <summary>
    /// A property in a simulation block model
    /// </summary>
    public sealed class SimulationProperty : SimulationSetting
    {
        /// <summary>
        /// Describes the read/write permission level of a property.
        /// </summary>
        public enum PermissionLevel
        {
            /// <summary>
            /// Not defined.
            /// </summary>
            None = 0,
            /// <summary>
            /// The property may be read.
            /// </summary>
            Read = 1,
            /// <summary>
            /// The property may be written.
            /// </summary>
            Write = 2,
            /// <summary>
            /// The property can be read or written.
            /// </summary>
            ReadWrite = 3
        }

        private string _block_name;
        private string _block_disp_name;
        private string _type;
        private string _limits;
        private string _value;
        private string _safe_value;
        private PermissionLevel _permission;

        /// <summary>
        /// Creates a new SimulationProperty object required for querying the simulation.
        /// </summary>
        /// <param name="internal_name">The internal name of the property</param>
        /// <param name="display_name">The display name of the property</param>
        /// <param name="description">The description of the property</param>
        /// <param name="block_name">The internal name of the block</param>
        /// <param name="block_display_name">The display name of the block</param>
        /// <param name="value">The value of the property</param>
        /// <param name="type">The type of the property</param>
        /// <param name="limits">The allowable values of the property</param>
        /// <param name="permission">The permission level of the property</param>
        public SimulationProperty(
            string internal_name,
            string display_name,
            string description,
            string block_name,
            string block_display_name,
            string value,
            string type,
            string limits,
            PermissionLevel permission)
        {
            Initialize(internal_name, display_name, description);
            
            _block_name = block_name;
            _block_disp_name = block_display_name;
            _value = value;
            _type = type;
            _limits = limits;
            _permission = permission;

            // The starting value doubles as the restore point until the server confirms a later
            // one through a get or set reply.
            _safe_value = _value;
        }

        /// <summary>
        /// Internal constructor, used while parsing a reply from the server.
        /// </summary>
        /// <param name="doc">The XmlDocument containing the element node</param>
        /// <param name="node">The element node to convert</param>
        internal SimulationProperty(XmlDocument doc, XmlElement node)
        {
            // All fields, including permission and the restore point, come from the reply element;
            // ApplyResponse throws for any node type other than Query.
            ApplyResponse(NodeType.Query, doc, node);
        }

        /// <summary>
        /// The block name of the property.
        /// </summary>
        public string BlockName
        {
            get { return _block_name; }
        }

        /// <summary>
        /// The block Display name of the property.
        /// </summary>
        public string BlockDisplayName
        {
            get { return _block_disp_name; }
        }

        /// <summary>
        /// True if the property may be read.
        /// </summary>
        public bool CanRead
        {
            // Bit test on the flags: ReadWrite (3) contains Read (1), so it passes; None (0) and
            // Write (2) do not.
            get { return (_permission & PermissionLevel.Read) == PermissionLevel.Read; }
        }

        /// <summary>
        /// True if the property may be written.
        /// </summary>
        public bool CanWrite
        {
            get { return (_permission & PermissionLevel.Write) == PermissionLevel.Write; }
        }

        /// <summary>
        /// The read/write permission level of the property.
        /// </summary>
        public PermissionLevel Permission
        {
            get { return _permission; }
        }

        /// <summary>
        /// The type of the property.
        /// </summary>
        public string Type
        {
            get { return _type; }
        }

        /// <summary>
        /// The range or list of values for the property.
        /// </summary>
        public string Limits
        {
            get { return _limits; }
        }

        /// <summary>
        /// The value of the property.  If the property can not be read, this value
        /// will always be empty.  Use CanRead to determine if the property can be read.
        /// When setting the value property, the value will be ignored if the property
        /// can not be written.  Use CanWrite to determine if the property may be
        /// set.
        /// </summary>
        public string Value
        {
            get
            {
                // A property that cannot be read reports an empty string, whatever value is
                // stored.
                if( CanRead )
                    return _value;

                return "";
            }
            set
            {
                // Writes to a property without write permission are dropped silently, with no
                // exception.
                if( CanWrite )
                    _value = value;
            }
        }

        /// <summary>
        /// The last value the server confirmed; ApplyResponse falls back to it when a get or set
        /// reply reports an error.
        /// </summary>
        internal string SafeValue
        {
            get { return _safe_value; }
        }

        #region SimulationSetting Members

        public override System.Xml.XmlElement GetMessage(NodeType nt, XmlDocument doc)
        {
            XmlElement node;

            switch (nt)
            {
                case NodeType.Get:
                    node = doc.CreateElement("getprop");
                    node.SetAttribute("bn", _block_name);
                    node.SetAttribute("pn", InternalName);
                    break;
                case NodeType.Set:
                    // A read-only property throws here, so no set request is ever built for it.
                    if (CanWrite)
                    {
                        node = doc.CreateElement("setprop");
                        node.SetAttribute("bn", _block_name);
                        node.SetAttribute("pn", InternalName);
                        // The value goes in as a text node, so the XML writer escapes characters
                        // such as '<' and '&'.
                        node.AppendChild(doc.CreateTextNode(_value));
                    }
                    else
                    {
                        throw new SimulationException(string.Format("Cannot set the read-only property \"{0}\".",
                            this.Name));
                    }
                    break;
                // Only Get and Set requests can be built for a property; any other node type is
                // rejected.
                default:
                    throw new SimulationException(
                        string.Format("The given message node type \"{0}\" can not be appended by SimulationProperty.",
                        nt));
            }

            return node;
        }

        public override void ApplyResponse(NodeType nt, XmlDocument doc, XmlElement node)
        {
            switch (nt)
            {
                case NodeType.Query:
                    // parse the query reply
                    string iname = node.GetAttribute("pn");
                    string dname = node.GetAttribute("pdn");

                    // initialize the base class settings (names and description)
                    Initialize(iname, dname, dname);

                    _block_name = node.GetAttribute("bn");
                    _block_disp_name = node.GetAttribute("bdn");
                    _type = node.GetAttribute("t");
                    _limits = node.GetAttribute("l");
                    // An element with no text content gives an empty value.
                    _value = node.InnerText.ToString();

                    // get the permission
                    _permission = PermissionLevel.None;
                    string s = node.GetAttribute("p");
                    // Flags are matched anywhere in the attribute, so "rw", "wr" and "r" all
                    // parse; a missing attribute gives an empty string and leaves the permission
                    // at None.
                    if( s.IndexOf('r') > -1 )
                        _permission |= PermissionLevel.Read;
                    if( s.IndexOf('w') > -1 )
                        _permission |= PermissionLevel.Write;

                    // The query reply defines the new baseline, so the restore point matches what
                    // the server reported rather than any earlier local value.
                    _safe_value = _value;
                    break;
                case NodeType.Get:
                    if (!node.GetAttribute("s").ToLower().Equals("error"))
                    {
                        _value = node.InnerText.ToString();
                        _safe_value = _value;
                    }
                    else
                    {
                        string message = node.InnerText.ToString();
                        SimulationException exp = new SimulationException(
                            string.Format("Error getting the property \"{0}\" to \"{1}\".\n\n{2}",
                                this.Name, _value, message));

                        // Roll back before throwing so the property never keeps a value the server
                        // rejected; the exception text was built first so it still names the value
                        // that failed.
                        _value = _safe_value;
                        
                        throw exp;
                    }
                    break;
                case NodeType.Set:
                    if (!node.GetAttribute("s").ToLower().Equals("error"))
                    {
                        // Only a reply without an "error" status commits the written value as the
                        // new restore point; the check ignores case, so "Error" and "ERROR" also
                        // count as failure.
                        _safe_value = _value;
                    }
                    else
                    {
                        string message = node.InnerText.ToString();
                        SimulationException exp = new SimulationException(
                            string.Format("Error setting the property \"{0}\" to \"{1}\".\n\n{2}",
                                this.Name, _value, message));

                        // A failed set restores the last value the server accepted, so a caller
                        // that catches the exception sees the property as the server holds it.
                        _value = _safe_value;

                        throw exp;
                    }
                    break;
                default:
                    throw new SimulationException(
                        string.Format("The given response node type \"{0}\" can not be applied to SimulationProperty.",
                        nt));
            }
        }

        #endregion

        /// <summary>
        /// Returns a string respresentation of a SimulationProperty object.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}, block name = \"{1}\", permission = \"{2}\", type = \"{3}\", limits = \"{4}\" value = \"{5}\"",
                base.ToString(), _block_disp_name, _permission, _type, _limits, _value);
        }
    }
}
