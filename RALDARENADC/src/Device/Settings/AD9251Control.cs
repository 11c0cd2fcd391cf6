/*
 * Shows one drop-down that chooses the clock the FPGA uses for the AD9251 output data, and reports
 * each new choice through NotifySettingsChanged. The list item order is the enum order, so
 * OutputClock converts between them with a plain cast of SelectedIndex.
 */
using System;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device.Settings
{
    /// <summary>
    /// Settings panel of the AD9251: the clock the FPGA captures the output data with.
    /// </summary>
    internal class AD9251Control : UserControl, ISettingsControl
    {
        // Written to the FPGA clock select register as is.
        public enum FpgaClock
        {
            /// <summary>
            /// These values must match the positions of the items added to cmbOutputClock:
            /// "Asynchronous" is index 0 and "Synchronous" index 1.
            /// </summary>
            Asynchronous = 0,
            Synchronous = 1
        }

        private Label lblOutputClock;
        private ComboBox cmbOutputClock;

        public AD9251Control()
        {
            this.lblOutputClock = new Label();
            this.cmbOutputClock = new ComboBox();
            this.SuspendLayout();
            this.lblOutputClock.Location = new System.Drawing.Point(3, 6);
            this.lblOutputClock.Size = new System.Drawing.Size(80, 20);
            this.lblOutputClock.Text = "Output Clock:";
            this.cmbOutputClock.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbOutputClock.Location = new System.Drawing.Point(88, 3);
            this.cmbOutputClock.Size = new System.Drawing.Size(120, 21);
            this.cmbOutputClock.Items.AddRange(new object[] { "Asynchronous", "Synchronous" });
            // Selected before the handler is attached, so construction raises no notification and
            // the panel starts on Asynchronous.
            this.cmbOutputClock.SelectedIndex = 0;
            this.cmbOutputClock.SelectedIndexChanged += new EventHandler(this.cmbOutputClock_SelectedIndexChanged);
            this.Controls.Add(this.lblOutputClock);
            this.Controls.Add(this.cmbOutputClock);
            this.Name = "AD9251Control";
            this.Size = new System.Drawing.Size(215, 30);
            this.ResumeLayout(false);
        }

        public FpgaClock OutputClock
        {
            // Example: choosing "Synchronous" gives SelectedIndex 1, which casts to
            // FpgaClock.Synchronous. With DropDownList style the user cannot type text, so the
            // index stays on a list entry once it is set.
            get { return (FpgaClock)cmbOutputClock.SelectedIndex; }
            set { cmbOutputClock.SelectedIndex = (int)value; }
        }

        private void cmbOutputClock_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (NotifySettingsChanged != null)
            {
                // Forwards the combo box's own EventArgs instead of EventArgs.Empty.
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
