using System;
using System.Xml;

using DataTypes;

namespace BaseBlockControls
{
	/// <summary>
	/// Summary description for BlockSettingChange
	/// </summary>
	public class BlockSettingChange : UserAction
	{
        /// <summary>
        /// The block that is having its settings adjusted
        /// </summary>
        private BaseBlock mBlock;

        /// <summary>
        /// The old XmlDocument with the settings
        /// </summary>
        private XmlDocument mXmlConfig1;

        /// <summary>
        /// The new XmlDocument with the settings
        /// </summary>
        private XmlDocument mXmlConfig2;

        /// <summary>
        /// The name of the XmlElement to be exected
        /// </summary>
        private string mElemName;

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockSettingChange"/> class.
        /// </summary>
        /// <param name="Block">The block.</param>
        /// <param name="XmlConfig1">The XML config1.</param>
        /// <param name="XmlConfig2">The XML config2.</param>
        /// <param name="XmlElementName">Name of the XML element.</param>
        public BlockSettingChange(BaseBlock Block, XmlDocument XmlConfig1, XmlDocument XmlConfig2, string XmlElementName)
        {
            // Keeps both whole documents, so undo and redo can each reload a full settings
            // snapshot rather than a diff.
            this.mBlock = Block;
            this.mXmlConfig1 = XmlConfig1;
            this.mXmlConfig2 = XmlConfig2;
            this.mElemName = XmlElementName;
        }
        #region[Protected Functions]
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            return "Setting Change";
        }
        
        /// <summary>
        /// Called when [redo].
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        protected override bool OnRedo(EventArgs e)
        {
            XmlElement xmlElem;
            // The XmlNode indexer returns the first child element with this name, or null if there
            // is none; that result goes straight to LoadConfig.
            xmlElem = mXmlConfig2[mElemName];
            // base.OnRedo runs only if LoadConfig returns true, so a failed reload leaves the
            // action's own redo bookkeeping untouched.
            return (mBlock.LoadConfig(mXmlConfig2, xmlElem) && base.OnRedo(e));
        }

        /// <summary>
        /// Called when [undo].
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        protected override bool OnUndo(EventArgs e)
        {
            XmlElement xmlElem;
            xmlElem = mXmlConfig1[mElemName];
            // Same pattern as redo, but loads the old snapshot so undo puts back the settings that
            // were in place before the change.
            return (mBlock.LoadConfig(mXmlConfig1, xmlElem) && base.OnUndo(e));
        }
        #endregion
    }
}
