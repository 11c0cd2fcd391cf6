using System;
using System.Collections.Generic;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
using RALDAREN.Signal.Simulation;
using Enumerable = System.Linq.Enumerable;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Globalization;
using RALDAREN.Signal.Analysis;

namespace RALDAREN.ADC.Simulation
{
    /// <summary>
    /// The ADCSimulation class defines a complete simulation of an Analog to Digital Converter component using the
    /// SimulationBase class to provide simple behavioral simulations of discrete data converter elements. 
    ///
    /// <para>Simulations are defined by components within a PMF design file (xml) with a category of simulation and a type set to data_converter.</para>
    /// <para>For example, a PMF component for an AD7028 12-bit ADC might look like:</para>
    /// <example>
    /// <code><![CDATA[
    /// <component id = 'ad7028' type = 'data_converter' category = 'simulation' family = 'ad7028' >
    ///   <name>AD7028</name>
    ///   <description>12-Bit 4-Channel Microprocessor-Compatible ADC</description>
    ///   <mode value = '12_bit' default = 'true' >
    ///      <name>12-bit</name>
    ///      <description></description>
    ///   </mode >
    ///   <mode value = '10_bit' >
    ///      <name>10_bit</name>
    ///      <description></description>
    ///   </mode >
    ///   <properties >
    ///      <.
    ///   </properties >
    ///   < interface >
    ///      <input_format type = 'Analog' rate = '1.0e6' />
    ///      <output_format type = 'TwosComplement' resolution = '12' align='left' />
    ///   </ interface >
    /// </ component >
    /// ]]>
    /// </code>
    /// </example>
    /// 
    ///  </summary>
    public class ADCSimulation : SimulationBase
    {
        SimulationPropertyList _adc_props;
        SimulationPropertyList _chip_props;
        SimulationPropertyList _gbl_props;

        NumberFormat _output_format;

        double _offset;
        double _range;
        double _min_fclk;
        double _max_fclk;

        double _fout, _fin;
        double _tessitura;
        double _ext_jitter;

        int _OSR;
        int _res;
        int _latency;
        int _nyquist_zone;

        bool _use_tessitura;

        bool _ideal;

