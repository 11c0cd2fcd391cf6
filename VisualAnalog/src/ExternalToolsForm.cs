/*
 * Dialog that edits the Tools list. OnLoadedSettings fills the list box from Tools, so the caller
 * must fill Tools before the settings are loaded. Selecting an entry copies it into the four text
 * boxes, and any text edit writes all four boxes back into the selected tool. Add and Delete
 * change Tools and the list box together.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VisualAnalog
{
    /// <summary>
    /// Edits the list of external tools: add, remove, and set each tool's title, command,
    /// arguments and initial directory. The caller hands in copies and keeps them on OK.
    /// </summary>
    public class ExternalToolsForm : RALDAREN.Forms.SettingsForm
    {
        private ExternalToolList _tools = new ExternalToolList();
        /// <summary>
        /// True while _ShowTool fills the boxes, so txtTool_TextChanged ignores those programmatic
        /// changes.
        /// </summary>
        private bool _loading;

        internal ListBox lstTools;
        internal Button btnAdd;
        internal Button btnRemove;
        internal TextBox txtTitle;
        internal TextBox txtCommand;
        internal TextBox txtArguments;
        internal TextBox txtInitialDir;
        internal Button btnBrowse;
        internal OpenFileDialog ofdCommand;

        public ExternalToolsForm()
        {
            InitializeComponent();
        }

        public ExternalToolList Tools
        {
            get
            {
                return _tools;
            }
        }

        /// <summary>
        /// Each text box's TabIndex is its y position (120, 148, 176, 204), and the browse button's
        /// 150 puts it right after the command box.
        /// </summary>
        private void InitializeComponent()
        {
            lstTools = new ListBox();
            btnAdd = new Button();
            btnRemove = new Button();
            txtTitle = new TextBox();
            txtCommand = new TextBox();
            txtArguments = new TextBox();
            txtInitialDir = new TextBox();
            btnBrowse = new Button();
            ofdCommand = new OpenFileDialog();
            pnlBody.SuspendLayout();
            SuspendLayout();
            //
            // lstTools
            //
            lstTools.DisplayMember = "Title";
            lstTools.Location = new Point(0, 0);
            lstTools.Name = "lstTools";
            lstTools.Size = new Size(304, 108);
            lstTools.TabIndex = 0;
            lstTools.SelectedIndexChanged += new EventHandler(lstTools_SelectedIndexChanged);
            //
            // btnAdd
            //
            btnAdd.Location = new Point(312, 0);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new Size(80, 24);
            btnAdd.TabIndex = 1;
            btnAdd.Text = "&Add";
            btnAdd.Click += new EventHandler(btnAdd_Click);
            //
            // btnRemove
            //
            btnRemove.Location = new Point(312, 32);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new Size(80, 24);
            btnRemove.TabIndex = 2;
            btnRemove.Text = "&Delete";
            btnRemove.Click += new EventHandler(btnRemove_Click);
            //
            // txtTitle, txtCommand, txtArguments, txtInitialDir
            //
            int y = 120;
            foreach (TextBox txt in new TextBox[] { txtTitle, txtCommand, txtArguments, txtInitialDir })
            {
                Label lbl = new Label();
                lbl.Location = new Point(0, y + 3);
                lbl.Size = new Size(96, 16);
                lbl.Text = txt == txtTitle ? "&Title:" : txt == txtCommand ? "&Command:" : txt == txtArguments ? "A&rguments:" : "&Initial directory:";
                txt.Location = new Point(96, y);
                txt.Size = new Size(txt == txtCommand ? 264 : 296, 20);
                txt.TabIndex = y;
                txt.TextChanged += new EventHandler(txtTool_TextChanged);
                pnlBody.Controls.Add(lbl);
                pnlBody.Controls.Add(txt);
                y += 28;
            }
            //
            // btnBrowse
            //
            btnBrowse.Location = new Point(364, 147);
            btnBrowse.Name = "btnBrowse";
            btnBrowse.Size = new Size(28, 22);
            btnBrowse.TabIndex = 150;
            btnBrowse.Text = "...";
            btnBrowse.Click += new EventHandler(btnBrowse_Click);
            //
            // ofdCommand
            //
            ofdCommand.Filter = "All Files (*.*)|*.*";
            ofdCommand.Title = "Select Tool";
            //
            // ExternalToolsForm
            //
            pnlBody.Controls.Add(lstTools);
            pnlBody.Controls.Add(btnAdd);
            pnlBody.Controls.Add(btnRemove);
            pnlBody.Controls.Add(btnBrowse);
            pnlBody.Size = new Size(392, 232);
            pnlFooter.Location = new Point(8, 256);
            pnlFooter.Size = new Size(392, 24);
            ClientSize = new Size(408, 288);
            Name = "ExternalToolsForm";
            ShowApply = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "External Tools";
            pnlBody.ResumeLayout(false);
            pnlBody.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Selecting index 0 raises SelectedIndexChanged, but _ShowTool runs anyway so an empty
        /// list still clears and disables the editors.
        /// </summary>
        protected override void OnLoadedSettings(EventArgs e)
        {
            foreach (ExternalTool tool in _tools)
            {
                lstTools.Items.Add(tool);
            }
            if (lstTools.Items.Count > 0)
            {
                lstTools.SelectedIndex = 0;
            }
            _ShowTool();
            base.OnLoadedSettings(e);
        }

        private ExternalTool _SelectedTool
        {
            get
            {
                return lstTools.SelectedItem as ExternalTool;
            }
        }

        private void _ShowTool()
        {
            ExternalTool tool = _SelectedTool;
            // Without this flag, setting txtTitle would fire TextChanged and copy the three boxes
            // still holding the previous tool's values into the new selection.
            _loading = true;
            txtTitle.Text = tool == null ? "" : tool.Title;
            txtCommand.Text = tool == null ? "" : tool.Command;
            txtArguments.Text = tool == null ? "" : tool.Arguments;
            txtInitialDir.Text = tool == null ? "" : tool.InitialDirectory;
            _loading = false;
            txtTitle.Enabled = txtCommand.Enabled = txtArguments.Enabled = txtInitialDir.Enabled = btnBrowse.Enabled = btnRemove.Enabled = tool != null;
        }

        private void lstTools_SelectedIndexChanged(object sender, EventArgs e)
        {
            _ShowTool();
        }

        private void txtTool_TextChanged(object sender, EventArgs e)
        {
            ExternalTool tool = _SelectedTool;
            if (_loading || tool == null)
            {
                return;
            }
            // All four fields are copied on any edit, which is only correct because the boxes
            // always show the selected tool.
            tool.Title = txtTitle.Text;
            tool.Command = txtCommand.Text;
            tool.Arguments = txtArguments.Text;
            tool.InitialDirectory = txtInitialDir.Text;
            if (sender == txtTitle)
            {
                // Setting the item again redraws its text.
                lstTools.Items[lstTools.SelectedIndex] = tool;
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            ExternalTool tool = new ExternalTool();
            _tools.Add(tool);
            // Items.Add returns the new index, and selecting it raises SelectedIndexChanged, which
            // loads the blank "New Tool" values into the boxes.
            lstTools.SelectedIndex = lstTools.Items.Add(tool);
            txtTitle.Focus();
            txtTitle.SelectAll();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            int index = lstTools.SelectedIndex;
            if (index > -1)
            {
                _tools.Remove(_SelectedTool);
                lstTools.Items.RemoveAt(index);
                // This keeps the selection at the same position, or moves it to the new last item.
                // Removing index 2 of three gives min(2, 1) = 1, and removing the only item gives
                // -1, which clears the selection.
                lstTools.SelectedIndex = Math.Min(index, lstTools.Items.Count - 1);
                // Called directly so the boxes refresh even when setting the index raises no
                // change event.
                _ShowTool();
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // Starts the dialog at the current command. The box changes only on OK, and that
            // change then reaches the tool through TextChanged.
            ofdCommand.FileName = txtCommand.Text;
            if (ofdCommand.ShowDialog(this) == DialogResult.OK)
            {
                txtCommand.Text = ofdCommand.FileName;
            }
        }
    }
}
