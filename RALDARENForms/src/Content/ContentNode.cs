/*
 * Defines the abstract node of a docking layout tree. Each node records its parent, the side it
 * docks to within that parent, the kind of content it accepts, whether it sizes freely, whether it
 * is kept when empty, and the panel that shows it. Dock paths are built by walking up the parent
 * chain, so a node's sequence lists the root's dock first and its own last. Group add and remove
 * notifications travel up the same chain until an overriding node handles them. Subclasses supply
 * the panel through SetPanel and implement docking, undocking and drop-target lookup.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace RALDAREN.Forms.Content
{
    public abstract class ContentNode : IXmlLoadable, IXmlSaveable
    {
        private DockStyle _dock;
        private ContentNode _parent;
        private ContentNodeLifeMode _life_mode;
        private ContentNodeType _node_type;
        private ContentSizeMode _size_mode;
        private ContentType _content_type;
        /// <summary>
        /// Share of the parent's width or height that this node takes beside its sibling. It starts
        /// at 1.0 and is set by the containing region when it splits or when its splitter moves.
        /// </summary>
        private float _dock_size_ratio;
        /// <summary>
        /// Null until a subclass calls SetPanel, and it must be set before Contains(Point) or any
        /// region layout code reads it.
        /// </summary>
        private Panel _panel;

        public abstract bool IsEmpty
        {
            get;
        }

        public abstract bool Contains(FormContent content);

        protected internal abstract bool DockContent(FormContent content, int sequence_index);

        protected internal abstract bool UndockContent(FormContent content);

        protected internal abstract DockRegion GetDockRegionFor(FormContent content, Point pt);
        
        protected ContentNode(ContentNode parent, ContentNodeType node_type, ContentSizeMode size_mode, ContentType content_type, ContentNodeLifeMode life_mode, DockStyle dock)
        {
            _dock = dock;
            _node_type = node_type;
            _size_mode = size_mode;
            _content_type = content_type;
            _life_mode = life_mode;
            _parent = parent;
            _dock_size_ratio = 1.0f;
        }

        public DockStyle Dock
        {
            get { return _dock; }
        }

        /// <summary>
        /// Built recursively: the parent's sequence comes first and this node's dock is appended,
        /// so the root's dock is element 0. Example: a Left-docked group directly under a
        /// Fill-docked root yields [Fill, Left].
        /// </summary>
        public DockSequence Sequence
        {
            get
            {
                DockSequence result;
                if (_parent != null)
                {
                    result = _parent.Sequence;
                }
                else
                {
                    result = new DockSequence();
                }
                result.Add(_dock);
                return result;
            }
        }

        public ContentNodeType NodeType
        {
            get { return _node_type; }
        }

        public ContentNode Parent
        {
            get { return _parent; }
        }

        public ContentSizeMode SizeMode
        {
            get { return _size_mode; }
        }

        public ContentType ContentType
        {
            get { return _content_type; }
        }

        public ContentNodeLifeMode LifeMode
        {
            get { return _life_mode; }
        }

        public Panel Panel
        {
            get { return _panel; }
        }

        internal float DockSizeRatio
        {
            get { return _dock_size_ratio; }
            set { _dock_size_ratio = value; }
        }

        /// <summary>
        /// Panel.Bounds is in the parent control's client coordinates, so pt must be in those
        /// coordinates too.
        /// </summary>
        public bool Contains(Point pt)
        {
            return _panel.Bounds.Contains(pt);
        }

        /// <summary>
        /// Gives the same result as Sequence, recursing through GetDockSequence on each ancestor.
        /// The list is newly created at the root on every call, so callers may append further steps
        /// to it.
        /// </summary>
        protected internal DockSequence GetDockSequence()
        {
            DockSequence result;
            if (_parent != null)
            {
                result = _parent.GetDockSequence();
            }
            else
            {
                result = new DockSequence();
            }
            result.Add(_dock);
            return result;
        }

        protected void SetPanel(Panel panel)
        {
            _panel = panel;
        }

        protected internal void SetParent(ContentNode parent)
        {
            _parent = parent;
        }

        protected internal void SetDock(DockStyle dock)
        {
            _dock = dock;
        }

        protected internal void SetSizeMode(ContentSizeMode size_mode)
        {
            _size_mode = size_mode;
        }

        /// <summary>
        /// Passes the notification up one level. Repeated at each ancestor, it reaches the first
        /// node that overrides it, which for the root means raising the public event.
        /// </summary>
        protected virtual void OnGroupAdded(ContentNodeEventArgs e)
        {
            _parent.OnGroupAdded(e);
        }

        /// <summary>
        /// Climbs the parent chain the same way as OnGroupAdded.
        /// </summary>
        protected virtual void OnGroupRemoved(ContentNodeEventArgs e)
        {
            _parent.OnGroupRemoved(e);
        }

        /// <summary>
        /// Reads nothing and reports success; each subclass chains to it through base.FromXmlNode.
        /// </summary>
        public virtual bool FromXmlNode(XmlDocument doc, XmlElement node)
        {
            return true;
        }

        /// <summary>
        /// Writes only a content element tagged with the node type name; no children, dock or ratio
        /// values are added here.
        /// </summary>
        public virtual XmlElement ToXmlNode(XmlDocument doc)
        {
            XmlElement result = doc.CreateElement("content");
            result.SetAttribute("type", _node_type.ToString());
            return result;
        }
    }
}
