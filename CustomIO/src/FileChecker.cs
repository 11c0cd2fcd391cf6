/*
 * Decides whether a path can be read from or written to, returning true only when the caller may
 * go ahead. The input check only tests that the file exists. The output check accepts a writable
 * existing file, or a missing file in an existing folder. It can also clear a read-only flag or
 * create the folder, either automatically or after asking the user in a Windows Forms message box.
 * Every exception is caught and turned into a false result, which is shown to the user only when
 * UseMessage is true.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace CustomIO
{
    public class FileChecker
    {

        /// <summary>
        /// Shows a warning box when the file is missing.
        /// </summary>
        public static bool CheckInput(string FileName)
        {
            return CheckInput(FileName, true);
        }


        public static bool CheckInput(string FileName, bool UseMessage)
        {
            bool Ret = false;
            // An empty name returns false with no message. A null name passes this test, makes
            // FileInfo throw, and ends up in the catch block.
            if (FileName != "") {
                try {
                    FileInfo fi = new FileInfo(FileName);
                    if (fi.Exists) {
                        Ret = true;
                    }
                    else if (UseMessage) {
                        System.Windows.Forms.MessageBox.Show(fi.FullName + " does not exist.", null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                catch (Exception ex) {
                    if (UseMessage) {
                        System.Windows.Forms.MessageBox.Show(ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            return Ret;
        }


        public static bool CheckOutput(string FileName)
        {
            // Uses the defaults of no folder creation, no read-only change and messages on. So a
            // read-only file or a missing folder prompts the user.
            return CheckOutput(FileName, false, false, true);
        }


        public static bool CheckOutput(string FileName, bool UseMessage)
        {
            return CheckOutput(FileName, false, false, UseMessage);
        }


        public static bool CheckOutput(string FileName, bool CreatePath, bool AdjustReadOnly, bool UseMessage)
        {
            bool Ret = false;
            if (FileName != "") {
                try {
                    FileInfo fi = new FileInfo(FileName);
                    if (fi.Exists) {
                        //
                        //  File Exists
                        //
                        FileAttributes Attr = File.GetAttributes(fi.FullName);
                        // Only the ReadOnly bit is tested, so other attributes such as Hidden do
                        // not block saving.
                        if ((Attr & FileAttributes.ReadOnly) > 0) {
                            // With AdjustReadOnly the read-only flag is cleared without asking.
                            // The XOR removes just that bit, which is known to be set, and keeps
                            // the other attributes.
                            if (AdjustReadOnly) {
                                //
                                //  File is Read Only, Set to False
                                //
                                File.SetAttributes(fi.FullName, Attr ^ FileAttributes.ReadOnly);
                                Ret = true;
                            }
                            else {
                                // With messages off this branch returns false. With messages on,
                                // only a Yes answer clears the flag and allows the save.
                                if (UseMessage && (System.Windows.Forms.MessageBox.Show(fi.FullName + "\r\nThis file exists with Read Only attributes.  Save anyway?", null,
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)) {
                                    File.SetAttributes(fi.FullName, Attr ^ FileAttributes.ReadOnly);
                                    Ret = true;
                                }
                            }
                        }
                        else {
                            //
                            //  Clear to Save
                            //
                            Ret = true;
                        }

                    }
                    else {
                        //
                        //  File Does Not Exist
                        //
                        if (Directory.Exists(fi.DirectoryName)) {
                            //
                            //  Clear to Save
                            //
                            Ret = true;
                        }
                        else {
                            //
                            //  Directory Does Not Exist
                            //
                            if (CreatePath) {
                                // CreateDirectory also makes any missing parent folders. If it
                                // fails it throws, and the failure is reported through the catch
                                // block.
                                if (Directory.CreateDirectory(fi.DirectoryName).Exists) {
                                    //
                                    //  Success Creating New Dir, File Will Save
                                    //
                                    Ret = true;
                                }
                            }
                            else {
                                // Without CreatePath the folder is made only if the user agrees.
                                // With messages off the result stays false.
                                if (UseMessage && (System.Windows.Forms.MessageBox.Show(fi.DirectoryName + "\r\nThis path does not exist. Create?", null,
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)) {
                                    if (Directory.CreateDirectory(fi.DirectoryName).Exists) {
                                        //
                                        //  Success Creating New Dir, File Will Save
                                        //
                                        Ret = true;
                                    }
                                    else {
                                        System.Windows.Forms.MessageBox.Show("Error creating path.", null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex) {
                    if (UseMessage) {
                        System.Windows.Forms.MessageBox.Show(ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            // True means the caller may write. This method writes no file itself and changes only
            // attributes and folders.
            return Ret;
        }

    }
}
