/*
 * Exposes two check boxes and an A/B radio pair as typed properties, and raises
 * NotifySettingsChanged whenever any of them changes, whether by the user or through a property
 * setter.
 */
using System;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device.Settings
{
    public partial class AD9650Control : UserControl, ISettingsControl
    {
        public AD9650Control()
        {
            InitializeComponent();
            chkIsRampEnabled.CheckedChanged += (s, e) => OnNotifySettingsChanged(EventArgs.Empty);
            chkIsTriggerEnabled.CheckedChanged += (s, e) => OnNotifySettingsChanged(EventArgs.Empty);
            // A switch between the radio buttons fires CheckedChanged on both the cleared and the
            // newly set button; testing Checked makes each switch raise one notification, not two.
            btnDCOA.CheckedChanged += (s, e) => { if (btnDCOA.Checked) OnNotifySettingsChanged(EventArgs.Empty); };
            btnDCOB.CheckedChanged += (s, e) => { if (btnDCOB.Checked) OnNotifySettingsChanged(EventArgs.Empty); };
        }

        public bool IsRampEnabled
        {
            get { return chkIsRampEnabled.Checked; }
            set { chkIsRampEnabled.Checked = value; }
        }

        public bool IsTriggerEnabled
        {
            get { return chkIsTriggerEnabled.Checked; }
            set { chkIsTriggerEnabled.Checked = value; }
        }

        public enum DCOType
        {
            A,
            B
        }

        public DCOType DCO
        {
            get
            {
                if (btnDCOA.Checked)
                {
                    return DCOType.A;
                }
                else return DCOType.B;
            }
            set
            {
                // Unchecking A from code does not check B by itself, so B is set as the
                // complement; the getter reports B whenever A is unchecked.
                btnDCOA.Checked = value == DCOType.A;
                btnDCOB.Checked = !btnDCOA.Checked;
            }
        }

        public event EventHandler NotifySettingsChanged;
        protected void OnNotifySettingsChanged(EventArgs e)
        {
            if (NotifySettingsChanged != null)
                NotifySettingsChanged(this, e);
        }
        public Control AsControl()
        {
            return this;
        }
    }
}
