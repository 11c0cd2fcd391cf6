/*
 * A fixed-layout properties dialog whose fields are filled and read by the canvas through its
 * internal controls. It has only OK and Cancel, with no Apply.
 */
using System.Drawing;
using System.Windows.Forms;

namespace VisualAnalog
{
    /// <summary>
    /// Canvas properties: display name, script name, description, hidden, locked and encrypted
    /// input. frmCanvas fills the controls on LoadingSettings and reads them on ValidatingSettings.
    /// </summary>
    public class frmCanvasSettings : RALDAREN.Forms.SettingsForm
    {
        internal Label lblDispName;
        internal TextBox txtDispName;
        internal Label lblScriptName;
        internal TextBox txtScriptName;
        internal Label lblDesc;
        internal TextBox txtDesc;
        internal CheckBox chkHidden;
        internal CheckBox chkLocked;
        internal CheckBox chkEncryptedInput;

        public frmCanvasSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fields share one column at x = 88 on 28-pixel rows, and each label sits 3 pixels lower
        /// to line up with its text box.
        /// </summary>
        private void InitializeComponent()
        {
            lblDispName = new Label();
            txtDispName = new TextBox();
            lblScriptName = new Label();
            txtScriptName = new TextBox();
            lblDesc = new Label();
            txtDesc = new TextBox();
            chkHidden = new CheckBox();
            chkLocked = new CheckBox();
            chkEncryptedInput = new CheckBox();
            pnlBody.SuspendLayout();
            SuspendLayout();
            //
            // lblDispName
            //
            lblDispName.Location = new Point(0, 3);
            lblDispName.Size = new Size(88, 16);
            lblDispName.Text = "Display &name:";
            //
            // txtDispName
            //
            txtDispName.Location = new Point(88, 0);
            txtDispName.Name = "txtDispName";
            txtDispName.Size = new Size(232, 20);
            txtDispName.TabIndex = 0;
            //
            // lblScriptName
            //
            lblScriptName.Location = new Point(0, 31);
            lblScriptName.Size = new Size(88, 16);
            lblScriptName.Text = "&Script name:";
            //
            // txtScriptName
            //
            txtScriptName.Location = new Point(88, 28);
            txtScriptName.Name = "txtScriptName";
            txtScriptName.Size = new Size(232, 20);
            txtScriptName.TabIndex = 1;
            //
            // lblDesc
            //
            lblDesc.Location = new Point(0, 59);
            lblDesc.Size = new Size(88, 16);
            lblDesc.Text = "&Description:";
            //
            // txtDesc
            //
            txtDesc.Location = new Point(88, 56);
            txtDesc.Multiline = true;
            txtDesc.Name = "txtDesc";
            txtDesc.ScrollBars = ScrollBars.Vertical;
            txtDesc.Size = new Size(232, 72);
            txtDesc.TabIndex = 2;
            //
            // chkHidden
            //
            chkHidden.Location = new Point(88, 136);
            chkHidden.Name = "chkHidden";
            chkHidden.Size = new Size(232, 20);
            chkHidden.TabIndex = 3;
            chkHidden.Text = "&Hidden (open with the display collapsed)";
            //
            // chkLocked
            //
            chkLocked.Location = new Point(88, 160);
            chkLocked.Name = "chkLocked";
            chkLocked.Size = new Size(232, 20);
            chkLocked.TabIndex = 4;
            chkLocked.Text = "&Locked (components cannot be changed)";
            //
            // chkEncryptedInput
            //
            chkEncryptedInput.Location = new Point(88, 184);
            chkEncryptedInput.Name = "chkEncryptedInput";
            chkEncryptedInput.Size = new Size(232, 20);
            chkEncryptedInput.TabIndex = 5;
            chkEncryptedInput.Text = "&Encrypted input";
            //
            // frmCanvasSettings
            //
            pnlBody.Controls.AddRange(new Control[] { lblDispName, txtDispName, lblScriptName, txtScriptName, lblDesc, txtDesc, chkHidden, chkLocked, chkEncryptedInput });
            pnlBody.Size = new Size(320, 208);
            pnlFooter.Location = new Point(8, 232);
            pnlFooter.Size = new Size(320, 24);
            ClientSize = new Size(336, 264);
            Name = "frmCanvasSettings";
            ShowApply = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Canvas Properties";
            pnlBody.ResumeLayout(false);
            pnlBody.PerformLayout();
            ResumeLayout(false);
        }
    }
}
