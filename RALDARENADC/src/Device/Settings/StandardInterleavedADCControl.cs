/*
 * Shows signal format, data type, JESD K/L/F/M values and a scramble checkbox, copies each edit
 * into a matching public property and then calls the base class's SendSettingsChangedNotification.
 * The constructor builds the controls, binds both combos to enum values and writes "0" into the
 * four text boxes, so the change handlers can already run during construction.
 * InitializationCompleted is set only after that. Callers drive the controls through the Set
 * methods, which take the same handler path as a user edit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using RALDAREN.Signal;
using RALDAREN.ADC.Device.Settings;

namespace RALDAREN.ADC.Device.Settings
{
    public sealed partial class StandardInterleavedADCControl : ADCStandardFPGAControl
    {
        List<DataCaptureControlsType> dataCaptureList = new List<DataCaptureControlsType>();
        int _zero = 0;

        /// <summary>
        /// Order matters: the controls must exist before InitializeJESD_Signal fills them, and
        /// completion is flagged last, after any handlers triggered by that filling.
        /// </summary>
        public StandardInterleavedADCControl(bool isInternal):
            base(isInternal)
        {
            InitializeComponent();
            InitializeJESD_Signal();
            SetInitializationComplete();
        }

        /// <summary>
        /// Sealed so the constructor's call always reaches this version, which only raises the
        /// flag.
        /// </summary>
        protected sealed override void SetInitializationComplete()
        {
            InitializationCompleted = true;
        }

        #region properties

        public ADCStandardFPGA.DataType DataFormatControl { get; set; }
        public SignalFormat SignalFormatControl { get; set; }

        public int fParam { get; set; }
        public int lParam { get; set; }
        public int kParam { get; set; }
        public int mParam { get; set; }

        public bool jesdScrambleEnable { get; set; }

        #endregion

        #region publicmethods

        /// <summary>
        /// FindString matches the first item whose text starts with the given string, ignoring
        /// case; with no match it returns -1, which clears the selection.
        /// </summary>
        public void SetSignalFormatCombo(string comboSelection)
        {
            signalFormatCombo.SelectedIndex = signalFormatCombo.FindString(comboSelection);
        }

        public void SetDataFormatCombo(string dataSelection)
        {
            dataFormatCombo.SelectedIndex = dataFormatCombo.FindString(dataSelection);
        }

        /// <summary>
        /// Assigning the text raises kparam_textBox_TextChanged, which parses it into kParam and
        /// notifies; assigning the text already shown raises nothing.
        /// </summary>
        public void SetJesdKparam(string kparamVal)
        {
            kparam_textBox.Text = kparamVal;
        }

        public void SetJesdLparam(string lparamVal)
        {
            lparam_textBox.Text = lparamVal;
        }

        public void SetJesdFparam(string fparamVal)
        {
            fparam_textBox.Text = fparamVal;
        }

        public void SetJesdMparam(string mparamVal)
        {
            mparam_textBox.Text = mparamVal;
        }

        public void SetJesdScramble(bool JesdScrambleEnable)
        {
            jesdscramble_checkbox.Checked = JesdScrambleEnable;
        }


        #endregion

        #region privatemethods

        private void InitializeJESD_Signal()
        {
            InitializeSignalCombo();
            InitializeDataFormatCombo();
            InitializeJesdParam();
        }
        private void InitializeSignalCombo()
        {
            // Binding to the enum's values makes SelectedValue the enum value itself, which the
            // SelectedIndexChanged handler casts back.
            signalFormatCombo.DataSource = Enum.GetValues(typeof(SignalFormat));
        }

        private void InitializeDataFormatCombo()
        {
            dataFormatCombo.DataSource = Enum.GetValues(typeof(ADCStandardFPGA.DataType));
        }

        private void InitializeJesdParam()
        {
            // The boxes start empty, so each "0" is a real text change and sets the matching
            // property to 0 through its handler.
            kparam_textBox.Text = _zero.ToString();
            lparam_textBox.Text = _zero.ToString();
            fparam_textBox.Text = _zero.ToString();
            mparam_textBox.Text = _zero.ToString();
        }
        #endregion

        #region events

        private void signalFormatCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            SignalFormatControl = (SignalFormat)signalFormatCombo.SelectedValue;
            SendSettingsChangedNotification(sender, e);
        }

        private void fparam_textBox_TextChanged(object sender, EventArgs e)
        {
            int value;
            // If the text fails to parse, for example "" or "4a", fParam keeps its last valid
            // value but the notification is still sent. Typing "12" parses twice, first as 1 and
            // then as 12.
            if (int.TryParse(fparam_textBox.Text, out value))
                fParam = value;
            SendSettingsChangedNotification(sender, e);
        }

        private void lparam_textBox_TextChanged(object sender, EventArgs e)
        {
            int value;
            if (int.TryParse(lparam_textBox.Text, out value))
                lParam = value;
            SendSettingsChangedNotification(sender, e);
        }

        private void kparam_textBox_TextChanged(object sender, EventArgs e)
        {
            int value;
            if (int.TryParse(kparam_textBox.Text, out value))
                kParam = value;
            SendSettingsChangedNotification(sender, e);
        }

        private void jesdscramble_checkbox_CheckedChanged(object sender, EventArgs e)
        {
            // Runs for both user clicks and SetJesdScramble, keeping jesdScrambleEnable equal to
            // the checkbox.
            jesdScrambleEnable = jesdscramble_checkbox.Checked;
            SendSettingsChangedNotification(sender, e);
        }

        private void mparam_textBox_TextChanged(object sender, EventArgs e)
        {
            int value;
            if (int.TryParse(mparam_textBox.Text, out value))
                mParam = value;
            SendSettingsChangedNotification(sender, e);
        }

        private void dataFormatCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataFormatControl = (ADCStandardFPGA.DataType)(dataFormatCombo.SelectedValue);
            SendSettingsChangedNotification(sender, e);
        }
        #endregion
    }
}
