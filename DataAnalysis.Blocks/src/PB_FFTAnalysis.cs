/*
 * Adapts the shared analysis block to FFT wires. It owns a CustomFFTAnalysis, hands it to the base
 * as the primary Analysis, and accepts WD_FFT_Real or WD_FFT_Complex input, setting the analyzer's
 * Complex flag from the input type before each run. Scriptable properties and methods read and
 * edit the analyzer's frequency band list and select its band calculator by name. Whenever the
 * calculator changes, the script item list is rebuilt to hold the calculator only while it is
 * enabled, and a script change request is raised so ScriptItems can be read again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

using BaseBlockControls;
using WireDataTypes;
using static DotNETRoutines.Constants;
using RALDAREN.Signal.Analysis;
using Scripting = RALDAREN.Scripting;
using FFT = RALDAREN.Signal.Analysis.FFT;

namespace DataAnalysis.Blocks
{
    /// <summary>
    /// FFT analysis block.
    /// </summary>
    [RALDAREN.DisplayInfo("FFT Analysis", "Performs numerical analysis of frequency domain data.", "Processes")]
    public class PB_FFTAnalysis : PB_AnalysisBase, Scripting.IScriptableProvider
    {
        /// <summary>
        /// The same object the base holds as Analysis, kept here with its concrete type for band
        /// and calculator access.
        /// </summary>
        private CustomFFTAnalysis _fft_analysis;
        /// <summary>
        /// Script items exposed through ScriptItems; holds at most the current calculator and is
        /// rebuilt by _fft_analysis_CalculatorChanged.
        /// </summary>
        private List<Scripting.IScriptable> _scriptItems;

        private System.ComponentModel.Container components = null;

        #region Constructors
        public PB_FFTAnalysis()
        {
            InitializeComponent();

            _fft_analysis = new CustomFFTAnalysis();
            // Subscribed before the Analysis assignment; the base setter then adds its own
            // SettingsChanged handler and sets the Settings button visibility.
            _fft_analysis.CalculatorChanged += new EventHandler(_fft_analysis_CalculatorChanged);
            Analysis = _fft_analysis;
            // The list starts empty, so no calculator is exposed to scripts until the first
            // CalculatorChanged event.
            _scriptItems = new List<Scripting.IScriptable>();
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }

            base.Dispose( disposing );
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.pnlClient.SuspendLayout();
            this.pnlOutline.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlOutput
            // 
            this.pnlOutput.Location = new System.Drawing.Point(110, 15);
            this.pnlOutput.Name = "pnlOutput";
            this.pnlOutput.Size = new System.Drawing.Size(17, 48);
            // 
            // pnlInput
            // 
            this.pnlInput.Location = new System.Drawing.Point(-1, 15);
            this.pnlInput.Name = "pnlInput";
            this.pnlInput.Size = new System.Drawing.Size(17, 48);
            // 
            // pnlClient
            // 
            this.pnlClient.Controls.Add(this.fbTop);
            this.pnlClient.DockPadding.All = 8;
            this.pnlClient.Location = new System.Drawing.Point(15, 15);
            this.pnlClient.Name = "pnlClient";
            this.pnlClient.Size = new System.Drawing.Size(96, 48);
            // 
            // pnlHeader
            // 
            this.pnlHeader.Caption = "FFT Analysis";
            this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(128, 17);
            // 
            // pnlResizer
            // 
            this.pnlResizer.Location = new System.Drawing.Point(16, 72);
            this.pnlResizer.Name = "pnlResizer";
            // 
            // pnlOutline
            // 
            this.pnlOutline.Name = "pnlOutline";
            this.pnlOutline.Size = new System.Drawing.Size(128, 64);
            // 
            // PB_FFTAnalysis
            // 
            this.Name = "PB_FFTAnalysis";
            this.Size = new System.Drawing.Size(128, 64);
            this.pnlClient.ResumeLayout(false);
            this.pnlOutline.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Properties
        /// <summary>
        /// Read-only count of the band list; scripts can use it as the upper bound for the index
        /// arguments of the band methods below.
        /// </summary>
        public int FreqBandCount
        {
            [Scripting.Scriptable(Name = "GetFreqBandCount", Description = "Gets the total number of user-defined frequency bands.")]
            get { return _fft_analysis.FrequencyBands.Count; }
        }

        /// <summary>
        /// The standard calculation settings for frequency band in-band metrics.
        /// </summary>
        public CustomFFTAnalysis.StandardCalculations StandardCalc
        {
            get { return _fft_analysis.StandardCalc; }
            set { _fft_analysis.StandardCalc = value; }
        }

        /// <summary>
        /// Whether the configured frequency band calculator is used to calculate in-band metrics.
        /// </summary>
        public bool CalculatorEnabled
        {
            [Scripting.Scriptable(Name = "GetCalculatorEnabled", Description = "Gets whether advanced calculation is enabled.")]
            get { return _fft_analysis.CalculatorEnabled; }
            [Scripting.Scriptable(Name = "SetCalculatorEnabled", Description = "Sets whether advanced calculation is enabled.")]
            set { _fft_analysis.CalculatorEnabled = value; }
        }

        /// <summary>
        /// The name of the selected frequency band calculator.
        /// </summary>
        public string CalculatorName
        {
            [Scripting.Scriptable(Name = "GetCalculatorName", Description = "Gets the advanced calculation name.")]
            get { return _fft_analysis.Calculator.Name; }
            [Scripting.Scriptable(Name = "SetCalculatorByName", Description = "Sets the advanced calculation by name.")]
            set
            {
                // SingleOrDefault matches the name exactly and case-sensitively; it returns null
                // when nothing matches and throws InvalidOperationException when two calculators
                // share the name.
                var calc = _fft_analysis.CalculatorList.Where(c => c.Name == value).SingleOrDefault();

                // An unknown name throws ArgumentException and leaves the current calculator
                // unchanged.
                if (calc != null)
                    _fft_analysis.Calculator = calc;
                
                else
                    throw new ArgumentException(string.Format("Calculator with name {0} does not exist.", value));
            }
        }
        #endregion

        #region Scriptable Methods
        [Scripting.Scriptable(Name = "GetFreqBand", Description = "Gets the frequency band parameters at the given index.")]
        public string[] GetFreqBand(int index)
        {
            var band = _fft_analysis.FrequencyBands[index];

            // Returns nine strings in a fixed order: name, symbol, method, frequency, single side
            // band, its units, calculation, power and variable; scripts read them by position.
            return new string[]
            {
                band.Name,
                band.Symbol,
                band.MethodString,
                band.Frequency,
                band.SingleSideBand,
                band.SingleSideBandUnits.ToString(),
                band.CalcString,
                band.Power,
                band.Variable
            };
        }

        [Scripting.Scriptable(Name = "GetFreqBandCenter", Description = "Gets the center frequency expression of the frequency band at the given index.")]
        public string GetFreqBandCenter(int index)
        {
            return _fft_analysis.FrequencyBands[index].Frequency;
        }

        [Scripting.Scriptable(Name = "SetFreqBandCenter", Description = "Sets the center frequency expression of the frequency band at the given index.")]
        public void SetFreqBandCenter(int index, string Value)
        {
            // The frequency is an expression string stored as given; it is not parsed or checked
            // here.
            _fft_analysis.FrequencyBands[index].Frequency = Value;
        }

        [Scripting.Scriptable(Name = "GetSingleSideBand", Description = "Gets the single side band expression of the frequency band at the given index.")]
        public string GetSingleSideBand(int index)
        {
            return _fft_analysis.FrequencyBands[index].SingleSideBand;
        }

        [Scripting.Scriptable(Name = "SetSingleSideBand", Description = "Sets the single side band expression of the frequency band at the given index.")]
        public void SetSingleSideBand(int index, string Value)
        {
            _fft_analysis.FrequencyBands[index].SingleSideBand = Value;
        }

        
        [Scripting.Scriptable(Description = "Clears the frequency band list.")]
        public void ClearFreqBands()
        {
            _fft_analysis.FrequencyBands.Clear();
        }

        [Scripting.Scriptable(Description = "Adds a frequency band to the end of the list.")]
        public void AddFreqBand(string name, string symbol, int locate_method, string freq, string ssb, int ssb_units, int calc_method, string power, string variable)
        {
            // The three int arguments are checked and converted to enums by _GetFreqBand, which
            // throws ArgumentException before anything is added to the list.
            FFT.FrequencyBand band = _GetFreqBand(name, symbol, locate_method, freq, ssb, ssb_units, calc_method, power, variable);
            _fft_analysis.FrequencyBands.Add(band);
        }
        #endregion

        #region Internal Events
        void _fft_analysis_CalculatorChanged(object sender, EventArgs e)
        {
            // The list is rebuilt from scratch, so a disabled calculator drops out and an enabled
            // one is never listed twice.
            _scriptItems.Clear();

            if (_fft_analysis.CalculatorEnabled)
                _scriptItems.Add(_fft_analysis.Calculator);

            // Raised on every calculator change, including when the list ends up empty.
            OnScriptChangeRequest(e);
        }
        #endregion

        #region Public Methods
        public override bool CheckInputDataType(int Index, Type DataType)
        {
            // Index is ignored: every input node accepts both real and complex FFT wires.
            return (DataType == typeof(WD_FFT_Real) || DataType == typeof(WD_FFT_Complex));
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Ignores the analysis argument and sets Complex on _fft_analysis, the same primary
        /// analyzer; Complex is true only for WD_FFT_Complex input.
        /// </summary>
        protected override void SetAnalysisParameters(WD_Samples input_samples, DataAnalysisBase analysis)
        {
            ((FFTAnalysisBase)_fft_analysis).Complex = (input_samples is WD_FFT_Complex);
        }
        #endregion

        #region Helpers
        private FFT.FrequencyBand _GetFreqBand(string name, string symbol,
            int locate_method, string freq, string ssb, int ssb_units, int calc_method, string power, string variable)
        {
            FFT.FrequencyBand.LocateMethod fLoc;

            // Enum.IsDefined passes only integers equal to a declared member of the enum; each of
            // the three checks throws ArgumentException naming the bad value.
            if (Enum.IsDefined(typeof(FFT.FrequencyBand.LocateMethod), locate_method))
                fLoc = (FFT.FrequencyBand.LocateMethod)locate_method;
            else
                throw new ArgumentException(string.Format("locate_method value {0} is not a valid location method.", locate_method));

            FFT.FrequencyBand.Calculation fMethod;

            if (Enum.IsDefined(typeof(FFT.FrequencyBand.Calculation), calc_method))
                fMethod = (FFT.FrequencyBand.Calculation)calc_method;
            else
                throw new ArgumentException(string.Format("calc_method value {0} is not a valid calculation method.", calc_method));

            FFT.FrequencyBand.Units fSSB;

            if (Enum.IsDefined(typeof(FFT.FrequencyBand.Units), ssb_units))
                fSSB = (FFT.FrequencyBand.Units)ssb_units;
            else
                throw new ArgumentException(string.Format("ssb_units value {0} is not a valid units specifier.", ssb_units));

            // The constructor takes its arguments in a different order from this method's
            // parameters: units, calculation, power, then locate method, then variable.
            return new FFT.FrequencyBand(name, symbol, freq, ssb, fSSB, fMethod, power, fLoc, variable);
        }
        #endregion

        #region IScriptableProvider Members
        public Scripting.IScriptable[] ScriptItems
        {
            // Returns a copy, so callers cannot change the internal list.
            get { return _scriptItems.ToArray(); }
        }
        #endregion
    }
}
