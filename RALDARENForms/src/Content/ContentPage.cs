/*
 * A leaf node holding at most one FormContent, whose controls are shown inside a ContentPanel that
 * fills the page. Docking fills the page and undocking empties it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace RALDAREN.Forms.Content
{
    public class ContentPage : ContentNode
    {
        private FormContent _content;

        public ContentPage(ContentNode parent, ContentType content_type)
            : base(parent, ContentNodeType.Page, ContentSizeMode.Sizeable, content_type, ContentNodeLifeMode.Dynamic, DockStyle.Fill)
        {
            ContentPanel pnl = new ContentPanel();
            pnl.Dock = DockStyle.Fill;
            SetPanel(pnl);
        }

        public FormContent Content
        {
            get { return _content; }
        }

        public override bool IsEmpty
        {
            get { return _content == null; }
        }

        /// <summary>
        /// Refuses when the page is already occupied or the ContentType differs. The content's
        /// controls move into the panel, and its DisplayText becomes the panel text, which
        /// ContentGroup copies into its header when the panel is selected.
        /// </summary>
        protected internal override bool DockContent(FormContent content, int sequence_index)
        {
            if (_content == null && content.Type == this.ContentType)
            {
                ContentPanel pnl = this.Panel as ContentPanel;
                _content = content;
                pnl.Text = _content.DisplayText;
                pnl.Controls.AddRange(_content.Controls);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the held content is undocked. Clear removes every child control from the panel, and
        /// the page then reports IsEmpty.
        /// </summary>
        protected internal override bool UndockContent(FormContent content)
        {
            if (_content == content)
            {
                ContentPanel pnl = this.Panel as ContentPanel;
                pnl.Controls.Clear();
                pnl.Text = "";
                _content = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A page offers no drop zone of its own; its enclosing group does the hit testing.
        /// </summary>
        protected internal override DockRegion GetDockRegionFor(FormContent content, Point pt)
        {
            return null;
        }

        public override bool Contains(FormContent content)
        {
            return (content == _content);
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
    }
}
