using System;
using System.Xml;
using System.Drawing;

namespace BaseBlockControls
{
	/// <summary>
	/// Summary description for userSettingsContainer.
	/// </summary>
	public class userSettingsContainer
	{
		//The userSettingsContainer contains all user specifiable options
		//A collection of these UserSettings objects will form all the 
		//possible user options, and will be used to write the config file
		//settings on quit, and read save/load user options into the collection

        public userSettingsContainer()
        {
        }
        #region[Public Functions]

        /// <summary>
        /// Writes the configuration.
        /// </summary>
        /// <param name="xmlConfig">The XML config.</param>
        /// <param name="xmlElem">The XML elem.</param>
        /// <returns></returns>
        public static bool writeCfg(XmlDocument xmlConfig, XmlElement xmlElem)
		{
            // Element names differ from some property names (for example exMOInfo, runTopCan,
            // stopOnError); readCfg must use these exact names or loading fails.
            xmlElem.AppendChild(xmlConfig.CreateElement("nodeHeight")).AppendChild(xmlConfig.CreateTextNode(nodeHeightm.ToString()));
            xmlElem.AppendChild(xmlConfig.CreateElement("nodeWidth")).AppendChild(xmlConfig.CreateTextNode(nodeWidthm.ToString()));
            xmlElem.AppendChild(xmlConfig.CreateElement("exMOInfo")).AppendChild(xmlConfig.CreateTextNode(extendedMouseoverDatam.ToString()));
            xmlElem.AppendChild(xmlConfig.CreateElement("runTopCan")).AppendChild(xmlConfig.CreateTextNode(runOnlyTopCanm.ToString()));
            xmlElem.AppendChild(xmlConfig.CreateElement("editMode")).AppendChild(xmlConfig.CreateTextNode(enableEditModem.ToString()));
            xmlElem.AppendChild(xmlConfig.CreateElement("printToFile")).AppendChild(xmlConfig.CreateTextNode(printToFilem.ToString()));
            xmlElem.AppendChild(xmlConfig.CreateElement("openPrintOptionsonPrint")).AppendChild(xmlConfig.CreateTextNode(openPrintOptionsonPrintm.ToString()));
            xmlElem.AppendChild(xmlConfig.CreateElement("enableAreaSelWhileOptsOpen")).AppendChild(xmlConfig.CreateTextNode(enableAreaSelWhileOptsOpenm.ToString()));
            xmlElem.AppendChild(xmlConfig.CreateElement("promptOnceOnPrint")).AppendChild(xmlConfig.CreateTextNode(promptOnceOnPrintm.ToString()));
            // The enum is written as its member name, which readCfg parses back with Enum.Parse.
            xmlElem.AppendChild(xmlConfig.CreateElement("printMode")).AppendChild(xmlConfig.CreateTextNode(printModem.ToString()));
            xmlElem.AppendChild(xmlConfig.CreateElement("showLog")).AppendChild(xmlConfig.CreateTextNode(showLogm.ToString()));
            xmlElem.AppendChild(xmlConfig.CreateElement("setLogInfo")).AppendChild(xmlConfig.CreateTextNode(setLogInfom.ToString()));
            xmlElem.AppendChild(xmlConfig.CreateElement("setLogWarning")).AppendChild(xmlConfig.CreateTextNode(setLogWarningm.ToString()));
            xmlElem.AppendChild(xmlConfig.CreateElement("setLogError")).AppendChild(xmlConfig.CreateTextNode(setLogErrorm.ToString()));
            xmlElem.AppendChild(xmlConfig.CreateElement("showBubble")).AppendChild(xmlConfig.CreateTextNode(showBubblem.ToString()));
            // The element is named stopOnError but holds stopCaptureOnErrorm.
            xmlElem.AppendChild(xmlConfig.CreateElement("stopOnError")).AppendChild(xmlConfig.CreateTextNode(stopCaptureOnErrorm.ToString()));
            return true;
        }

