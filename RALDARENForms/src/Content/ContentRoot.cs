/*
 * Forms the top of the docking layout tree for one form. It is a static, Fill-docked region with
 * no parent, so every dock sequence in its tree begins with its Fill step. Callers build fixed
 * areas with AddStaticNode, then dock, undock and hit-test content through the public wrappers,
 * which enter the tree at index 0. Drop-target lookup adds a 24-pixel band around the outside of
 * the panel for docking against its edges. Group add and remove notifications from anywhere below
 * end here and are raised as the GroupAdded and GroupRemoved events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace RALDAREN.Forms.Content
{
    public class ContentRoot : ContentRegion
    {
        private Form _owner_form;

        public ContentRoot(Form owner_form, ContentType content_type)
            : base(null, ContentNodeType.Root, content_type, ContentNodeLifeMode.Static, DockStyle.Fill)
        {
            _owner_form = owner_form;
        }

        public event ContentNodeEventHandler GroupAdded;

        public event ContentNodeEventHandler GroupRemoved;
        
        public Form OwnerForm
        {
            get { return _owner_form; }
            set { _owner_form = value; }
        }

        /// <summary>
        /// A Region request produces a static region holding one static group of the same content
        /// type and dock, so the region is not added empty; a Group request adds the group
        /// directly. Groups are Sizeable only for Workspace content, and other node types return
        /// false.
        /// </summary>
        public bool AddStaticNode(ContentNodeType node_type, ContentType content_type, DockStyle dock)
        {
            if (node_type == ContentNodeType.Region)
            {
                ContentRegion cr = new ContentRegion(this, content_type, ContentNodeLifeMode.Static, dock);
                cr.AddNode(new ContentGroup(this, content_type, (content_type == ContentType.Workspace) ? ContentSizeMode.Sizeable : ContentSizeMode.Fixed, ContentNodeLifeMode.Static, dock));
                return base.AddNode(cr);
            }
            else if (node_type == ContentNodeType.Group)
            {
                return base.AddNode(new ContentGroup(this, content_type, (content_type == ContentType.Workspace) ? ContentSizeMode.Sizeable : ContentSizeMode.Fixed, ContentNodeLifeMode.Static, dock));
            }
            return false;
        }

        /// <summary>
        /// Index 0 is the root's own Fill step, so the search examines the first step below the
        /// root.
        /// </summary>
        public bool DockFormContent(FormContent content)
        {
            return DockContent(content, 0);
        }

        public bool UndockFormContent(FormContent content)
        {
            return UndockContent(content);
        }

        /// <summary>
        /// Returns null for null content without searching.
        /// </summary>
        public DockRegion GetDockRegion(FormContent content, Point pt)
        {
            if (content != null)
            {
                return GetDockRegionFor(content, pt);
            }
            return null;
        }
        
        /// <summary>
        /// Points inside the panel use the region search. Points within 24 pixels outside an edge
        /// give an edge drop target whose path is the root's sequence, then the side, then Fill.
        /// Left and right are tested before top and bottom, so corner points dock to a side.
        /// Example: a point at client x = -10 falls in the left band and yields [Fill, Left, Fill],
        /// previewing the left half.
        /// </summary>
        protected internal override DockRegion GetDockRegionFor(FormContent content, Point pt)
        {
            DockRegion result = null;

            Point new_pt = this.Panel.PointToClient(pt);

            if (this.Panel.ClientRectangle.Contains(new_pt))
            {
                result = base.GetDockRegionFor(content, pt);
            }
            else
            {
                DockSequence seq = GetDockSequence();
                Rectangle rect = this.Panel.ClientRectangle;
                rect.Inflate(24, 24);
                if (rect.Contains(new_pt))
                {
                    if (new_pt.X < rect.Left + 24)
                    {
                        seq.Add(DockStyle.Left);
                        seq.Add(DockStyle.Fill);
                        // The first rectangle previews the half of the panel on that side; the
                        // second is the 24-pixel strip just outside the edge, spanning the
                        // inflated height.
                        result = new DockRegion(new Rectangle(this.Panel.PointToScreen(new Point(0, 0)), new Size(this.Panel.Width/2, this.Panel.Height)),
                                new Rectangle(this.Panel.PointToScreen(new Point(-24, 0)), new Size(24, rect.Height)), seq);
                    }
                    else if (new_pt.X > rect.Right - 24)
                    {
                        seq.Add(DockStyle.Right);
                        seq.Add(DockStyle.Fill);
                        result = new DockRegion(new Rectangle(this.Panel.PointToScreen(new Point(this.Panel.Width/2, 0)), new Size(this.Panel.Width/2, this.Panel.Height)),
                            new Rectangle(this.Panel.PointToScreen(new Point(this.Panel.Width, 0)), new Size(24, rect.Height)), seq);
                    }
                    else if (new_pt.Y < rect.Top + 24)
                    {
                        seq.Add(DockStyle.Top);
                        seq.Add(DockStyle.Fill);
                        result = new DockRegion(new Rectangle(this.Panel.PointToScreen(new Point(0, 0)), new Size(this.Panel.Width, this.Panel.Height/2)),
                            new Rectangle(this.Panel.PointToScreen(new Point(0, -24)), new Size(rect.Width, 24)), seq);
                    }
                    else if (new_pt.Y > rect.Bottom - 24)
                    {
                        seq.Add(DockStyle.Bottom);
                        seq.Add(DockStyle.Fill);
                        result = new DockRegion(new Rectangle(this.Panel.PointToScreen(new Point(0, this.Panel.Height/2)), new Size(this.Panel.Width, this.Panel.Height/2)),
                            new Rectangle(this.Panel.PointToScreen(new Point(0, this.Panel.Height)), new Size(rect.Width, 24)), seq);
                    }
                }
            }

            return result;
        }

        public override bool FromXmlNode(XmlDocument doc, XmlElement node)
        {
            if (base.FromXmlNode(doc, node))
            {
                return true;
            }
            return false;
        }

        public override XmlElement ToXmlNode(XmlDocument doc)
        {
            return base.ToXmlNode(doc);
        }

        /// <summary>
        /// The root has no parent, so instead of forwarding it raises the event with itself as
        /// sender; with no subscribers nothing happens.
        /// </summary>
        protected override void OnGroupAdded(ContentNodeEventArgs e)
        {
            if (GroupAdded != null)
            {
                GroupAdded(this, e);
            }
        }

        protected override void OnGroupRemoved(ContentNodeEventArgs e)
        {
            if (GroupRemoved != null)
            {
                GroupRemoved(this, e);
            }
        }
    }
}
