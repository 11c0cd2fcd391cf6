/*
 * Settings panel for a device's data output: a mode list, port and FIFO radio buttons, and two
 * checkboxes. The public properties map enum values straight onto these controls. A change in any
 * control, whether made by the user or by a property setter, raises NotifySettingsChanged through
 * OnNotifySettingsChanged. _SetState recomputes which controls are visible and enabled after
 * construction, after a mode or checkbox change, and when AllowFifoSelect is set.
 */
using System;
using System.Windows.Forms;
using RALDAREN.ADC.Device;

namespace RALDAREN.ADC.Device.Settings
{
    internal partial class AD6641Control : UserControl, ISettingsControl
    {
        /// <summary>
        /// The values equal combo box item indexes, because OutputMode casts in both directions;
        /// "SDR" must stay item 0 and "Debug DDR" item 1.
        /// </summary>
        public enum DataOutputMode
        {
            NormalSdr       = 0,
            DebugDdr        = 1
        }

        /// <summary>
        /// Members have implicit values 0 to 2; the OutputPort setter treats any value other than
        /// Sport or Spi as Parallel.
        /// </summary>
        public enum DataOutputPort
        {
            Sport,
            Spi,
            Parallel
        }

        public enum DataFifoSelect
        {
            A = 0,
            B = 1
        }

        /// <summary>
        /// Set once in the constructor; it decides whether the "Debug DDR" item exists and whether
        /// the mode panel is shown.
        /// </summary>
        private bool _allowDebug;
        private bool _allowFifoSelect;

        public AD6641Control() :
            this(false)
        {
        }

        public AD6641Control(bool allowDebug)
        {
            InitializeComponent();

            _allowDebug = allowDebug;
            _allowFifoSelect = true;
            // Items are added before SelectedIndex is set to 0, since index 0 does not exist in an
            // empty list; that assignment also fires the index-changed handler before any
            // subscriber can be attached.
            cmbOutputMode.Items.Add("SDR");
            if (_allowDebug)
            {
                cmbOutputMode.Items.Add("Debug DDR");
            }
            cmbOutputMode.SelectedIndex = 0;
            _SetState();
        }

        public bool AllowDebug
        {
            get { return _allowDebug; }
        }

        public bool AllowFifoSelect
        {
            get
            {
                return _allowFifoSelect;
            }
            set
            {
                _allowFifoSelect = value;
                _SetState();
            }
        }

        /// <summary>
        /// DebugDdr is valid only when the control was built with allowDebug true; otherwise the
        /// list holds one item and index 1 is out of range.
        /// </summary>
        public DataOutputMode OutputMode
        {
            get
            {
                return (DataOutputMode)cmbOutputMode.SelectedIndex;
            }
            set
            {
                cmbOutputMode.SelectedIndex = (int)value;
            }
        }

        public DataOutputPort OutputPort
        {
            get
            {
                // When no port button is checked, the getter falls through to Parallel.
                if (rbOutputSport.Checked)
                {
                    return DataOutputPort.Sport;
                }
                if (rbOutputSpi.Checked)
                {
                    return DataOutputPort.Spi;
                }
                return DataOutputPort.Parallel;
            }
            set
            {
                switch (value)
                {
                    case DataOutputPort.Sport:
                        rbOutputSport.Checked = true;
                        break;

                    case DataOutputPort.Spi:
                        rbOutputSpi.Checked = true;
                        break;

                    default:
                        rbOutputParallel.Checked = true;
                        break;
                }
            }
        }

        public DataFifoSelect FifoSelect
        {
            get
            {
                // B is reported whenever A is unchecked, including when neither button is checked.
                return rbFifoA.Checked ? DataFifoSelect.A : DataFifoSelect.B;
            }
            set
            {
                if (value == DataFifoSelect.A)
                {
                    rbFifoA.Checked = true;
                }
                else
                {
                    rbFifoB.Checked = true;
                }
            }
        }

        public bool KeepDataBitsOnly
        {
            get { return chkHistDataBits.Checked; }
            set { chkHistDataBits.Checked = value; }
        }

        public bool UseExtendedRange
        {
            get { return chkExtendedRange.Checked; }
            set { chkExtendedRange.Checked = value; }
        }

        private void rbOutputPort_CheckedChanged(object sender, EventArgs e)
        {
            OnNotifySettingsChanged(new EventArgs());
        }

        private void rbFifo_CheckedChanged(object sender, EventArgs e)
        {
            OnNotifySettingsChanged(new EventArgs());
        }

        private void cmbOutputMode_SelectedIndexChanged(object sender, EventArgs e)
        {

            _SetState();
            OnNotifySettingsChanged(new EventArgs());
        }

        void chkHistDataBits_CheckedChanged(object sender, EventArgs e)
        {
            _SetState();
            OnNotifySettingsChanged(new EventArgs());
        }

        void chkExtendedRange_CheckedChanged(object sender, EventArgs e)
        {
            OnNotifySettingsChanged(new EventArgs());
        }

        /// <summary>
        /// The event is raised only when a handler is attached, with this control as the sender.
        /// </summary>
        protected void OnNotifySettingsChanged(EventArgs e)
        {
            if (NotifySettingsChanged != null)
            {
                NotifySettingsChanged(this, e);
            }
        }

        /// <summary>
        /// With debug allowed, both checkboxes show only for index 1 (Debug DDR), and extended
        /// range is enabled only while "Keep data bits only" is checked. Without debug, the mode
        /// panel is hidden and the port group is moved up to the panel's top, which is 0, to close
        /// the gap.
        /// </summary>
        private void _SetState()
        {
            if (_allowDebug)
            {
                pnlOutputMode.Visible = true;
                chkHistDataBits.Visible = (cmbOutputMode.SelectedIndex == 1);
                chkExtendedRange.Visible = chkHistDataBits.Visible;
                chkExtendedRange.Enabled = chkHistDataBits.Checked;
            }
            else
            {
                pnlOutputMode.Visible = false;
                gbOutputPort.Top = pnlOutputMode.Top;
            }
            gbFifoSelect.Visible = _allowFifoSelect;
        }

        /// <summary>
        /// Returns the instance itself, so a host can place it through the ISettingsControl
        /// interface.
        /// </summary>
        public Control AsControl()
        {
            return this;
        }

        public event EventHandler NotifySettingsChanged;
    }
}
