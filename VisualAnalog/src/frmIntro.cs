/*
 * A borderless-style window with title, version and a message line, used either as a loading
 * splash or as an About box. As a splash it shows the loading steps through SetMessage. As an
 * About box CloseOnClick is set, and a click on the form or any label closes it.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using CustomForms;

namespace VisualAnalog
{
    /// <summary>
    /// The splash window shown while the main window loads (it reports the loading steps) and the
    /// Help > About window (closes on a click, no messages).
    /// </summary>
    public class frmIntro : Form, IStatusNotify
    {
        private StatusMessage _message;
        private bool _close_on_click;
        internal Label lblTitle;
        internal Label lblVersion;
        internal Label lblMessage;

        public event MessageChangedEventHandler MessageChanged;

        public frmIntro()
        {
            InitializeComponent();
            // The version shown is the one of the assembly running this code.
            lblVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// The labels cover most of the window and swallow their own clicks, so each one is wired
        /// to the same close handler as the form.
        /// </summary>
        private void InitializeComponent()
        {
            lblTitle = new Label();
            lblVersion = new Label();
            lblMessage = new Label();
            SuspendLayout();
            //
            // lblTitle
            //
            lblTitle.Font = new Font("Arial", 24F, FontStyle.Bold);
            lblTitle.Location = new Point(16, 32);
            lblTitle.Size = new Size(368, 48);
            lblTitle.Text = "VisualAnalog™";
            lblTitle.Click += new EventHandler(frmIntro_Click);
            //
            // lblVersion
            //
            lblVersion.Location = new Point(20, 88);
            lblVersion.Size = new Size(360, 20);
            lblVersion.Click += new EventHandler(frmIntro_Click);
            //
            // lblMessage
            //
            lblMessage.Location = new Point(20, 168);
            lblMessage.Size = new Size(360, 20);
            lblMessage.Click += new EventHandler(frmIntro_Click);
            //
            // frmIntro
            //
            BackColor = Color.White;
            ClientSize = new Size(400, 200);
            Controls.AddRange(new Control[] { lblTitle, lblVersion, lblMessage });
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            Name = "frmIntro";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "VisualAnalog";
            Click += new EventHandler(frmIntro_Click);
            ResumeLayout(false);
        }

        /// <summary>
        /// Whether a click anywhere on the window closes it.
        /// </summary>
        public bool CloseOnClick
        {
            get
            {
                return _close_on_click;
            }
            set
            {
                _close_on_click = value;
            }
        }

        /// <summary>
        /// Whether the loading messages are shown.
        /// </summary>
        public bool ShowMessages
        {
            get
            {
                return lblMessage.Visible;
            }
            set
            {
                lblMessage.Visible = value;
            }
        }

        public StatusMessage Message
        {
            get
            {
                return _message;
            }
        }

        /// <summary>
        /// Returns the previous message so a caller can restore it. A null message throws when its
        /// Description is read.
        /// </summary>
        public StatusMessage SetMessage(StatusMessage sm)
        {
            StatusMessage old_message = _message;
            _message = sm;
            lblMessage.Text = sm.Description;
            // Forces an immediate repaint, because while loading the UI thread may not process
            // paint messages until the work is done.
            lblMessage.Refresh();
            if (MessageChanged != null)
            {
                MessageChanged(this, new EventArgs());
            }
            return old_message;
        }

        private void frmIntro_Click(object sender, EventArgs e)
        {
            // When CloseOnClick is off, as for the splash, clicks do nothing.
            if (_close_on_click)
            {
                Close();
            }
        }
    }
}
