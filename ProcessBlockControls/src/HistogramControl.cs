/*
 * A WinForms user control for picking a histogram size from the powers of two 2^10 through 2^26
 * (default 2^20) and an optional extra-codes count. Any change in the combo box, check box or text
 * box raises NotifySettingsChanged, so a host can reread HistSize, HasExtraCodes and ExtraCodes.
 * The extra-codes text box follows the check box only after the control has loaded.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;

#endregion

namespace ProcessBlockControls
{
    public partial class HistogramControl : UserControl
    {
        /// <summary>
        /// Stays false until OnLoad, so _SetEnables leaves the text box untouched during
        /// construction.
        /// </summary>
        bool _is_loaded;

        public HistogramControl()
        {
            InitializeComponent();
            _is_loaded = false;

            List<int> lst_sizes = new List<int>();
            for (int ii = 10; ii <= 26; ii++)
            {
                lst_sizes.Add(Convert.ToInt32(Math.Pow(2, ii)));
            }

            cmbHistSize.DataSource = lst_sizes;
            // Selecting 1048576 here can already raise SelectedIndexChanged; with no subscribers
            // yet, OnNotifySettingsChanged does nothing.
            cmbHistSize.SelectedItem = Convert.ToInt32(Math.Pow(2, 20));

            _SetEnables();
        }

        public int HistSize
        {
            get { return Convert.ToInt32(cmbHistSize.SelectedItem); }
            set { cmbHistSize.SelectedItem = value; }
        }

        public bool HasExtraCodes
        {
            get { return chkExtraCodes.Checked; }
            set { chkExtraCodes.Checked = value; }
        }

        public int ExtraCodes
        {
            // Convert.ToInt32 throws FormatException when the text is not an integer, including
            // empty text.
            get { return Convert.ToInt32(txtExtraCodes.Text); }
            set { txtExtraCodes.Text = value.ToString(); }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _is_loaded = true;
            _SetEnables();
        }

        private void cmbHistSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnNotifySettingsChanged(new EventArgs());
        }

        private void chkExtraCodes_CheckedChanged(object sender, EventArgs e)
        {
            _SetEnables();
            OnNotifySettingsChanged(new EventArgs());
        }

        private void txtExtraCodes_TextChanged(object sender, EventArgs e)
        {
            OnNotifySettingsChanged(new EventArgs());
        }

        #region Notification Events
        public event EventHandler NotifySettingsChanged;
        #endregion Notification Events

        #region Notification Event Methods
        protected void OnNotifySettingsChanged(EventArgs e)
        {
            // With no handler subscribed the event is null, so invoking it is skipped.
            if (NotifySettingsChanged != null)
                NotifySettingsChanged(this, e);
        }
        #endregion Notification Event Methods
        #region Private Methods
        private void _SetEnables()
        {
            if (_is_loaded)
            {
                txtExtraCodes.Enabled = chkExtraCodes.Checked;
            }
        }

        #endregion Private Methods
    }
}
