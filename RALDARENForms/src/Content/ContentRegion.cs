/*
 * Lays out at most two child nodes inside one WinForms panel, splitting it with a Splitter when
 * there are two. Adding a third child first moves the existing pair into a new nested region, so
 * each region stays a pair. DockContent follows a content's stored dock sequence one step per
 * level: it hands the content to a matching child, wraps a child in a new region, or creates a new
 * group. UndockContent removes dynamic children that end up empty. The panel is kept in a
 * suspended layout state, and a mode flag separates code-driven resizing from user splitter drags,
 * which record each child's size ratio for later resizes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml;

namespace RALDAREN.Forms.Content
{
    public class ContentRegion : ContentNodeContainer
    {
        /// <summary>
        /// Manual is the resting state. pnl_Resize switches to Auto for the duration of
        /// _Resize_Nodes so that resize or splitter-moved events handled meanwhile are ignored.
        /// </summary>
        private enum LayoutMode
        {
            Auto = 0,
            Manual = 1
        }
        
        /// <summary>
        /// Horizontal means the splitter is docked Left or Right, with the children side by side;
        /// any other splitter dock counts as Vertical, with the children stacked.
        /// </summary>
        private enum LayoutStyle
        {
            Horizontal = 0,
            Vertical = 1
        }

        private LayoutMode _layout_mode;
        private LayoutStyle _layout_style;
        /// <summary>
        /// Splitter between the two children. It is created in AddNode each time a pair forms and
        /// disposed in RemoveNode when only one child is left.
        /// </summary>
        private Splitter _spl;

        /// <summary>
        /// Starts Fixed and empty, with the panel's layout suspended. From then on, layout is
        /// applied only at the explicit ResumeLayout, PerformLayout and SuspendLayout points in
        /// this class.
        /// </summary>
        protected ContentRegion(ContentNode parent, ContentNodeType node_type, ContentType content_type, ContentNodeLifeMode life_mode, DockStyle dock)
            : base(parent, node_type, ContentSizeMode.Fixed, content_type, life_mode, dock)
        {
            Panel pnl = new Panel();
            pnl.Resize += new EventHandler(pnl_Resize);
            SetPanel(pnl);
            pnl.SuspendLayout();
            _layout_mode = LayoutMode.Manual;
            _layout_style = LayoutStyle.Horizontal;
        }

        public ContentRegion(ContentNode parent, ContentType content_type, ContentNodeLifeMode life_mode, DockStyle dock)
            : this(parent, ContentNodeType.Region, content_type, life_mode, dock)
        {
        }

        /// <summary>
        /// Accepts only Region and Group nodes; anything else returns false. An empty region takes
        /// the node as a Fill child and adopts its size mode. A region with one or two children
        /// ends up with exactly two, separated by a new splitter.
        /// </summary>
        protected internal override bool AddNode(ContentNode node)
        {
            ContentNode new_container = null;
            ContentNode cur_node;
            ContentNodeType node_type = node.NodeType;
            
            if (node_type == ContentNodeType.Region || node_type == ContentNodeType.Group)
            {
                if (Items.Count == 0)
                {
                    node.SetParent(this);
                    node.SetDock(DockStyle.Fill);
                    Items.Add(node);
                    this.SetSizeMode(node.SizeMode);
                    Items[0].Panel.Bounds = this.Panel.ClientRectangle;
                    Items[0].Panel.Dock = DockStyle.Fill;
                    Panel.Controls.Add(Items[0].Panel);
                    if (node_type == ContentNodeType.Group)
                    {
                        OnGroupAdded(new ContentNodeEventArgs(node));
                    }
                    return true;
                }
                else if (Items.Count < 3)
                {
                    // With one child, that child becomes the partner. Its panel leaves the
                    // controls here and is added again below in the new order.
                    new_container = null;
                    if (Items.Count == 1)
                    {
                        new_container = Items[0];
                        Panel.Controls.Remove(new_container.Panel);
                    }
                    else if (Items.Count == 2)
                    {
                        // With two children, both move into a new dynamic region that becomes the
                        // single partner. Each RemoveNode raises GroupRemoved for a group, and the
                        // inner AddNode raises GroupAdded again, which climbs to the root through
                        // this region.
                        new_container = new ContentRegion(this, ContentType.All, ContentNodeLifeMode.Dynamic, DockStyle.Fill);
                        for (int i = Items.Count - 1; i >= 0; i--)
                        {
                            cur_node = Items[i];
                            this.RemoveNode(cur_node);
                            (new_container as ContentRegion).AddNode(cur_node);
                        }
                        Items.Add(new_container);
                    }
                    
                    node.SetParent(this);
                    // Chooses complementary sides. An edge-docked node sets its partner's side
                    // from Docking.GetOpposite; failing that, an edge-docked partner sets the
                    // node's side the same way; otherwise the partner goes Left and the node
                    // Right.
                    if (node.Dock != DockStyle.Fill && node.Dock != DockStyle.None)
                    {
                        new_container.SetDock(Docking.GetOpposite(node.Dock));
                    }
                    else if (new_container.Dock != DockStyle.Fill && new_container.Dock != DockStyle.None)
                    {
                        node.SetDock(Docking.GetOpposite(new_container.Dock));
                    }
                    else
                    {
                        new_container.SetDock(DockStyle.Left);
                        node.SetDock(DockStyle.Right);
                    }
                    // A Sizeable node goes to index 0, which fills the remaining space, and makes
                    // this region Sizeable. Any other node is appended and docks against its own
                    // edge.
                    if (node.SizeMode == ContentSizeMode.Sizeable)
                    {
                        Items.Insert(0, node);
                        this.SetSizeMode(ContentSizeMode.Sizeable);
                    }
                    else
                    {
                        Items.Add(node);
                    }
                    // Built before node is reused below for the right or bottom child, so the
                    // event still names the node that was added.
                    ContentNodeEventArgs e = new ContentNodeEventArgs(node);
                    _spl = new Splitter();
                    _spl.SplitterMoved += new SplitterEventHandler(_spl_SplitterMoved);

                    // Index 0 fills, while index 1 docks to its own side with the splitter on that
                    // same side.
                    Items[0].Panel.Dock = DockStyle.Fill;
                    Items[1].Panel.Dock = Items[1].Dock;
                    _spl.Dock = Items[1].Dock;
                    _layout_style = ((_spl.Dock == DockStyle.Left) || (_spl.Dock == DockStyle.Right)) ? LayoutStyle.Horizontal : LayoutStyle.Vertical;

                    // Every add resets the pair to an even split.
                    Items[0].DockSizeRatio = 0.5f;
                    Items[1].DockSizeRatio = 0.5f;

                    // Bounds are also set explicitly so the split starts at the ratio before the
                    // layout pass. Example: a client area 800 wide gives the left child 0 to 400,
                    // the 2-pixel splitter 400 to 402, and the right child a start of 403 with
                    // width 397.
                    if (_layout_style == LayoutStyle.Horizontal)
                    {
                        new_container = (Items[0].Dock == DockStyle.Left) ? Items[0] : Items[1];
                        node = (Items[0].Dock == DockStyle.Left) ? Items[1] : Items[0];
                        new_container.Panel.Bounds = new Rectangle(0, 0, (int)System.Math.Round(this.Panel.ClientSize.Width*new_container.DockSizeRatio), this.Panel.ClientSize.Height);
                        _spl.Bounds = new Rectangle(new_container.Panel.Width, 0, 2, this.Panel.ClientSize.Height);
                        node.Panel.Bounds = new Rectangle(_spl.Right + 1, 0, this.Panel.ClientSize.Width - _spl.Right - 1, this.Panel.ClientSize.Height);
                    }
                    else
                    {
                        new_container = (Items[0].Dock == DockStyle.Top) ? Items[0] : Items[1];
                        node = (Items[0].Dock == DockStyle.Top) ? Items[1] : Items[0];
                        new_container.Panel.Bounds = new Rectangle(0, 0, this.Panel.ClientSize.Width, (int)System.Math.Round(this.Panel.ClientSize.Height*new_container.DockSizeRatio));
                        _spl.Bounds = new Rectangle(0, new_container.Panel.Height, this.Panel.ClientSize.Width, 2);
                        node.Panel.Bounds = new Rectangle(0, _spl.Bottom + 1, this.Panel.ClientSize.Width, this.Panel.ClientSize.Height - _spl.Bottom - 1);
                    }

                    // WinForms docks the last-added control first, so Items[1] takes its edge, the
                    // splitter sits next to it and Items[0] fills what remains; this add order is
                    // required.
                    Panel.Controls.Add(Items[0].Panel);
                    Panel.Controls.Add(_spl);
                    Panel.Controls.Add(Items[1].Panel);

                    // Resumes layout just long enough to arrange the new pair, then suspends it
                    // again to restore the panel's resting state.
                    Panel.ResumeLayout(false);
                    Panel.PerformLayout();
                    Panel.SuspendLayout();
                    if (node_type == ContentNodeType.Group)
                    {
                        OnGroupAdded(e);
                    }
                    return true;
                }
                // Reached only when three or more children are already present.
                return false;
            }
            return false;
        }
        
        /// <summary>
        /// Returns false if the node is not a direct child. Otherwise it detaches the child's panel
        /// and parent link. When one child remains, the splitter is removed and disposed, and the
        /// survivor fills the panel and passes its size mode to this region; when none remain,
        /// nothing else changes.
        /// </summary>
        protected internal override bool RemoveNode(ContentNode node)
        {
            ContentNodeType node_type = node.NodeType;
            if (Items.Contains(node))
            {
                Panel.Controls.Remove(node.Panel);
                node.Panel.Dock = DockStyle.None;
                node.SetParent(null);
                Items.Remove(node);
                int cnt = Items.Count;
                if (cnt == 1)
                {
                    Panel.Controls.Remove(_spl);
                    _spl.Dispose();
                    Items[0].Panel.Dock = DockStyle.Fill;
                    Items[0].Panel.Bounds = this.Panel.ClientRectangle;
                    this.SetSizeMode(Items[0].SizeMode);
                }
                if (node_type == ContentNodeType.Group)
                {
                    OnGroupRemoved(new ContentNodeEventArgs(node));
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// sequence_index is the position of this region's own dock within the content's stored
        /// sequence. The step examined is the next one, except at the last two positions, where the
        /// index is kept. Example: [Fill, Left, Fill] entered at the root with 0 examines index 1,
        /// which is Left.
        /// </summary>
        protected internal override bool DockContent(FormContent content, int sequence_index)
        {
            DockSequence content_layout = content.Layout.Sequence;
            int content_layout_idx = (sequence_index < content_layout.Count - 2) ? (sequence_index + 1) : sequence_index;
            DockStyle dock = content_layout[content_layout_idx];
            foreach (ContentNode node in Items)
            {
                if (node.Dock == dock)
                {
                    // A child can take the content directly only when the step after this one is
                    // the end of the sequence or Fill. A group needs exactly the content's type,
                    // while a region needs any shared type bit.
                    if (content_layout_idx + 1 == content_layout.Count || content_layout[content_layout_idx + 1] == DockStyle.Fill)
                    {
                        if (node.NodeType == ContentNodeType.Group && node.ContentType == content.Type)
                        {
                            return node.DockContent(content, content_layout_idx);
                        }
                        else if (node.NodeType == ContentNodeType.Region && (node.ContentType & content.Type) != 0)
                        {
                            return node.DockContent(content, content_layout_idx);
                        }
                    }
                    // Otherwise the child is wrapped. A new dynamic region takes the child's dock,
                    // receives the child and then the content, and replaces the child here through
                    // AddNode, which pairs it with any remaining sibling.
                    ContentRegion cr = new ContentRegion(this, RALDAREN.Forms.Content.ContentType.All, ContentNodeLifeMode.Dynamic, node.Dock);
                    if (RemoveNode(node) && cr.AddNode(node) && cr.DockContent(content, content_layout_idx))
                    {
                        return AddNode(cr);
                    }
                }
            }
            // No child is docked on the requested side, so a new dynamic group is made for the
            // content. It is Sizeable only for Workspace content, is docked to that side, and is
            // added as a child once it has accepted the content.
            ContentGroup cg = new ContentGroup(this, content.Type, (content.Type == ContentType.Workspace) ? ContentSizeMode.Sizeable : ContentSizeMode.Fixed, ContentNodeLifeMode.Dynamic, dock);
            if (cg.DockContent(content, content_layout_idx))
            {
                return AddNode(cg);
            }
            return false;
        }

        /// <summary>
        /// Only the first child that contains the content is asked. A dynamic child left empty is
        /// removed afterwards, while static children stay even when empty. Returns false when no
        /// child holds the content or when that child fails to undock it.
        /// </summary>
        protected internal override bool UndockContent(FormContent content)
        {
            foreach(ContentNode node in Items)
            {
                if (node.Contains(content))
                {
                    if (node.UndockContent(content))
                    {
                        if (node.LifeMode == ContentNodeLifeMode.Dynamic)
                        {
                            if (node.IsEmpty)
                            {
                                RemoveNode(node);
                            }
                        }
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// pt is in screen coordinates, and the result is null outside the panel. Inside, a point
        /// on the splitter of a split region yields a drop target for the splitter itself. Any
        /// other point is offered to each child in order, and the first non-null answer wins.
        /// </summary>
        protected internal override DockRegion GetDockRegionFor(FormContent content, Point pt)
        {
            DockRegion result = null;

            Point new_pt = Panel.PointToClient(pt);

            if (Panel.ClientRectangle.Contains(new_pt))
            {
                if (Items.Count == 2)
                {
                    if (_spl.Bounds.Contains(new_pt))
                    {
                        Rectangle rc;            
                        // The target path is this region's own sequence with a Fill step appended.
                        DockSequence seq = GetDockSequence();
                        seq.Add(DockStyle.Fill);
                        if (_layout_style == LayoutStyle.Horizontal)
                        {
                            // The preview is a third of the panel wide and slides with the
                            // splitter so that it stays inside the panel. Example: width 900 with
                            // the splitter at 450 gives a 300-wide preview from 300 to 600; with
                            // the splitter at 0 it starts at 0, and at 900 it starts at 600.
                            Size sz = new Size(Panel.ClientSize.Width/3, Panel.ClientSize.Height);
                            rc = new Rectangle(Panel.PointToScreen(new Point((int)(_spl.Left - ((float) sz.Width*_spl.Left)/Panel.ClientSize.Width), 0)), sz);
                        }
                        else
                        {
                            // Same proportional placement, applied along the height for stacked
                            // children.
                            Size sz = new Size(Panel.ClientSize.Width, Panel.ClientSize.Height/3);
                            rc = new Rectangle(Panel.PointToScreen(new Point(0, (int)(_spl.Top - ((float) sz.Height*_spl.Top)/Panel.ClientSize.Height))), sz);
                        }
                        result = new DockRegion(rc, _spl.Bounds, seq);
                        return result;
                    }
                }
                foreach (ContentNode node in Items)
                {
                    result = node.GetDockRegionFor(content, pt);
                    if (result != null)
                    {
                        break;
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
        /// Acts only in Manual mode and holds Auto while resizing. A resize handled during
        /// _Resize_Nodes therefore starts no second pass, and _spl_SplitterMoved leaves the stored
        /// ratios alone.
        /// </summary>
        private void pnl_Resize(object sender, EventArgs e)
        {
            if (_layout_mode == LayoutMode.Manual)
            {
                _layout_mode = LayoutMode.Auto;
                _Resize_Nodes();
                _layout_mode = LayoutMode.Manual;
            }
        }

        /// <summary>
        /// Applies layout first so the panel sizes are current, then stores each child's share of
        /// the width or height. Example: a 300-pixel child in an 800-pixel panel gets 0.375. The
        /// splitter's pixels belong to neither child, so the two ratios sum to a little under 1.
        /// </summary>
        private void _spl_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (_layout_mode == LayoutMode.Manual)
            {
                Panel.ResumeLayout(false);
                Panel.PerformLayout();
                Panel.SuspendLayout();
                switch (_layout_style)
                {
                    case LayoutStyle.Horizontal:
                        foreach (ContentNode node in Items)
                        {
                            node.DockSizeRatio = ((float) node.Panel.Width)/Panel.ClientSize.Width;
                        }
                        break;
                    case LayoutStyle.Vertical:
                        foreach (ContentNode node in Items)
                        {
                            node.DockSizeRatio = ((float) node.Panel.Height)/Panel.ClientSize.Height;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Restores the split after a panel resize from Items[1]'s stored ratio, because Items[1]
        /// is the control docked against the splitter. Example: width 1000 with ratio 0.4 gives a
        /// split position of 400.
        /// </summary>
        private void _Resize_Nodes()
        {
            if (Items.Count == 2)
            {
                switch (_layout_style)
                {
                    case LayoutStyle.Horizontal:
                        // When the two size modes differ, the split is left alone: the docked
                        // child keeps its pixel size and the Fill child at index 0 takes up the
                        // change.
                        if (Items[0].SizeMode == Items[1].SizeMode)
                        {
                            _spl.SplitPosition = (int) System.Math.Floor((double) Panel.ClientSize.Width*Items[1].DockSizeRatio);
                        }
                        break;
                    case LayoutStyle.Vertical:
                        if (Items[0].SizeMode == Items[1].SizeMode)
                        {
                            _spl.SplitPosition = (int) System.Math.Floor((double) Panel.ClientSize.Height*Items[1].DockSizeRatio);
                        }
                        break;
                }
            }
            // The layout pass runs for any child count, so a single Fill child is resized too.
            Panel.ResumeLayout(false);
            Panel.PerformLayout();
            Panel.SuspendLayout();
        }
    }
}