        /// <summary>
        /// Reads the configuration.
        /// </summary>
        /// <param name="xmlConfig">The XML config.</param>
        /// <param name="xmlElem">The XML elem.</param>
        /// <returns></returns>
        public static bool readCfg(XmlDocument xmlConfig, XmlElement xmlElem)
        {
            // Any missing element or bad value throws inside this block, and the method then
            // returns false instead of raising an exception.
            try
            {
                // Fields are assigned directly, so the property setters and their propogateChanges
                // calls do not run here; one notification is raised at the end instead.
                nodeSize.Height = Convert.ToInt32(xmlElem["nodeHeight"].FirstChild.Value);
                nodeSize.Width = Convert.ToInt32(xmlElem["nodeWidth"].FirstChild.Value);
                blockHeightOffset = (nodeSize.Height - 6) * 2;
                blockWidthOffset = (nodeSize.Width - 6) * 2;
                extendedMouseoverData = Convert.ToBoolean(xmlElem["exMOInfo"].FirstChild.Value);
                runOnlyTopCan = Convert.ToBoolean(xmlElem["runTopCan"].FirstChild.Value);
                enableEditMode = Convert.ToBoolean(xmlElem["editMode"].FirstChild.Value);
                printToFile = Convert.ToBoolean(xmlElem["printToFile"].FirstChild.Value);
                openPrintOptionsonPrint = Convert.ToBoolean(xmlElem["openPrintOptionsonPrint"].FirstChild.Value);
                enableAreaSelWhileOptsOpen = Convert.ToBoolean(xmlElem["enableAreaSelWhileOptsOpen"].FirstChild.Value);
                promptOnceOnPrint = Convert.ToBoolean(xmlElem["promptOnceOnPrint"].FirstChild.Value);
                // Enum.Parse here is case-sensitive and needs a member name such as ActiveCanvas,
                // as written by writeCfg.
                printMode = (printAreaOptions)Enum.Parse(typeof(printAreaOptions), xmlElem["printMode"].FirstChild.Value);
                showLog = Convert.ToBoolean(xmlElem["showLog"].FirstChild.Value);
                setLogInfo = Convert.ToBoolean(xmlElem["setLogInfo"].FirstChild.Value);
                setLogWarning = Convert.ToBoolean(xmlElem["setLogWarning"].FirstChild.Value);
                setLogError = Convert.ToBoolean(xmlElem["setLogError"].FirstChild.Value);
                showBubble = Convert.ToBoolean(xmlElem["showBubble"].FirstChild.Value);
                stopOnError = Convert.ToBoolean(xmlElem["stopOnError"].FirstChild.Value);
                // Reached only when every field parsed. Fields set before a failure keep their new
                // values, but no change event is raised for them.
                propogateChanges();
            }
            catch (Exception)
            {
                // Returning false leaves any fields already read in place; nothing is restored.
                return false;
            }
            return true;
        }
        #endregion[Functions]

        /// <summary>
        /// Member names are stored as text in the config file, so renaming one makes older files
        /// fail to load.
        /// </summary>
        public enum printAreaOptions {SelectedArea,AllCanvases,AllSelectedCanvases,ActiveCanvas,SelectedControl};

		#region DesignerOptions
        /// <summary>
        /// The node size
        /// </summary>
		private static Size nodeSize= new Size(6,6);

        #region[Capture]
        /// <summary>
        /// The capture delay
        /// </summary>
        private static int captureDelay = 0;
        /// <summary>
        /// Gets or sets the continous capture delay.
        /// </summary>
        /// <value>The continous capture delay.</value>
        public static int continousCaptureDelay
        {
            get { return captureDelay; }
            set { captureDelay = value; }
        }
        #endregion

        #region[Design]

        /// <summary>
        /// Gets or sets the size of the designerNode.
        /// </summary>
        /// <value>The size of the designer node.</value>
        public static Size nodeSizem
		{
			get
			{	return nodeSize;	}
			set
			{
				nodeSize = value;
				// The offset is twice the growth over the default node size of 6; for example, a
				// height of 10 gives (10-6)*2 = 8, and the default of 6 gives 0.
				blockHeightOffset = (value.Height-6)*2;
				blockWidthOffset = (value.Width-6)*2;
				propogateChanges();
			}
        }

        /// <summary>
        /// Gets or sets the height of the designerNode.
        /// </summary>
        /// <value>The height of the designer node.</value>
        public static int nodeHeightm
        {
            get
            { return nodeSize.Height; }
            set
            {
                // Updates only the height; the width offset is left unchanged.
                nodeSize.Height = value;
                blockHeightOffset = (value - 6) * 2;
                propogateChanges();
            }
        }

