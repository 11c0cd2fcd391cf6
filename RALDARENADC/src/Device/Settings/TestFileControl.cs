/*
 * Lets the user choose whether to use a test data file and pick its path, either by typing it or
 * through a file dialog. The checkbox enables the path panel, and changes made through the
 * checkbox or the dialog raise NotifySettingsChanged. ApplyTestDataFile returns the chosen path
 * after checking that the file exists.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device.Settings
{
    public partial class TestFileControl : UserControl, ISettingsControl
    {
        public TestFileControl()
        {
            InitializeComponent();
        }
        public Boolean UseTestDataFile
        {
            get
            {
                return chkUseTestDataFile.Checked;
            }
            set
            {
                // Setting Checked raises CheckedChanged, which runs useTestDataFile, and
                // updateTestDataFile then runs again here. A real change in code therefore raises
                // NotifySettingsChanged three times, and a same-value set raises none.
                if (!chkUseTestDataFile.Checked.Equals(value))
                {
                    chkUseTestDataFile.Checked = value;
                    updateTestDataFile();
                }
            }
        }
        public String ApplyTestDataFile
        {
            get
            {
                // Checks only when the file is in use and the trimmed path is not blank. A blank
                // path is returned as typed, and File.Exists tests the untrimmed text.
                if (UseTestDataFile && txtTestDataFile.Text.Trim().Length != 0
                    && !File.Exists(txtTestDataFile.Text))
                {
                    // Puts the caret on the bad path so the user can correct it after the
                    // exception is shown.
                    txtTestDataFile.Focus();
                    txtTestDataFile.SelectAll();
                    throw new InvalidDataException("The Test Data File: \"" + txtTestDataFile.Text + "\" does not exist.");
                }
                return (this.TestDataFile);
            }
            set
            {
                TestDataFile = value;
            }
        }
        public String TestDataFile
        {
            get
            {
                return txtTestDataFile.Text;
            }
            set
            {
                // Writing the path here raises no settings notification.
                txtTestDataFile.Text = value;
            }
        }
        public String DefaultExt
        {
            get
            {
                return ofdOpenTestDataFile.DefaultExt;
            }
            set
            {
                ofdOpenTestDataFile.DefaultExt = value;
            }
        }
        public String Filter
        {
            get
            {
                return ofdOpenTestDataFile.Filter;
            }
            set
            {
                ofdOpenTestDataFile.Filter = value;
            }
        }

        void updateTestDataFile(EventArgs e = null)
        {
            if (e == null)
                e = new EventArgs();
            // The panel holding the path box and Browse button is usable only while the checkbox
            // is checked.
            pnlTestDataFile.Enabled = chkUseTestDataFile.Checked;
            OnNotifySettingsChanged(e);
        }
        private void useTestDataFile(object sender, EventArgs e)
        {
            updateTestDataFile(e);
            // Together with the call above, a user click on the checkbox raises
            // NotifySettingsChanged twice.
            OnNotifySettingsChanged(new EventArgs());
        }
        private void openTestDataFile(object sender, EventArgs e)
        {
            if (File.Exists(txtTestDataFile.Text))
            {
                // An existing path preselects that file. Otherwise the dialog opens in the
                // application's startup folder.
                ofdOpenTestDataFile.FileName = txtTestDataFile.Text;
            }
            else
            {
                ofdOpenTestDataFile.InitialDirectory = Application.StartupPath;
            }
            // The dialog result is ignored; the path is taken in the FileOk handler, which runs
            // only when the user confirms a file.
            ofdOpenTestDataFile.ShowDialog(this);
        }
        private void openTestDataFileOk(object sender, CancelEventArgs e)
        {
            txtTestDataFile.Text = ofdOpenTestDataFile.FileName;
            OnNotifySettingsChanged(new EventArgs());
        }

        #region ISettingsControl

        public event EventHandler NotifySettingsChanged;


        protected void OnNotifySettingsChanged(EventArgs e)
        {
            if (NotifySettingsChanged != null)
            {
                NotifySettingsChanged(this, e);
            }
        }

        public Control AsControl()
        {
            return this;
        }

        #endregion
    }
}