        /// <summary>
        /// Initializes a new instance of the <see cref="ADCSimulation"/> class.
        /// </summary>
        /// <param name="pmf_name">PMF file name.</param>
        public ADCSimulation(string pmf_name):base(pmf_name)
        {
            base.Name = "";
            base.Description = "";

            _use_tessitura = false;
            _tessitura = 0.0;
            _nyquist_zone = 0;
            _fout = 1;
            _fin = 1;
            _OSR = 1;

            // _InitValues must run before the jitter read, because _adc_props is only filled
            // there.
            _InitValues();

            // The external jitter is read once, when the object is built, and is stored in
            // seconds. _InitValues does not re-read it, so a later mode or property change keeps
            // the current value.
            _ext_jitter = Convert.ToDouble(_adc_props["extjitter"].Value, CultureInfo.GetCultureInfoByIetfLanguageTag("en-US"));
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use tessitura.
        /// </summary>
        /// <value><c>true</c> if tessitura is enabled; otherwise, <c>false</c>.</value>
        public bool UseTessitura
        {
            get { return _use_tessitura; }
            set { _use_tessitura = value; }
        }

        /// <summary>
        /// Gets or sets the tessitura in MHz.
        /// </summary>
        /// <value>The tessitura.</value>
        public double Tessitura
        {
            get { return _tessitura; }
            set { _tessitura = value; }
        }

        /// <summary>
        /// Gets/Sets the current Nyquist zone in which the ADC is operating.
        /// </summary>
        public int NyquistZone
        {
            get { return _nyquist_zone; }
            set { _nyquist_zone = value; }
        }

        /// <summary>
        /// Gets/Sets the external jitter value in ps.
        /// </summary>
        public double ExternalJitter
        {
            // The value is stored in seconds and exposed in picoseconds. For example, a setting of
            // 0.5 is stored as 5e-13.
            get { return _ext_jitter * 1e12; }
            set { _ext_jitter = value / 1e12; }
        }

        /// <summary>
        /// Gets the input common mode of the ADC.
        /// </summary>
        public double InputCommonMode
        {
            get { return _offset; }
        }

        /// <summary>
        /// Gets the input range of the ADC.
        /// </summary>
        public double InputRange
        {
            get { return _range; }
        }

        /// <summary>
        /// Gets the output number format of the ADC.
        /// </summary>
        public NumberFormat OutputNumberFormat
        {
            get { return _output_format; }
        }

        /// <summary>
        /// Gets the output resolution of the ADC.
        /// </summary>
        public int OutputResolution
        {
            get { return _res; }
        }

        /// <summary>
        /// Gets the maximum clock frequency of the ADC.
        /// </summary>
        public double ClockMax
        {
            get { return _max_fclk; }
        }

        /// <summary>
        /// Gets the minumum clock frequency of the ADC.
        /// </summary>
        public double ClockMin
        {
            get { return _min_fclk; }
        }

        /// <summary>
        /// List of ADC Properties.
        /// </summary>
        public SimulationPropertyList ADCProperties
        {
            get { return _adc_props; }
        }

        /// <summary>
        /// List of ADC Chip Properties
        /// </summary>
        public SimulationPropertyList ChipProperties
        {
            get { return _chip_props; }
        }

        /// <summary>
        /// List of Global Properties.
        /// </summary>
        public SimulationPropertyList GlobalProperties
        {
            get { return _gbl_props; }
        }

        /// <summary>
        /// Runs an ADC simulation on the specified analog input data.
        /// </summary>
        /// <param name="input_data">The analog input signal.</param>
        /// <param name="fclk">Receives the clock frequency used for the simulation.</param>
        /// <returns>The digitized input signal.</returns>
        public DigitalData Run(AnalogData input_data, ref double fclk)
        {
            if (input_data != null) 
            {
                // Clock limits are checked and _fin/_fout are refreshed before the lengths below
                // are computed. Moving this call later would size the output with stale rates.
                _SetRunParameters(input_data.SampleFrequency, ref fclk);

                if (base.InterfaceInfo.InputFormat != input_data.Format)
                {
                    throw new SignalException(string.Format("{0} input format does not match expected {1} format.",
                                                            input_data.Format, base.InterfaceInfo.InputFormat));
                }

                int output_length;

                if (base.InterfaceInfo.OutputFormat == base.InterfaceInfo.InputFormat)
                {
                    // Output length scales the input sample count by the rate ratio Fout/Fin,
                    // rounded up. For example, 1000 samples with Fout/Fin = 0.5 give 500 outputs.
                    output_length = (int)System.Math.Ceiling(input_data.Data.Length * _fout/_fin);
                }
                else if (base.InterfaceInfo.OutputFormat == SignalFormat.Complex)
                {
                    output_length = 2* (int)System.Math.Ceiling(input_data.Data.Length * _fout / _fin);
                }
                else
                {
                    // Any other format change reads the input as interleaved pairs, so only half
                    // of the input count is scaled. For example, 1000 values at a ratio of 1 give
                    // 500 outputs.
                    output_length = (int)System.Math.Ceiling(input_data.Data.Length / 2.0 * _fout / _fin);
                }

                double[] tmp_input = new double[input_data.Data.Length];
                double[] tmp_output;
                int n;
                int[] int_data;

                for (int i = 0; i < input_data.Data.Length; i++)
                {
                    // Input samples are taken as normalized, and ±1 maps to the common mode ± half
                    // the input range. For example, with range 2.0 and offset 0.9, a sample of 0.5
                    // becomes 1.4.
                    tmp_input[i] =((double) input_data.Data.GetValue(i) * InputRange/2.0) + InputCommonMode;
                }

                tmp_output = new double[output_length];
                n = tmp_input.Length;

                if (base.InterfaceInfo.InputFormat == SignalFormat.Complex)
                {
                    // Complex input holds interleaved I/Q values, so the sample count passed to
                    // RunSamples is half the array length.
                    n = n / 2;
                }

                // RunSamples receives the first element of each buffer by reference, so both
                // arrays must hold at least one element. Empty input data makes the index access
                // throw.
                SimulationBase.RunSamples(ref tmp_input[0], ref tmp_output[0], n, Key);

                int_data = adianalysis.ConvertToInteger(tmp_output);

                   return new DigitalData(new SignalHeader("Output Data", 0, int_data.Length), int_data, base.InterfaceInfo.OutputFormat, _fout);
            }
            else
            {
                throw new ADCException("Input data must be a non-null instance of AnalogData for this simulation.");
            }
        }

        /// <summary>
        /// Runs a simulation using the specified inputs and returns outputs of the simulation.
        /// </summary>
        /// <param name="input_data">List of inputs of the simulation.</param>
        /// <returns>List of outputs from the simulation.</returns>
        public override System.Collections.IList Run(System.Collections.IList input_data)
        {
            if (input_data.Count > 0)
            {
                double orig_fclk = -1;
                // Only the first list entry is simulated and any others are ignored. An entry that
                // is not AnalogData turns into null here and is rejected by the typed Run.
                return new ArrayList(new DigitalData[] { Run(input_data[0] as AnalogData, ref orig_fclk) });
            }
            else
            {
                throw new ADCException("Input data must exist to run this simulation.");
            }
        }

        /// <summary>
        /// Returns the type of signal that is accepted as input to this simulation.
        /// </summary>
        /// <param name="key">Arbitrary (internal) value that references a given simulation state.</param>
        /// <returns>The type of input signal to this simulation.</returns>
        public override Type GetInputSignalType(int key)
        {
            return typeof(AnalogData);
        }

        /// <summary>
        /// Imports a PMF file for this simulation.
        /// </summary>
        /// <param name="pmf">PMF file path.</param>
        /// <returns>An arbitrary (unique) value that identifies this simulation.</returns>
        protected override int ImportPMF(string pmf)
        {
            // A PMF file whose name starts with "Ideal" marks an ideal converter. For that
            // converter, _SetRunParameters skips the maximum clock check but still enforces the
            // minimum.
            _ideal = Path.GetFileName(pmf).StartsWith("Ideal");

            return base.ImportPMF(pmf);
        }

        /// <summary>
        /// Cancels the property values that have been changed in a simulation and restores the values from the PMF file.
        /// </summary>
        public override void CancelPropertyValues()
        {
            base.CancelPropertyValues();
        }

        /// <summary>
        /// Changes a mode of the simulation.
        /// </summary>
        /// <param name="index">Index of the new mode to select.</param>
        protected override void SetMode(int index)
        {
            base.SetMode(index);
        }

        /// <summary>
        /// Retrieves the version information of a simulation.
        /// </summary>
        /// <returns>Simulation version information.</returns>
        protected override ISimulationVersion QueryVersionInfo()
        {
            return base.QueryVersionInfo();
        }

        /// <summary>
        /// Retrieves the list of modes supported by a simulation.
        /// </summary>
        /// <returns>Simulation mode information.</returns>
        protected override SimulationModeList QueryModes()
        {
            return base.QueryModes();
        }

        /// <summary>
        /// Retrieves a list of properties supported by a simulation.
        /// </summary>
        /// <returns>Simulation property information.</returns>
        protected override SimulationPropertyList QueryProperties()
        {
            return base.QueryProperties();
        }

        /// <summary>
        /// Retrieves interface connectivity information of a simulation.
        /// </summary>
        /// <returns>Simulation interface connectivity information.</returns>
        protected override SimulationInterface QueryInterface()
        {
            return base.QueryInterface();
        }

        /// <summary>
        /// Releases all memory and/or resources associated with a simulation.
        /// </summary>
        protected override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// Called when [selected mode changed].
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void OnSelectedModeChanged(EventArgs e)
        {
            // Clock limits, range, offset, resolution and output format all come from the property
            // list, so they are reloaded whenever the mode or the properties change.
            _InitValues();

            base.OnSelectedModeChanged(e);
        }

        /// <summary>
        /// Raises the <see cref="SimulationBase.PropertyValuesChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        protected override void OnPropertyValuesChanged(EventArgs e)
        {
            _InitValues();

            base.OnPropertyValuesChanged(e);
        }

        private static SimulationPropertyList _GetADCProperties(SimulationPropertyList all_props)
        {
            return all_props.FilterFor("settings", null, null);
        }

        private static SimulationPropertyList _GetChipProperties(SimulationPropertyList all_props)
        {
            return all_props.FilterAgainst("settings", null, null).FilterAgainst("GLOBAL", null, null);
        }

        private void _InitValues()
        {
            _gbl_props = base.GetGlobalProperties();

            _adc_props = _GetADCProperties(base.QueryProperties());
            _chip_props = _GetChipProperties(base.QueryProperties());

            // Every key read below must exist in the "settings" group of the PMF file. Numbers are
            // parsed with en-US culture so that a decimal point parses the same on any system
            // locale.
            base.Name = _adc_props["adcname"].Value;
            base.Description = base.Name;

            _min_fclk = Convert.ToDouble(_adc_props["clkmin"].Value, CultureInfo.GetCultureInfoByIetfLanguageTag("en-US"));
            _max_fclk = Convert.ToDouble(_adc_props["clkmax"].Value, CultureInfo.GetCultureInfoByIetfLanguageTag("en-US"));

            _offset = Convert.ToDouble(_adc_props["offset"].Value, CultureInfo.GetCultureInfoByIetfLanguageTag("en-US"));
            _range = Convert.ToDouble(_adc_props["range"].Value, CultureInfo.GetCultureInfoByIetfLanguageTag("en-US"));
            _latency = Convert.ToInt32(_adc_props["latency"].Value, CultureInfo.GetCultureInfoByIetfLanguageTag("en-US"));
            _res = Convert.ToInt32(_adc_props["nbits"].Value, CultureInfo.GetCultureInfoByIetfLanguageTag("en-US"));

            // The output is two's complement if the outputmode text contains "TWO" in any case.
            // Any other text selects offset binary.
            _output_format = (_adc_props["outputmode"].Value.ToUpper().IndexOf("TWO") > -1) ? NumberFormat.TwosComplement : NumberFormat.OffsetBinary;
        }

        private void _SetRunParameters(double fin, ref double fclk)
        {
            // The clock is the input sample rate divided by the oversampling ratio. For example,
            // 100e6 with _OSR = 1 gives 100 MHz.
            fclk = fin / _OSR;

            if ((fclk > _max_fclk) && !_ideal)
            {
                throw new SimulationException(string.Format("Error: Sample frequency ({0}) cannot be greater than maximum sample frequency {1} of the {2} simulation...",
                    fclk / 1e6, _max_fclk / 1e6, Name));
            }

            if (fclk < _min_fclk)
            {
                throw new SimulationException(string.Format("Error: Sample frequency ({0}) cannot be less than minimum sample frequency {1} of the {2} simulation...",
                    fclk / 1e6, _min_fclk / 1e6, Name));
            }

            // The chosen clock is written to the global fclk property before Fin and Fout are read
            // back from InterfaceInfo, which may depend on it. The messages above report MHz
            // values by dividing by 1e6.
            SetProp("GLOBAL", "fclk", fclk.ToString());

            _fin = base.InterfaceInfo.Fin;
            _fout = base.InterfaceInfo.Fout;
        }
    }
}
