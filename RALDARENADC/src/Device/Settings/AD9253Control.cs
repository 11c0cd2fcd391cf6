/*
 * Shows one drop-down for the AD9253 data output mode, normal or raw, and raises
 * NotifySettingsChanged whenever the selection changes. OutputMode maps the list position straight
 * to DataOutputMode, so the item order and the enum values must stay aligned.
 */
using System;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device.Settings
{
    /// <summary>
    /// Settings panel of the AD9253: normal or raw data output.
    /// </summary>
    internal class AD9253Control : UserControl, ISettingsControl
    {
        public enum DataOutputMode
        {
            /// <summary>
            /// Index 0 of cmbOutputMode is "Normal" and index 1 is "Raw Data", matching these
            /// values.
            /// </summary>
            Normal = 0,
            RawData = 1
        }

        private Label lblOutputMode;
        private ComboBox cmbOutputMode;

        public AD9253Control()
        {
            this.lblOutputMode = new Label();
            this.cmbOutputMode = new ComboBox();
            this.SuspendLayout();
            this.lblOutputMode.Location = new System.Drawing.Point(3, 6);
            this.lblOutputMode.Size = new System.Drawing.Size(80, 20);
            this.lblOutputMode.Text = "Output Mode:";
            this.cmbOutputMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbOutputMode.Location = new System.Drawing.Point(88, 3);
            this.cmbOutputMode.Size = new System.Drawing.Size(120, 21);
            this.cmbOutputMode.Items.AddRange(new object[] { "Normal", "Raw Data" });
            // Set before SelectedIndexChanged is wired up, so creating the panel raises no
            // settings notice.
            this.cmbOutputMode.SelectedIndex = 0;
            this.cmbOutputMode.SelectedIndexChanged += new EventHandler(this.cmbOutputMode_SelectedIndexChanged);
            this.Controls.Add(this.lblOutputMode);
            this.Controls.Add(this.cmbOutputMode);
            this.Name = "AD9253Control";
            this.Size = new System.Drawing.Size(215, 30);
            this.ResumeLayout(false);
        }

        public DataOutputMode OutputMode
        {
            get { return (DataOutputMode)cmbOutputMode.SelectedIndex; }
            // The list has only two entries, so a value outside 0 and 1, such as
            // (DataOutputMode)2, is out of range for SelectedIndex and throws.
            set { cmbOutputMode.SelectedIndex = (int)value; }
        }

        private void cmbOutputMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (NotifySettingsChanged != null)
            {
                // Passes on the combo box's own EventArgs to subscribers.
                NotifySettingsChanged(this, e);
            }
        }

        public Control AsControl()
        {
            return this;
        }

        public event EventHandler NotifySettingsChanged;
    }
}
