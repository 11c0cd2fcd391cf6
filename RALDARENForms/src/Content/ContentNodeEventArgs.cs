/*
 * Event data naming the ContentNode an event concerns, fixed at construction and read-only.
 */
using System;

namespace RALDAREN.Forms.Content
{
    public class ContentNodeEventArgs : EventArgs
    {
        private ContentNode _item;

        public ContentNodeEventArgs(ContentNode item)
        {
            _item = item;
        }

        public ContentNode Item
        {
            get { return _item; }
        }
    }
}