        /// <summary>
        /// Gets or sets the width of the designerNode.
        /// </summary>
        /// <value>The width of the designer node.</value>
        public static int nodeWidthm
        {
            get
            { return nodeSize.Width; }
            set
            {
                nodeSize.Width = value;
                blockWidthOffset = (value - 6) * 2;
                propogateChanges();
            }
        }

        /// <summary>
        /// The block height offset
        /// </summary>
        private static double blockHeightOffset = 0;

        /// <summary>
        /// Gets the block height offset.
        /// </summary>
        /// <value>The block height offset.</value>
        public static int blockHeightOffsetm
        {
            // Convert.ToInt32 of a double rounds to nearest instead of truncating.
            get
            { return Convert.ToInt32(blockHeightOffset); }
        }

        /// <summary>
        /// The block width offset
        /// </summary>
        private static double blockWidthOffset = 0;

        /// <summary>
        /// Gets the block width offset.
        /// </summary>
        /// <value>The block width offset.</value>
        public static int blockWidthOffsetm
        {
            get
            { return Convert.ToInt32(blockWidthOffset); }
        }

        /// <summary>
        /// The extended MOUSEOVER data
        /// </summary>
        private static bool extendedMouseoverData = false;
        /// <summary>
        /// Gets or sets the extended mouseover datam.
        /// </summary>
        /// <value>The extended mouseover datam.</value>
        public static bool extendedMouseoverDatam
        {
            get { return extendedMouseoverData; }
            set { extendedMouseoverData = value; propogateChanges(); }
        }

        /// <summary>
        /// The run only top can
        /// </summary>
        private static bool runOnlyTopCan = false;
        /// <summary>
        /// Gets or sets a value indicating whether [run only top canm].
        /// </summary>
        /// <value><c>true</c> if [run only top canm]; otherwise, <c>false</c>.</value>
        public static bool runOnlyTopCanm
        {
            get { return runOnlyTopCan; }
            set { runOnlyTopCan = value; propogateChanges(); }
        }

        /// <summary>
        /// The enable edit mode
        /// </summary>
        private static bool enableEditMode = false;
        /// <summary>
        /// Gets or sets a value indicating whether [enable edit modem].
        /// </summary>
        /// <value><c>true</c> if [enable edit modem]; otherwise, <c>false</c>.</value>
        public static bool enableEditModem
        {
            get { return enableEditMode; }
            set { enableEditMode = value; propogateChanges(); }
        }
        #endregion

        #region[UserIO]
        /// <summary>
        /// The stop on error
        /// </summary>
        private static bool stopOnError = false;
        /// <summary>
        /// Gets or sets a value indicating whether [stop capture on errorm].
        /// </summary>
        /// <value><c>true</c> if [stop capture on errorm]; otherwise, <c>false</c>.</value>
        public static bool stopCaptureOnErrorm
        {
            get { return stopOnError; }
            set { stopOnError = value; propogateChanges(); }
        }        

        /// <summary>
        /// The print to file
        /// </summary>
        private static bool printToFile = false;
        /// <summary>
        /// Gets or sets a value indicating whether [print to filem].
        /// </summary>
        /// <value><c>true</c> if [print to filem]; otherwise, <c>false</c>.</value>
        public static bool printToFilem
        {
            get { return printToFile; }
            set { printToFile = value; propogateChanges(); }
        }

        /// <summary>
        /// The open print options on print
        /// </summary>
        private static bool openPrintOptionsonPrint = true;
        /// <summary>
        /// Gets or sets the open print optionson printm.
        /// </summary>
        /// <value>The open print optionson printm.</value>
        public static bool openPrintOptionsonPrintm
        {
            get { return openPrintOptionsonPrint; }
            set { openPrintOptionsonPrint = value; propogateChanges(); }
        }

        /// <summary>
        /// The enable area sel while opts are open
        /// </summary>
        private static bool enableAreaSelWhileOptsOpen = false;
        /// <summary>
        /// Gets or sets a value indicating whether [enable area sel while opts openm].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [enable area sel while opts openm]; otherwise, <c>false</c>.
        /// </value>
        public static bool enableAreaSelWhileOptsOpenm
        {
            get { return enableAreaSelWhileOptsOpen; }
            set { enableAreaSelWhileOptsOpen = value; propogateChanges(); }
        }

