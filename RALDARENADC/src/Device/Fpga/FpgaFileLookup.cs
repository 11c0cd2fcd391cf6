using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device.Fpga {
    /// <summary>
    /// Associates an FPGA board with an FPGA binary file.
    /// </summary>
    public sealed class FpgaFileLookup {

        // The component name of an eval-c board.
        private const string EvalCName = "HSC-ADC-EVALC";
        // The component name of an eval-c GX board.
        private const string EvalCGXName = "HSC-ADC-EVALC-GX";

        private const string RbfExtension = ".rbf";

        // Dictionary: Key = Board Type, value = FPGA binary file location
        private  Dictionary<string, string> fileDictionary = new Dictionary<string, string>();

        /// <summary>
        /// Initializes a FpgaFileLookup object with an XML file layed out as follows: 
        /// <example>
        /// 	<fpga_entries>
        /// 		<fpga_entry board="HSC-ADC-EVALC" file="evalc.rbf" />
        /// 		<fpga_entry board="HSC-ADC-EVALC" file="evalc_3w.rbf" />
        /// 		<fpga_entry board="HSC-ADC-EVALC" file="evalc_4w.rbf" />
        /// 	</fpga_entries>
        /// </example>
        /// </summary>
        /// <param name="doc">The ADC plugin's document object.</param>
        /// <param name="node">The ADC plugin's XmlElement object.</param>
        public FpgaFileLookup(XmlDocument doc, XmlElement node) {
            InitializeFromXmlNode(doc, node);
        }

        /// <summary>
        /// Initializes a FpgaFileLookup object with a single FPGA binary file.
        /// </summary>
        /// <param name="filename">The FPGA binary file.</param>
        public FpgaFileLookup(String filename) {
            InitializeFromFilename(filename);
        }

        /// <summary>
        /// Initializes a default FpgaFileLookup object.
        /// </summary>
        public FpgaFileLookup() {
            return;
        }

        /// <summary>
        /// Tries to get the FPGA binary file associated with the board being accessed. The
        /// file is looked up in the board's FPGA file directory and must exist.
        /// </summary>
        /// <param name="board">The User's evaluation board.</param>
        /// <param name="filePath">The File path of the FPGA file.</param>
        /// <returns>True if an existing file was found. False if otherwise.</returns>
        public bool TryLookupFile(IFpgaBoard board, out String filePath) {
            bool returnValue = false;
            string tempPath = String.Empty;
            filePath = String.Empty;

            if (board != null) {
                // Succeeds only when the board name is listed and the combined path exists on
                // disk. Otherwise filePath stays empty.
                returnValue = fileDictionary.TryGetValue(board.Name, out tempPath);
                if (returnValue == true) {
                    // An absolute stored path makes Path.Combine ignore the directory.
                    filePath = Path.Combine(board.FpgaFileDirectory, tempPath);
                    returnValue = File.Exists(filePath);
                    if (!returnValue) {
                        filePath = string.Empty;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// This method reads an XmlNode and parses it into board type and value pair for the dictionary.
        /// The Xml file referenced by the node was layed out as follows:
        /// <example>
        /// 	<fpga_entries>
        /// 		<fpga_entry board="HSC-ADC-EVALC" file="evalc.rbf" />
        /// 		<fpga_entry board="HSC-ADC-EVALC" file="evalc_3w.rbf" />
        /// 		<fpga_entry board="HSC-ADC-EVALC" file="evalc_4w.rbf" />
        /// 	</fpga_entries>
        /// </example>
        /// </summary>
        /// <param name="doc">The ADC plugin's document object.</param>
        /// <param name="node">The ADC plugin's XmlElement node.</param>
        private void InitializeFromXmlNode(XmlDocument doc, XmlElement node) {
            XmlElement list = node["fpga_entries"];
            if (list != null) {
                // GetElementsByTagName also finds nested fpga_entry elements. A missing attribute
                // gives an empty string.
                foreach (XmlElement e in list.GetElementsByTagName("fpga_entry")) {
                    String key = e.GetAttribute("board");
                    String value = e.GetAttribute("file");
                    // On a repeated board name the first entry is kept and later ones are ignored.
                    if (!fileDictionary.ContainsKey(key)) {
                        fileDictionary.Add(key, value);
                    }
                }
            }
        }

        private void InitializeFromFilename(string filename) {
            string fileExtension = Path.GetExtension(filename);
            // The extension match is case-sensitive. Only ".rbf" maps to the EVAL-C GX board, and
            // anything else, including ".RBF", maps to EVAL-C.
            if (RbfExtension.Equals(fileExtension)) {
                fileDictionary.Add(EvalCGXName, filename);
            } else {
                fileDictionary.Add(EvalCName, filename);
            }
        }
    }
}
