/*
 * A tabbed group node in the content tree. It builds a panel with a header bar, a thin separator
 * and a ContentGroupControl, and accepts only Page children, each adding one ContentPanel to that
 * control. Docking a FormContent wraps it in a new ContentPage, which joins the group only if it
 * accepts the content; undocking removes that page again. GetDockRegionFor tests a screen point
 * against the header, the tab strip and the edge bands of the selected panel to propose where
 * content would dock. Mouse presses anywhere in the group raise RequestFocus unless the header
 * already shows focus.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace RALDAREN.Forms.Content
{
    public class ContentGroup : ContentNodeContainer
    {
        private ContentGroupControl _cgContent;
        private HeaderBar _hBar;
        private Splitter _spl;

        public ContentGroup(ContentNode parent, ContentType content_type, ContentSizeMode size_mode, ContentNodeLifeMode life_mode, DockStyle dock)
            : base(parent, ContentNodeType.Group, size_mode, content_type, life_mode, dock)
        {
            // Two crossing diagonal strokes, each three lines thick, form the header button's
            // glyph.
            Panel pnl = new Panel();
            HeaderButton hb_del = new HeaderButton();
            System.Drawing.Drawing2D.GraphicsPath gp_del = new System.Drawing.Drawing2D.GraphicsPath();
            gp_del.AddLine(4, 3, 12, 11);
            gp_del.AddLine(3, 3, 12, 12);
            gp_del.AddLine(3, 4, 11, 12);
            gp_del.CloseFigure();
            gp_del.AddLine(3, 11, 11, 3);
            gp_del.AddLine(3, 12, 12, 3);
            gp_del.AddLine(4, 12, 12, 4);
            gp_del.CloseFigure();
            hb_del.Path = gp_del;
            _cgContent = new ContentGroupControl();
            _hBar = new HeaderBar();
            _spl = new Splitter();

            // Layout is suspended while the children are set up; the bounds given below are
            // replaced by docking once layout runs.
            pnl.SuspendLayout();

            //
            // _cgContent
            //
            _cgContent.Bounds = new Rectangle(0, 22, pnl.ClientSize.Width, pnl.ClientSize.Height - 22);
            _cgContent.Dock = DockStyle.Fill;
            _cgContent.ContentMouseDown += new MouseEventHandler(_cgContent_ContentMouseDown);
            _cgContent.MouseDown += new MouseEventHandler(_cgContent_MouseDown);
            _cgContent.SelectedPanelChanged += new EventHandler(_cgContent_SelectedPanelChanged);

            //
            // _hBar
            //
            _hBar.Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
            _hBar.Bounds = new Rectangle(0, 0, pnl.ClientSize.Width, 20);
            _hBar.Dock = DockStyle.Top;
            _hBar.MouseDown += new MouseEventHandler(_hBar_MouseDown);
            _hBar.Buttons.Add(hb_del);
            
            //
            // _spl
            //
            _spl.Bounds = new Rectangle(0, 20, 2, pnl.ClientSize.Width);
            // Disabled, the splitter takes no mouse input, so it can't resize anything and only
            // acts as a band between the header and the content.
            _spl.Enabled = false;
            _spl.Dock = DockStyle.Top;

            // Docking is applied from the last-added control back, so the header takes the top,
            // the splitter sits under it, and the content control fills the rest. Changing the add
            // order changes this stacking.
            pnl.Controls.Add(_cgContent);
            pnl.Controls.Add(_spl);
            pnl.Controls.Add(_hBar);
            pnl.ResumeLayout(false);

            // Workspace groups show no header or separator, so the content control fills the whole
            // panel.
            if (content_type == ContentType.Workspace)
            {
                _hBar.Visible = false;
                _spl.Visible = false;
            }

            SetPanel(pnl);
        }

        public event EventHandler RequestFocus;

        /// <summary>
        /// Focus state lives in the header bar; the setter writes only on a real change.
        /// </summary>
        public bool IsFocused
        {
            get { return _hBar.IsFocused; }
            set
            {
                if (value != _hBar.IsFocused)
                {
                    _hBar.IsFocused = value;
                }
            }
        }

        /// <summary>
        /// Only Page nodes are accepted; any other type returns false with nothing changed. The
        /// page is reparented and listed in Items. Its ContentPanel is added to the control only if
        /// absent, so adding the node again does not duplicate the panel.
        /// </summary>
        protected internal override bool AddNode(ContentNode node)
        {
            if (node.NodeType == ContentNodeType.Page)
            {
                node.SetParent(this);
                this.Items.Add(node);
                if (!_cgContent.Panels.Contains(node.Panel as ContentPanel))
                {
                    _cgContent.Panels.Add(node.Panel as ContentPanel);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// A node not in Items returns false. Otherwise this reverses AddNode: the panel leaves the
        /// content control, then the node leaves Items and loses its parent.
        /// </summary>
        protected internal override bool RemoveNode(ContentNode node)
        {
            if (this.Items.Contains(node))
            {
                if (_cgContent.Panels.Contains(node.Panel as ContentPanel))
                {
                    _cgContent.Panels.Remove(node.Panel as ContentPanel);
                }
                this.Items.Remove(node);
                node.SetParent(null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The ContentType must match. A fresh ContentPage receives the content at sequence_index +
        /// 1, one step deeper than this group. It is added only if it accepts; otherwise it is
        /// dropped and false is returned.
        /// </summary>
        protected internal override bool DockContent(FormContent content, int sequence_index)
        {
            if (content.Type == this.ContentType)
            {
                ContentPage cll = new ContentPage(this, content.Type);
                if (cll.DockContent(content, sequence_index + 1)) { return this.AddNode(cll); }
            }
            return false;
        }

        /// <summary>
        /// Finds the first child holding the content. The loop returns right after RemoveNode, so
        /// Items is not enumerated again after it changes. A child that refuses to undock yields
        /// false without later children being tried.
        /// </summary>
        protected internal override bool UndockContent(FormContent content)
        {
            foreach (ContentNode node in this.Items)
            {
                if (node.Contains(content))
                {
                    if (node.UndockContent(content)) { return this.RemoveNode(node); }
                    else { return false; }
                }
            }
            return false;
        }

        /// <summary>
        /// pt is in screen coordinates; p0 is relative to the group panel and p1 to the content
        /// control. The chosen DockStyle steps are appended to the sequence from GetDockSequence.
        /// Null is returned when no zone is hit, including outside the panel or in the middle of
        /// the selected panel.
        /// </summary>
        protected internal override DockRegion GetDockRegionFor(FormContent content, Point pt)
        {
            DockSequence seq = null;
            DockRegion region = null;

            seq = GetDockSequence();

            Point p0 = this.Panel.PointToClient(pt);

            if (this.Panel.ClientRectangle.Contains(p0))
            {
                Point p1 = _cgContent.PointToClient(pt);

                // A hit on the header or separator means fill this group; the
                // header-plus-separator strip is the second rectangle.
                if (_hBar.Bounds.Contains(p0) || _spl.Bounds.Contains(p0))
                {
                    seq.Add(DockStyle.Fill);
                    region = new DockRegion(new Rectangle(this.Panel.PointToScreen(new Point(0, 0)), this.Panel.Size), new Rectangle(this.Panel.PointToScreen(new Point(0, 0)), new Size(_hBar.Width, _hBar.Height + _spl.Height)), seq);
                }
                else if (_cgContent.TabStripContains(p1))
                {
                    // A hit on the tab strip also means fill, marked by the strip's screen bounds.
                    seq.Add(DockStyle.Fill);
                    region = new DockRegion(new Rectangle(this.Panel.PointToScreen(new Point(0, 0)), this.Panel.Size), new Rectangle(_cgContent.PointToScreen(_cgContent.TabStripBounds.Location), _cgContent.TabStripBounds.Size), seq);
                }
                else
                {
                    if (_cgContent.SelectedPanel != null)
                    {
                        if (_cgContent.SelectedPanel.Bounds.Contains(p1))
                        {
                            ContentPanel pnl = _cgContent.SelectedPanel; 

                            // Bands 24 pixels wide inside the selected panel's edges choose a
                            // side. They are checked left, right, top, then bottom, so corners go
                            // to left or right. Example: with Left 0 and Width 300, p1.X 10 gives
                            // Left. p1.X 290 (above 276) gives Right. p1.X 150 with p1.Y 10 gives
                            // Top.
                            if (p1.X < pnl.Left + 24)
                            {
                                seq.Add(DockStyle.Left);
                                seq.Add(DockStyle.Fill);
                                // Left then Fill is appended. The first rectangle is the group's
                                // left half and the second is the 24-pixel band.
                                region = new DockRegion(new Rectangle(this.Panel.PointToScreen(new Point(0, 0)), new Size(this.Panel.Width / 2, this.Panel.Height)), new Rectangle(pnl.PointToScreen(new Point(0, 0)), new Size(24, pnl.Height)), seq);
                            }
                            else if (p1.X > pnl.Right - 24)
                            {
                                seq.Add(DockStyle.Right);
                                seq.Add(DockStyle.Fill);
                                region = new DockRegion(new Rectangle(this.Panel.PointToScreen(new Point(this.Panel.Width / 2, 0)), new Size(this.Panel.Width / 2, this.Panel.Height)), new Rectangle(pnl.PointToScreen(new Point(pnl.Width - 24, 0)), new Size(24, pnl.Height)), seq);
                            }
                            else if (p1.Y < pnl.Top + 24)
                            {
                                seq.Add(DockStyle.Top);
                                seq.Add(DockStyle.Fill);
                                region = new DockRegion(new Rectangle(this.Panel.PointToScreen(new Point(0, 0)), new Size(this.Panel.Width, this.Panel.Height / 2)), new Rectangle(pnl.PointToScreen(new Point(0, 0)), new Size(pnl.Width, 24)), seq);
                            }
                            else if (p1.Y > pnl.Bottom - 24)
                            {
                                seq.Add(DockStyle.Bottom);
                                seq.Add(DockStyle.Fill);
                                region = new DockRegion(new Rectangle(this.Panel.PointToScreen(new Point(0, this.Panel.Height / 2)), new Size(this.Panel.Width, this.Panel.Height / 2)), new Rectangle(pnl.PointToScreen(new Point(0, pnl.Height - 24)), new Size(pnl.Width, 24)), seq);
                            }
                        }
                    }

                    // With no selected panel, the top 24 pixels of the group panel offer a fill
                    // covering the whole panel.
                    if (_cgContent.SelectedPanel == null && p0.Y < 24)
                    {
                        seq.Add(DockStyle.Fill);
                        region = new DockRegion(new Rectangle(this.Panel.PointToScreen(new Point(0, 0)), new Size(this.Panel.Width, this.Panel.Height)), new Rectangle(this.Panel.PointToScreen(new Point(0, 0)), new Size(this.Panel.Width, 24)), seq);
                    }
                }
            }

            return region;
        }

        /// <summary>
        /// Serialization is left entirely to the base node; no group-specific state is read or
        /// written.
        /// </summary>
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
        /// All three mouse handlers call this. The event is raised only while the header is
        /// unfocused, so clicks in an already focused group raise nothing.
        /// </summary>
        protected virtual void OnRequestFocus(EventArgs e)
        {
            if (!_hBar.IsFocused && RequestFocus != null) { RequestFocus(this, e); }
        }
        private void _cgContent_ContentMouseDown(object sender, MouseEventArgs e)
        {
            OnRequestFocus(new EventArgs());
        }
        private void _cgContent_MouseDown(object sender, MouseEventArgs e)
        {
            OnRequestFocus(new EventArgs());
        }
        /// <summary>
        /// The header title follows the Text of the newly selected panel.
        /// </summary>
        private void _cgContent_SelectedPanelChanged(object sender, EventArgs e)
        {
            _hBar.Text = _cgContent.SelectedPanel.Text;
        }
        private void _hBar_MouseDown(object sender, MouseEventArgs e)
        {
            OnRequestFocus(new EventArgs());
        }

    }
}