        /// <summary>
        /// The prompt once on print
        /// </summary>
        private static bool promptOnceOnPrint = false;
        /// <summary>
        /// Gets or sets a value indicating whether [prompt once on printm].
        /// </summary>
        /// <value><c>true</c> if [prompt once on printm]; otherwise, <c>false</c>.</value>
        public static bool promptOnceOnPrintm
        {
            get { return promptOnceOnPrint; }
            set { promptOnceOnPrint = value; propogateChanges(); }
        }

        /// <summary>
        /// The PrintArea choice
        /// </summary>
        private static printAreaOptions printMode = printAreaOptions.ActiveCanvas;
        /// <summary>
        /// Gets or sets the print modem.
        /// </summary>
        /// <value>The print modem.</value>
        public static printAreaOptions printModem
        {
            get { return printMode; }
            set { printMode = value; propogateChanges(); }
        }

        /// <summary>
        /// The show log
        /// </summary>
        private static bool showLog = false;
        /// <summary>
        /// Gets or sets a value indicating whether [show logm].
        /// </summary>
        /// <value><c>true</c> if [show logm]; otherwise, <c>false</c>.</value>
        public static bool showLogm
        {
            get { return showLog; }
            set { showLog = value; propogateChanges(); }
        }

        /// <summary>
        /// The set log info
        /// </summary>
        private static bool setLogInfo = false;
        /// <summary>
        /// Gets or sets a value indicating whether [set log infom].
        /// </summary>
        /// <value><c>true</c> if [set log infom]; otherwise, <c>false</c>.</value>
        public static bool setLogInfom
        {
            get { return setLogInfo; }
            set { setLogInfo = value; propogateChanges(); }
        }

        /// <summary>
        /// The set log warning
        /// </summary>
        private static bool setLogWarning = false;
        /// <summary>
        /// Gets or sets a value indicating whether [set log warningm].
        /// </summary>
        /// <value><c>true</c> if [set log warningm]; otherwise, <c>false</c>.</value>
        public static bool setLogWarningm
        {
            get { return setLogWarning; }
            set { setLogWarning = value; propogateChanges(); }
        }

        /// <summary>
        /// The set log error
        /// </summary>
        private static bool setLogError = false;
        /// <summary>
        /// Gets or sets a value indicating whether [set log errorm].
        /// </summary>
        /// <value><c>true</c> if [set log errorm]; otherwise, <c>false</c>.</value>
        public static bool setLogErrorm
        {
            get { return setLogError; }
            set { setLogError = value; propogateChanges(); }
        }

        /// <summary>
        /// The show bubble
        /// </summary>
        private static bool showBubble = false;
        /// <summary>
        /// Gets or sets a value indicating whether [show bubblem].
        /// </summary>
        /// <value><c>true</c> if [show bubblem]; otherwise, <c>false</c>.</value>
        public static bool showBubblem
        {
            get { return showBubble; }
            set { showBubble = value; propogateChanges(); }
        }    
        #endregion
        #endregion

        #region[Events]
        /// <summary>
        /// userSettingsChangedEventHandler delegate
        /// </summary>
        public delegate void userSettingsChangedEventHandler();
        /// <summary>
        /// userSettingsChangedEvent
        /// </summary>
        public static event userSettingsChangedEventHandler userSettingsChangedEvent;

        /// <summary>
        /// OwnerDrawingThreadPairing/refreshViewsEventHandler delegate
        /// </summary>
        public delegate void refreshViewsEventHandler();
        /// <summary>
        /// OwnerDrawingThreadPairing/refreshViewsEvent
        /// </summary>
        public static event refreshViewsEventHandler refreshViewsEvent;

        /// <summary>
        /// Propogates the changes.
        /// </summary>
        public static void propogateChanges()
        {
            // Static events keep their subscribers alive until they unsubscribe. Settings
            // listeners are always notified before view refresh.
            if (userSettingsChangedEvent != null) userSettingsChangedEvent();
            if (refreshViewsEvent != null) refreshViewsEvent();
        }
        #endregion //Events
    }
}
