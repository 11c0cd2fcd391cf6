/*
 * Builds the settings panel for an interleaved ADC board on top of ADCStandardFPGAControl. It
 * shows a silicon-revision choice or DCO bus options depending on the output interface mode. Both
 * groups appear only for internal use, and the two conditions are mutually exclusive. The
 * properties map radio buttons and check boxes to values, and each change goes to
 * SendSettingsChangedNotification. A VisibleChanged handler keeps the DCO panel stacked directly
 * below the silicon-revision panel.
 */
using System;

namespace RALDAREN.ADC.Device.Settings
{
    partial class IsisControl : ADCStandardFPGAControl
    {
        public IsisControl(bool isInternal, ADCStandardFPGAInterleaved.OutputInterfaceMode mode)
            : base(isInternal)
        {
            InitializeComponent();
            SetInitializationComplete();

            // Wired before InitializeComponentVisibility, so the repositioning handler is already
            // attached when the revision panel's visibility is first set.
            InitializeEventHandlers();

            InitializeComponentVisibility(mode);
        }

        protected sealed override void SetInitializationComplete()
        {
            InitializationCompleted = true;
        }

        public Isis.Silicon SiliconRevision
        {
            get
            {
                // Any state other than R1 checked, including both unchecked, reads as Rev2.
                return ((radioBtnSiliconRevR1.Checked) == true) ? Isis.Silicon.Rev1 : Isis.Silicon.Rev2;
            }
            set
            {
                // Sets both buttons. A value equal to neither revision leaves both unchecked, and
                // the getter then reports Rev2.
                radioBtnSiliconRevR1.Checked = (value == Isis.Silicon.Rev1);
                radioBtnSiliconRevR2.Checked = (value == Isis.Silicon.Rev2);
            }
        }

        public bool PowerDownDcoBus
        {
            get { return chkDcoPowerDown.Checked; }
            set { chkDcoPowerDown.Checked = value; }
        }

        public bool SelectDcoB
        {
            get { return chkSelectDcoB.Checked; }
            set { chkSelectDcoB.Checked = value; }
        }

        public bool IsSiliconRevEnabled
        {
            get
            {
                // In WinForms, Visible also reads false while a parent is hidden, so this can
                // differ from the last value set.
                return pnlSiliconRevision.Visible;
            }
            set
            {
                pnlSiliconRevision.Visible = value;
            }
        }

        private void InitializeComponentVisibility(ADCStandardFPGAInterleaved.OutputInterfaceMode mode)
        {
            pnlSiliconRevision.Visible = IsInternal && (mode == ADCStandardFPGAInterleaved.OutputInterfaceMode.JESD204B);
            pnlDcoControls.Visible = IsInternal && (mode == ADCStandardFPGAInterleaved.OutputInterfaceMode.Parallel);
        }

        private void InitializeEventHandlers()
        {
            radioBtnSiliconRevR1.CheckedChanged += SendSettingsChangedNotification;
            radioBtnSiliconRevR2.CheckedChanged += SendSettingsChangedNotification;

            chkDcoPowerDown.CheckedChanged += SendSettingsChangedNotification;
            chkSelectDcoB.CheckedChanged += SendSettingsChangedNotification;

            pnlSiliconRevision.VisibleChanged += pnlSiliconRevision_VisibleChanged;
        }
        void pnlSiliconRevision_VisibleChanged(object sender, EventArgs e)
        {
            // Stacks the DCO panel under the revision panel. With the designer's top of 0 and
            // height of 27, the DCO panel sits at 27 while the revision panel is shown and at 0
            // when it is hidden.
            pnlDcoControls.Top = pnlSiliconRevision.Top;

            if (pnlSiliconRevision.Visible)
            {
                pnlDcoControls.Top += pnlSiliconRevision.Height;
            }
        }
    }
}
