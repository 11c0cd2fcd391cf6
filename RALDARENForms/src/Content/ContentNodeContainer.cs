/*
 * Adds a child list to the layout node. A container counts as empty when it has no children, and
 * it holds a piece of content when any child does, searching depth first. Adding and removing
 * children is refused by default and left to subclasses. ClearNodes goes through RemoveNode, so
 * each subclass's removal steps run for every child.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace RALDAREN.Forms.Content
{
    public abstract class ContentNodeContainer : ContentNode
    {
        private ContentNodeList _items;

        protected ContentNodeContainer(ContentNode parent, ContentNodeType node_type, ContentSizeMode size_mode, ContentType content_type, ContentNodeLifeMode life_mode, DockStyle dock)
            : base(parent, node_type, size_mode, content_type, life_mode, dock)
        {
            _items = new ContentNodeList();
        }

        protected ContentNodeList Items
        {
            get { return _items; }
        }
        
        public override bool IsEmpty
        {
	        get { return _items.Count == 0; }
        }

        /// <summary>
        /// Depth first: each child applies the same test to its own children, and the search stops
        /// at the first hit.
        /// </summary>
        public override bool Contains(FormContent content)
        {
            foreach (ContentNode node in _items)
            {
                if (node.Contains(content))
                {
                    return true;
                }
            }
            return false;
        }

        protected internal virtual bool AddNode(ContentNode node)
        {
            return false;
        }

        protected internal virtual bool RemoveNode(ContentNode node)
        {
            return false;
        }

        protected internal virtual void ClearNodes()
        {
            // Walks from the last index down, so each removal leaves the indices still to be
            // visited unchanged.
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                RemoveNode(_items[i]);
            }
        }

        /// <summary>
        /// Returns whatever the base reports; nothing container-specific is read.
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
    }
}
