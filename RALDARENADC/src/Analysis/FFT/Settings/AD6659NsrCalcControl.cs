/*
 * Offers a three-item mode list, exposes the selected index as NsrMode, and raises
 * NotifySettingsChanged whenever the selection changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RALDAREN.ADC.Analysis.FFT.Settings
{
    internal partial class AD6659NsrCalcControl : UserControl, ISettingsControl
    {
        public AD6659NsrCalcControl()
        {
            InitializeComponent();
            this.cmbNSRMode.Items.AddRange(new object[] { "Low Pass", "High Pass", "Band Pass" });
            // No listener can be attached yet, so the change event this selection fires reaches
            // nobody.
            this.cmbNSRMode.SelectedIndex = 0;
        }


        public int NsrMode
        {
            get { return this.cmbNSRMode.SelectedIndex; }
            // Indexes outside 0 to 2 make the combo box throw.
            set { this.cmbNSRMode.SelectedIndex = value; }
        }


        private void cmbNSRMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnNotifySettingsChanged(new System.EventArgs());
        }

        public event EventHandler NotifySettingsChanged;

        protected virtual void OnNotifySettingsChanged(System.EventArgs e)
        {
            if (NotifySettingsChanged != null)
            {
                NotifySettingsChanged(this, e);
            }
        }

        /// <summary>
        /// Returns itself for hosting.
        /// </summary>
        public Control AsControl()
        {
            return this;
        } 
    }
}
