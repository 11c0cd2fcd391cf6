using System;
using System.Drawing;
using System.Windows.Forms;
using BaseBlockControls;
using CustomForms;

namespace VisualAnalog
{
    /// <summary>
    /// Tool window listing the status messages of the program at the levels chosen in
    /// View > Log Window (Info, Warning(s), Error(s)).
    /// </summary>
    public class frmLog : MDIToolForm
    {
        internal RichTextBox rtbLog;

        public frmLog()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            rtbLog = new RichTextBox();
            SuspendLayout();
            //
            // rtbLog
            //
            rtbLog.BackColor = SystemColors.Window;
            rtbLog.Dock = DockStyle.Fill;
            rtbLog.Name = "rtbLog";
            rtbLog.ReadOnly = true;
            rtbLog.WordWrap = false;
            //
            // frmLog
            //
            ClientSize = new Size(600, 180);
            Controls.Add(rtbLog);
            Name = "frmLog";
            Text = "Log";
            ResumeLayout(false);
        }

        /// <summary>
        /// Adds a message with its time if its level is chosen: Normal and Busy are Info.
        /// </summary>
        public void appendText(string text, StatusConstants code)
        {
            bool show;
            Color color;

            switch (code)
            {
                case StatusConstants.Warning:
                    show = userSettingsContainer.setLogWarningm;
                    color = Color.DarkOrange;
                    break;
                case StatusConstants.Error:
                    show = userSettingsContainer.setLogErrorm;
                    color = Color.Red;
                    break;
                default:
                    show = userSettingsContainer.setLogInfom;
                    color = SystemColors.WindowText;
                    break;
            }
            if (show)
            {
                rtbLog.SelectionStart = rtbLog.TextLength;
                rtbLog.SelectionColor = color;
                rtbLog.AppendText(DateTime.Now.ToString("HH:mm:ss") + "  " + text + Environment.NewLine);
                rtbLog.ScrollToCaret();
            }
        }

        /// <summary>
        /// The collapsed main window has no room for docked windows, so the log floats just below
        /// it then and docks at the bottom again when the window expands.
        /// </summary>
        public void updateDock(frmMain.DisplayMode mode)
        {
            if (mode == frmMain.DisplayMode.Collapsed)
            {
                OnMDIDockRequest(new MDIDockEventArgs(DockStyle.None));
                Bounds = new Rectangle(Owner.Left, Owner.Bottom, Owner.Width, 180);
                Show();
            }
            else
            {
                OnMDIDockRequest(new MDIDockEventArgs(DockStyle.Bottom));
            }
        }
    }
}
