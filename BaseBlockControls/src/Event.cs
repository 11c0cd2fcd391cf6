/*
 * Event argument types for the tree view's loading events: one carries a block's display
 * information, the other a plain string such as a DLL file name.
 */
using System;
namespace BaseBlockControls
{
    public class ComponentInfoEventArgs : System.EventArgs
    {
        private RALDAREN.DisplayInfoAttribute _di;
        public ComponentInfoEventArgs(RALDAREN.DisplayInfoAttribute di) : base()
        {
            _di = di;
        }
        public RALDAREN.DisplayInfoAttribute DisplayInfo
        {
            get
            {
                return _di;
            }
        }
    }
    
    public class StringEventArgs : System.EventArgs
    {
        private string _s;
        public StringEventArgs(string s) : base()
        {
            _s = s;
        }
        /// <summary>
        /// The @ prefix lets the keyword string serve as the property name.
        /// </summary>
        public string @string
        {
            get
            {
                return _s;
            }
        }
    }
}
