/*
 * Runs a configurable FFT spectrum analysis on a block's data. A list of user frequency bands,
 * which a FrequencyBandCalculator loaded from configuration can rewrite, becomes bin groups whose
 * powers feed noise, SNR, SFDR, THD and SINAD figures. Analyze must run first, because it fills
 * _calc_bands and the result fields that SetHelperData and AddKeyValuePairs read to draw shapes
 * and list values. Band expressions go through one shared ExpressionEvaluator whose variables
 * carry frequencies and powers from earlier bands to later ones, so band order matters. Load and
 * Save keep the settings as XML, and the settings form edits clones of the bands that are copied
 * back when it validates.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using RALDAREN.App;
using RALDAREN.Scripting;
using RALDAREN.Scripting.Expression;
using RALDAREN.Signal.Analysis.FFT;
using RALDAREN.Signal.Analysis;
using Collections;
using DotNETRoutines;
using Math = DotNETRoutines.Math;

namespace DataAnalysis
{
    /// <summary>
    /// Holds user bands, the selected calculator and the results of the last Analyze call. Result
    /// fields keep linear values while Analyze works and hold values passed through Math.dBSq once
    /// it returns true.
    /// </summary>
    public class CustomFFTAnalysis : FFTAnalysisBase
    {
        #region Enumerations

        /// <summary>
        /// _frm_settings_LoadingSettings and _frm_settings_ValidatingSettings cast between these
        /// values and the preset combo box index, so the declared order is part of the settings
        /// form's contract.
        /// </summary>
        public enum Presets
        {
            SingleTone,
            TwoTone,
            DAC
        }

        /// <summary>
        /// Bit flags combined with |, so a setting can hold any mix of them. All is
        /// 1+2+4+8+16+32+64 = 127, which sets every flag.
        /// </summary>
        public enum StandardCalculations
        {
            None = 0,
            ABN = 1,
            NPH = 2,
            SNR = 4,
            SNRFS = 8,
            SFDR = 16,
            THD = 32,
            SINAD = 64,
            All = 127,
        }

        #endregion
        #region Fields

        /// <summary>
        /// True means Analyze uses the calculator at _calc_index; false means it builds a new
        /// StandardBandCalculator for each run.
        /// </summary>
        private Boolean _calc_enable;
        /// <summary>
        /// Filled once in the constructor from the "fft_calc_list" configuration list, and indexed
        /// by _calc_index.
        /// </summary>
        private List<FrequencyBandCalculator> _calc_list;
        private Int32 _calc_index;
        /// <summary>
        /// The bands as the user or a preset defined them; Analyze reads them but never changes
        /// them, and only these are saved.
        /// </summary>
        internal FrequencyBandList _user_bands;
        /// <summary>
        /// The bands Analyze actually measured after calculator pre-processing, expansion and
        /// post-processing; each one's Bins is set at the end of Analyze.
        /// </summary>
        internal FrequencyBandList _calc_bands;
        /// <summary>
        /// Shared between Analyze, Load and settings validation; each of them clears its variables
        /// before use.
        /// </summary>
        private ExpressionEvaluator _eval;
        /// <summary>
        /// Taken from the first noise pass, which excludes only Remove bands, and used as the bin
        /// count for total noise power.
        /// </summary>
        internal Int32 _num_noise_bins;
        internal Double _noise_per_hz;
        /// <summary>
        /// Linear mean noise per bin while Analyze runs, stored as dB at the end; SetHelperData
        /// draws it as the ABN line.
        /// </summary>
        internal Double _avg_bin_noise;
        internal Double _snr;
        internal Double _snr_fs;
        internal Double _sfdr;
        internal Double _thd;
        internal Double _sinad;
        /// <summary>
        /// Selects which summary figures Analyze computes and AddKeyValuePairs reports.
        /// </summary>
        private StandardCalculations _standard_calc;
        private Presets _preset_value;
        /// <summary>
        /// True when at least one Reference band exists; results are then relative to carrier power
        /// (dBc) and otherwise to full scale (dBFS).
        /// </summary>
        private Boolean _dbc;
        /// <summary>
        /// Set only when SINAD is enabled and a Harmonic band exists; THD depends on it as well.
        /// </summary>
        private Boolean _has_harm;
        /// <summary>
        /// Null while no settings form is open; the Closed handler resets it.
        /// </summary>
        private frmFFTSettings _frm_settings;

        #endregion // Fields
        #region Constructor

        /// <summary>
        /// The configuration list is read before the working directory changes; the calculator
        /// types are loaded after it changes.
        /// </summary>
        public CustomFFTAnalysis()
        {
            IniObjectList calc_types = Ini.Config.ConfigObjectList("fft_calc_list");

            // Changes the working directory for the whole process, so any relative path resolved
            // afterwards, including type loading below, starts from the executable's folder.
            Environment.CurrentDirectory = Application.StartupPath;

            _user_bands = new FrequencyBandList();
            // A new instance starts with the SingleTone bands and all standard calculations.
            // _SelectPreset does not use _eval, so it can run before the evaluator exists.
            SelectPreset(Presets.SingleTone);

            _eval = new ExpressionEvaluator();
            // These functions can be called inside band expressions, where frequencies are in MHz;
            // for example "NCO(f1, 10, fs)" shifts f1 down by 10 MHz before aliasing.
            _eval.Methods.Add("AliasComplex", new dlg_2(CustomFFTAnalysis.AliasComplex));
            _eval.Methods.Add("AliasReal", new dlg_2(CustomFFTAnalysis.AliasReal));
            _eval.Methods.Add("NCO", new dlg_3(CustomFFTAnalysis.NCO));
            _eval.Methods.Add("Dec", new dlg_3(CustomFFTAnalysis.Dec));
            
            _calc_list = new List<FrequencyBandCalculator>();
            foreach (IniObject calc in calc_types.Objects)
            {
                // Each configured type needs a constructor that takes the object's source XML
                // element. A type that is not a FrequencyBandCalculator leaves a null entry
                // because of the as cast.
                _calc_list.Add(Activator.CreateInstance(calc.LoadType(), new object[] { calc.SourceElement }) as FrequencyBandCalculator);
            }

            // Index 0 is the default selection. Save and the Calculator getter need at least one
            // configured calculator to index.
            _calc_enable = false;
            _calc_index = 0;
        }

        #endregion // Constructor-Destructor
        #region Delegates

        /// <summary>
        /// Signatures the expression evaluator uses to call the static alias helpers below.
        /// </summary>
        private delegate double dlg_2(double a1, double a2);
        private delegate double dlg_3(double a1, double a2, double a3);

        #endregion // Delegates
        #region Events

        /// <summary>
        /// Raised when the selected calculator or its enabled state changes, after Load enables a
        /// calculator, and when the settings form changes either one.
        /// </summary>
        public event EventHandler CalculatorChanged;

        #endregion // Events
        #region Properties

        public override bool HasSettings
        {
            get { return true; }
        }

        public FrequencyBandList FrequencyBands
        {
            get { return _user_bands; }
        }

        public StandardCalculations StandardCalc
        {
            get { return _standard_calc; }
            set { _standard_calc = value; }
        }

        public FrequencyBandCalculator Calculator
        {
            get { return _calc_list[_calc_index]; }
            set
            {
                // A calculator not in the list gives -1 and is ignored; choosing the current one
                // raises no event.
                int index = _calc_list.IndexOf(value);
                if ((index >= 0) && (index != _calc_index))
                {
                    _calc_index = index;
                    OnCalculatorChanged(new EventArgs());
                }
            }
        }

        public List<FrequencyBandCalculator> CalculatorList
        {
            get { return _calc_list; }
        }

        /// <summary>
        /// The event fires only on a real change, so setting the same value twice notifies once.
        /// </summary>
        public Boolean CalculatorEnabled
        {
            get { return _calc_enable; }
            set
            {
                if (value != _calc_enable)
                {
                    _calc_enable = value;
                    OnCalculatorChanged(new EventArgs());
                }
            }
        }

        #endregion // Properties
        #region Event/Method Invocation

        /// <summary>
        /// Copies nothing and tests for null subscribers before it invokes them.
        /// </summary>
        protected virtual void OnCalculatorChanged(EventArgs e)
        {
            if (CalculatorChanged != null)
            {
                CalculatorChanged(this, e);
            }
        }

        #endregion // Event/Method Invocation
        #region Methods

        /// <summary>
        /// Select the appropriate preset analysis technique for the data
        /// plotted in this block.
        /// </summary>
        /// <param name="value">One of the presets available.</param>
        public void SelectPreset(Presets value)
        {
            _SelectPreset(value);
        }

        #endregion // Methods
        #region Private Methods

        /// <summary>
        /// Passes mode 1 to AliasFrequency, while AliasReal passes 0; fin and fs share whatever
        /// units the caller uses.
        /// </summary>
        public static double AliasComplex(double fin, double fs)
        {
            return adianalysis.AliasFrequency(1, fin, fs);
        }

        public static double AliasReal(double fin, double fs)
        {
            return adianalysis.AliasFrequency(0, fin, fs);
        }

        /// <summary>
        /// Shifts the input by the NCO frequency and then aliases with mode 1, for example fin 30
        /// and fnco 10 alias 20 against fs.
        /// </summary>
        public static double NCO(double fin, double fnco, double fs)
        {
            return adianalysis.AliasFrequency(1, fin - fnco, fs);
        }

        /// <summary>
        /// Aliases against the decimated rate; with fs 100 and dec_value 4, fin is aliased against
        /// 25. A dec_value of zero divides by zero, giving an infinite rate.
        /// </summary>
        public static double Dec(double fin, double dec_value, double fs)
        {
            return adianalysis.AliasFrequency(1, fin, fs / dec_value);
        }

        /// <summary>
        /// Returns false only for empty data. Otherwise it locates every band's bins, removes
        /// Remove bands from a private copy, measures noise twice, computes the enabled figures as
        /// linear ratios and finally converts everything to dB.
        /// </summary>
        protected override bool Analyze()
        {
            Double[] dataCopy;
            Double fs = SampleFreq;
            // One integer form of Complex passed to every adianalysis call, so the bin and
            // frequency helpers handle real and complex layouts the same way.
            Int32 dataType = System.Math.Abs(Convert.ToInt32(Complex));
            Int32 szData, lo_user, hi_user, dc_offset;
            Double user_freq_range;
            Double psindx;
            Int32 sb, num_fund, i;
            FrequencyBandCalculator calc;
            FrequencyBandList freq_bands_pre;
            BinGroup[] all_bins = new BinGroup[2];
            BinGroup[] part_bins = new BinGroup[2];

            // Returning here leaves _calc_bands and the results from the previous run unchanged.
            if ((Data == null) || (Data.Length == 0))
            {
                return false;
            }

            // RemoveBins below changes the spectrum in place. Working on a copy keeps Data intact
            // for SetPanelData and SetHelperData, which sum the original bins.
            dataCopy = new double[Data.Length];
            Array.Copy(Data, dataCopy, Data.Length);

            // Clear public variables
            _eval.Variables.Clear();

            // Add expression parser variables
            _eval.Variables.Add("fs", (fs / (Double)Constants.FreqUnits.MHz));

            // lo_user and hi_user bound the bin range used for noise and SFDR searches.
            szData = dataCopy.Length;
            lo_user = adianalysis.LimitBin(dataType, 0, szData);
            hi_user = adianalysis.LimitBin(dataType, szData, szData);
            // Widths given in MHz become bin counts by subtracting this DC bin from the bin of the
            // width. If DC falls on bin 4096 and 2.5 MHz on bin 4301, the width is 205 bins.
            dc_offset = adianalysis.FrequencyToBin(dataType, 0.0, szData, fs);/* find DC at midpoint*/
            user_freq_range = adianalysis.BinToFrequency(dataType, lo_user, szData, fs);
            user_freq_range = adianalysis.BinToFrequency(dataType, hi_user, szData, fs);

            // The StandardBandCalculator is created fresh on every run while the calculator is
            // disabled.
            if (_calc_enable == true)
                calc = _calc_list[_calc_index];
            else
                calc = new StandardBandCalculator();

            // The calculator may return a different or changed list. Everything below works on
            // that result, never directly on _user_bands.
            freq_bands_pre = calc.PreConfigureBandList(this._user_bands, dataCopy, fs, this.Complex);
            // Rebuilt on every run, so bands from an earlier run never carry over.
            _calc_bands = new FrequencyBandList();

            // Locate bins if there are any bands to be calculated
            if (freq_bands_pre.Count > 0)
            {
                List<BinGroup> temp_bins = new List<BinGroup>();

                // A one-slot array gives the locator calls a valid first element on the first
                // band. After each band it is replaced with the bins found so far.
                all_bins = new BinGroup[1];
                for (i = 0; i < freq_bands_pre.Count; ++i)
                {
                    // Cloned so that rewriting Method, Frequency and SingleSideBand below leaves
                    // the entries of freq_bands_pre as they were.
                    FrequencyBand pre_band = freq_bands_pre[i].Clone() as FrequencyBand;
                    // The width expression is evaluated in either bins or MHz, depending on
                    // SingleSideBandUnits.
                    Double ssf = this._eval.Evaluate(pre_band.SingleSideBand);
                    Int32 ssb;
                    BinGroup bg;
                    Double freq;

                    // In bin units the value is rounded to an integer count; otherwise it is
                    // converted from MHz through the DC-relative bin offset.
                    if (pre_band.SingleSideBandUnits == FrequencyBand.Units.Bins)
                    {
                        ssb = Convert.ToInt32(ssf);
                    }
                    else
                    {
                        // The result is a bin count relative to DC, not an absolute bin index.
                        ssb = adianalysis.FrequencyToBin(dataType, ssf * (Double)Constants.FreqUnits.MHz, szData, fs) - dc_offset;
                    }

                    switch (pre_band.Method)
                    {
                        // Find fundamental
                        case FrequencyBand.LocateMethod.MaxPower:
                            // MaxPower searches with an empty exclusion count of 0. The found
                            // frequency then goes to the calculator, which may adjust it.
                            bg = adianalysis.FundamentalBins(ref dataCopy[0], szData, dataType, ssb, fs, ref all_bins[0], 0);
                            freq = calc.AdjustFoundFrequency(bg.Frequency, fs, this.Complex);
                            break;

                        // Find worst other not including harmonics
                        case FrequencyBand.LocateMethod.NextMaxPower:
                            // WorstOtherBins gets all_bins, holding the bins located so far, with
                            // i as the count, plus the user bin range to search.
                            bg = adianalysis.WorstOtherBins(ref dataCopy[0], szData, dataType, ssb, fs, lo_user, hi_user, ref all_bins[0], i);
                            freq = calc.AdjustFoundFrequency(bg.Frequency, fs, this.Complex);
                            break;

                        // Find frequency in input unit conversions
                        default:
                            // The expression gives MHz and is scaled to Hz. For example "3 * fund"
                            // with fund at 10.5 gives 31.5 MHz before scaling.
                            freq = this._eval.Evaluate(pre_band.Frequency) * (Double)Constants.FreqUnits.MHz;
                            break;
                    }

                    // The band is pinned to its resolved frequency, as a MHz string, so
                    // ConfigureBand and the later passes read a fixed value instead of searching
                    // again.
                    pre_band.Method = FrequencyBand.LocateMethod.Frequency;
                    pre_band.Frequency = Convert.ToString(freq / (Double)Constants.FreqUnits.MHz);
                    pre_band.SingleSideBand = Convert.ToString(ssf);
                    
                    // The frequency in MHz is published under the band's variable name, so later
                    // bands can use it, such as "2 * fund" in the SingleTone preset. A band must
                    // come after the band whose variable it uses.
                    if (!pre_band.Variable.Equals(String.Empty))
                    {
                        this._eval.Variables.Add(pre_band.Variable, freq / (Double)Constants.FreqUnits.MHz);
                    }

                    // One located band may expand into zero or more measured bands. Each one is
                    // appended to _calc_bands with matching bins at the same index in temp_bins.
                    foreach (FrequencyBand band in calc.ConfigureBand(pre_band, fs, this.Complex))
                    {
                        ssf = this._eval.Evaluate(band.SingleSideBand);
                        if (band.SingleSideBandUnits == FrequencyBand.Units.Bins)
                        {
                            ssb = Convert.ToInt32(ssf);
                        }
                        else
                        {
                            ssb = adianalysis.FrequencyToBin(dataType, ssf * (Double)Constants.FreqUnits.MHz, szData, fs) - dc_offset;
                        }

                        this._calc_bands.Add(band);
                        // The band's frequency is aliased into the spectrum before its bins are
                        // collected around it with the computed width.
                        temp_bins.Add(adianalysis.FrequencyBins(ref dataCopy[0], szData, dataType, ssb, fs, 
                            adianalysis.AliasFrequency(dataType, Convert.ToDouble(band.Frequency) * (Double)Constants.FreqUnits.MHz, fs)));
                    }

                    // Refreshing all_bins here lets a later NextMaxPower search see the bins of
                    // the bands already placed.
                    if (temp_bins.Count > 0)
                    {
                        all_bins = temp_bins.ToArray();
                    }
                }

                // Post-processing may add, drop or reorder bands, so the bins from the first pass
                // are discarded and rebuilt to match the final list index for index.
                _calc_bands = calc.PostConfigureBandList(_calc_bands, dataCopy, fs, this.Complex);
                temp_bins.Clear();

                // Widths are evaluated again because post-processing may have changed them.
                foreach (FrequencyBand band in this._calc_bands)
                {
                    Double ssf = this._eval.Evaluate(band.SingleSideBand);
                    Int32 ssb;

                    if (band.SingleSideBandUnits == FrequencyBand.Units.Bins)
                    {
                        ssb = Convert.ToInt32(ssf);
                    }
                    else
                    {
                        ssb = adianalysis.FrequencyToBin(dataType, ssf * (Double)Constants.FreqUnits.MHz, szData, fs) - dc_offset;
                    }

                    temp_bins.Add(adianalysis.FrequencyBins(ref dataCopy[0], szData, dataType, ssb, fs, 
                        adianalysis.AliasFrequency(dataType, Convert.ToDouble(band.Frequency) * (Double)Constants.FreqUnits.MHz, fs)));
                }

                if (temp_bins.Count > 0)
                {
                    all_bins = temp_bins.ToArray();
                }

                // Scratch array sized to hold any subset of all_bins for the exclusion lists built
                // below.
                part_bins = new BinGroup[all_bins.Length];
            }

            // First noise pass: only Remove bands are excluded, so NumNoiseBins counts every other
            // bin in the user range.
            sb = 0;
            for (i = 0; i < this._calc_bands.Count; ++i)
            {
                if (_calc_bands[i].Calc == FrequencyBand.Calculation.Remove)
                {
                    part_bins[sb] = all_bins[i];
                    sb++;
                }
            }
            // Only the bin count of this pass is kept; its power is discarded.
            NoiseCalc nc = adianalysis.CalculateNoise(ref dataCopy[0], lo_user, hi_user, ref part_bins[0], sb);
            this._num_noise_bins = nc.NumNoiseBins;

            // Second pass excludes Reference, Harmonic, SpurExclude and Remove bands, so their
            // power stays out of the average. SpurInclude, Noise and Custom bins remain in it.
            sb = 0;
            for (i = 0; i < this._calc_bands.Count; ++i)
            {
                if ((_calc_bands[i].Calc == FrequencyBand.Calculation.Reference) ||
                    (_calc_bands[i].Calc == FrequencyBand.Calculation.Harmonic) ||
                    (_calc_bands[i].Calc == FrequencyBand.Calculation.SpurExclude) ||
                    (_calc_bands[i].Calc == FrequencyBand.Calculation.Remove))
                {
                    part_bins[sb] = all_bins[i];
                    sb++;
                }
            }
            // This sb stays unchanged until the SFDR block, so the Noise bands below reuse this
            // exclusion list.
            nc = adianalysis.CalculateNoise(ref dataCopy[0], lo_user, hi_user, ref part_bins[0], sb);
            this._avg_bin_noise = nc.AvgBinNoise;
            // Total noise is the bin count of the first pass times the average of the second. For
            // example, 1000 bins at 1e-6 give 1e-3.
            nc.NumNoiseBins = _num_noise_bins;
            nc.NoisePower = nc.NumNoiseBins * nc.AvgBinNoise;
            // Per-bin noise scaled by bins per Hz. With 1e-6 per bin, 8192 samples and fs 100e6,
            // the result is 8.192e-11.
            this._noise_per_hz = this._avg_bin_noise * szData / fs;

            // Sum the linear powers of all fundamentals (bands with Calculation.Reference), so the
            // carrier reference is the total signal power, e.g. 0.5 and 0.25 give 0.75.
            num_fund = 0;
            psindx = 0.0;
            for (i = 0; i < _calc_bands.Count; ++i)
            {
                if (_calc_bands[i].Calc == FrequencyBand.Calculation.Reference)
                {
                    // Reference powers are measured here and skipped in the loop below, so they
                    // are measured only once.
                    adianalysis.Power(ref dataCopy[0], ref all_bins[i], this._avg_bin_noise);
                    psindx += all_bins[i].Power;
                    num_fund++;
                }
            }
            // With no Reference band the divisor becomes 1, so every "relative to carrier" figure
            // is relative to full scale instead.
            this._dbc = (num_fund > 0);
            if (!this._dbc)
            {
                psindx = 1;
            }

            // Bands are handled in list order. A Noise band placed before a Remove band measures
            // the spectrum before those bins are removed, and a Custom band sees powers only for
            // bands earlier in the list.
            for (i = 0; i < this._calc_bands.Count; ++i)
            {
                if (_calc_bands[i].Calc == FrequencyBand.Calculation.Remove)
                {
                    // Power is taken before removal, so the band still reports what it held.
                    adianalysis.Power(ref dataCopy[0], ref all_bins[i], this._avg_bin_noise);
                    // Zeroing happens in dataCopy, so later CalculateNoise calls no longer see
                    // these bins.
                    adianalysis.RemoveBins(ref dataCopy[0], szData, dataType, ref all_bins[i]);
                }
                else if (_calc_bands[i].Calc == FrequencyBand.Calculation.Noise)
                {
                    // The noise is measured over the band's own bin range, with the same signal
                    // bands excluded as in the average-noise pass.
                    all_bins[i].Power = adianalysis.CalculateNoise(ref dataCopy[0], all_bins[i].LowBin, all_bins[i].HighBin, ref part_bins[0], sb).NoisePower;
                }
                else if (_calc_bands[i].Calc == FrequencyBand.Calculation.Custom)
                {
                    // The expression result is stored as a power and goes through dB conversion
                    // with the rest at the end.
                    all_bins[i].Power = this._eval.Evaluate(this._calc_bands[i].Power);
                }
                else if (_calc_bands[i].Calc != FrequencyBand.Calculation.Reference)
                {
                    // Covers Harmonic, SpurInclude and SpurExclude bands.
                    adianalysis.Power(ref dataCopy[0], ref all_bins[i], this._avg_bin_noise);
                }

                if (!_calc_bands[i].Variable.Equals(String.Empty))
                {
                    // This overwrites the frequency stored earlier under the same name. After this
                    // step the variable holds the band's linear power, which later Custom
                    // expressions read.
                    this._eval.Variables[this._calc_bands[i].Variable] = all_bins[i].Power;
                }
            }

            // SNR is taken against the summed carrier power, or against 1 when no Reference band
            // exists.
            if ((this._standard_calc & StandardCalculations.SNR) != 0)
            {
                this._snr = adianalysis.NcSNR(ref nc, psindx);
                this._snr = Math.dBSq(this._snr);
            }

            if ((this._standard_calc & StandardCalculations.SNRFS) != 0)
            {
                // A reference of 1.0 makes this figure relative to full scale whatever the
                // carriers are.
                this._snr_fs = adianalysis.NcSNR(ref nc, 1.0);
                this._snr_fs = Math.dBSq(this._snr_fs);
            }

            if ((this._standard_calc & StandardCalculations.SFDR) != 0)
            {
                // Harmonic and SpurInclude bands are left searchable, so the SFDR search can find
                // them; they are also checked one by one below.
                sb = 0;
                for (i = 0; i < this._calc_bands.Count; ++i)
                {
                    if ((_calc_bands[i].Calc == FrequencyBand.Calculation.Reference) ||
                        (_calc_bands[i].Calc == FrequencyBand.Calculation.SpurExclude) ||
                        (_calc_bands[i].Calc == FrequencyBand.Calculation.Remove))
                    {
                        part_bins[sb] = all_bins[i];
                        sb++;
                    }
                }

                // Returns a linear ratio of the 1.0 reference over the largest remaining spur.
                this._sfdr = adianalysis.SFDR(ref dataCopy[0], lo_user, hi_user, ref part_bins[0], sb, 1.0, this._avg_bin_noise, 3);
                for (i = 0; i < this._calc_bands.Count; ++i)
                {
                    if ((this._calc_bands[i].Calc == FrequencyBand.Calculation.Harmonic) ||
                        (this._calc_bands[i].Calc == FrequencyBand.Calculation.SpurInclude))
                    {
                        // Keeps the smallest ratio. If the search gave 2000 and a harmonic has
                        // power 0.001, 1/0.001 = 1000 replaces it.
                        if (this._sfdr > (1.0 / all_bins[i].Power))
                        {
                            this._sfdr = (1.0 / all_bins[i].Power);
                        }
                    }
                }
                if (this._dbc)
                {
                    // This equals psindx times the ratio. With carriers summing to 0.75 and a
                    // ratio of 1000, it becomes 750 before the dB conversion.
                    this._sfdr = (psindx / (1.0 / this._sfdr));
                }
                this._sfdr = Math.dBSq(this._sfdr);
            }

            // Reset on every run, so THD is reported only when SINAD is also enabled and a
            // Harmonic band exists.
            this._has_harm = false;
            if ((this._standard_calc & StandardCalculations.SINAD) != 0)
            {
                sb = 0;
                for (i = 0; i < _calc_bands.Count; ++i)
                {
                    if (_calc_bands[i].Calc == FrequencyBand.Calculation.Harmonic)
                    {
                        part_bins[sb] = all_bins[i];
                        sb++;
                    }
                }
                if (sb > 0)
                {
                    this._has_harm = true;
                    // Computed from the harmonic powers before they are divided by the carrier,
                    // since SINAD combines it with psindx.
                    this._thd = adianalysis.THD(ref part_bins[0], sb);
                    this._sinad = adianalysis.NcSINAD(ref nc, psindx, this._thd);
                    this._sinad = Math.dBSq(this._sinad);
                }
            }

            // From here on, harmonic powers are relative to the carrier. For example, 0.00075 over
            // a carrier of 0.75 gives 0.001. THD and reported harmonic powers then read in dBc.
            if (this._dbc)
            {
                for (i = 0; i < _calc_bands.Count; ++i)
                {
                    if (_calc_bands[i].Calc == FrequencyBand.Calculation.Harmonic)
                        all_bins[i].Power /= psindx;
                }
            }

            if (this._has_harm && ((this._standard_calc & StandardCalculations.THD) != 0))
            {
                sb = 0;
                for (i = 0; i < this._calc_bands.Count; ++i)
                {
                    if (this._calc_bands[i].Calc == FrequencyBand.Calculation.Harmonic)
                    {
                        part_bins[sb] = all_bins[i];
                        sb++;
                    }
                }

                // Recomputed from the divided powers and overwrites the value used for SINAD.
                this._thd = adianalysis.THD(ref part_bins[0], sb);
                this._thd = Math.dBSq(this._thd);
            }

            // Every band's power, Custom results included, is converted to dB. Its BinGroup is
            // stored on the band for plotting and reporting.
            for (i = 0; i < this._calc_bands.Count; ++i)
            {
                all_bins[i].Power = Math.dBSq(all_bins[i].Power);
                this._calc_bands[i].Bins = all_bins[i];
            }

            // These two fields are linear until this point, so they must be converted last.
            _avg_bin_noise = Math.dBSq(this._avg_bin_noise);
            _noise_per_hz = Math.dBSq(this._noise_per_hz);
            
            return true;
        }

        /// <summary>
        /// Plots the whole spectrum from Data, not from the copy that Analyze edits, so removed
        /// bins still show.
        /// </summary>
        [CLSCompliant(false)]
        protected override void SetPanelData(BlockGraphCtls.PanelData panel_data)
        {
            Int32 buff_len = Data.Length;
            Double[] data_buff;
            Array data_array;
            Double fs = SampleFreq;
            Int32 dataType = System.Math.Abs(Convert.ToInt32(Complex));
            // One more than the limit bin, so the limit bin itself is included.
            Int32 result_array_size = adianalysis.LimitBin(dataType, buff_len, buff_len) + 1;
            Double xo, dx;

            data_buff = new double[result_array_size];
            // X origin and step come from bins 0 and 1, so the x axis is linear in frequency.
            xo = adianalysis.BinToFrequency(dataType, 0, buff_len, fs);
            dx = adianalysis.BinToFrequency(dataType, 1, buff_len, fs) - xo; 
            // Converts the first result_array_size values of Data to dB into the buffer.
            adianalysis.dB2(ref data_buff[0], ref Data[0], result_array_size);
            data_array = data_buff;

            panel_data.CreateIntervalData(xo, dx, ref data_array, data_array.Length,
                    BlockGraphCtls.GraphDataTypeConstants.gdtLine, -1, "", true, 255, false, 255, 1,
                    VBRUN.DrawStyleConstants.vbSolid, VBRUN.DrawModeConstants.vbCopyPen);
        }

        /// <summary>
        /// Draws the ABN line and one marker per band. It reads _calc_bands, which only a
        /// successful Analyze assigns, so it must run after Analyze.
        /// </summary>
        [CLSCompliant(false)]
        public override void SetHelperData(BlockGraphCtls.PanelData panel_data)
        {
            Int32 buff_len = Data.Length;
            int i;
            Double fs = SampleFreq;
            Int32 dataType = System.Math.Abs(Convert.ToInt32(Complex));
            Double x_min, x_max;

            // Same x span as SetBounds, so the ABN line runs across the whole plot.
            x_min = adianalysis.BinToFrequency(dataType, 0, buff_len, fs);
            x_max = adianalysis.BinToFrequency(dataType, adianalysis.LimitBin(dataType, buff_len, buff_len), buff_len, fs);

            // _avg_bin_noise is already in dB after Analyze, matching the y axis.
            if ((this._standard_calc & StandardCalculations.ABN) != 0)
            {
                BlockGraphCtls.GraphShapeTypeConstants line_shape = BlockGraphCtls.GraphShapeTypeConstants.gstLine;
                panel_data.CreateShape(ref line_shape, ref x_min, ref this._avg_bin_noise, ref x_max, ref this._avg_bin_noise,
                    -1, "", 255, false, 255, true, 2, VBRUN.DrawStyleConstants.vbSolid, VBRUN.DrawModeConstants.vbCopyPen);
            }

            // Bands with ShowPlot off, and Custom bands, which have no spectral location, are
            // skipped.
            for (i = 0; i < _calc_bands.Count; ++i)
            {
                FrequencyBand band;
                BinGroup bins;
                Double pow_data, start, end;
                String symbol = String.Empty;                

                band = _calc_bands[i];
                if (!band.ShowPlot)
                    continue;
                if (band.Calc == FrequencyBand.Calculation.Custom)
                    continue;

                bins = band.Bins;
                symbol = band.Symbol;
                // Sums the original Data over the band's bins, so a Remove band shows its level
                // before removal.
                pow_data = adianalysis.dB2(adianalysis.Sum(ref Data[0], bins.LowBin, bins.HighBin));
                start = adianalysis.BinToFrequency(dataType, bins.LowBin, buff_len, fs);
                end = adianalysis.BinToFrequency(dataType, bins.HighBin, buff_len, fs);

                // A Noise band is drawn as two dotted vertical edges spanning the plot's -150 to
                // 10 dB range.
                if (band.Calc == FrequencyBand.Calculation.Noise)
                {
                    Double noise_top, noise_bottom;
                    BlockGraphCtls.GraphShapeTypeConstants shape_type = BlockGraphCtls.GraphShapeTypeConstants.gstLine;

                    noise_bottom = -150.0;
                    noise_top = 10.0;
                    panel_data.CreateShape(ref shape_type, ref start, ref noise_bottom, ref start, ref noise_top,
                        -1, "", 255, false, 255, true, 1, VBRUN.DrawStyleConstants.vbDot, VBRUN.DrawModeConstants.vbCopyPen);
                    panel_data.CreateShape(ref shape_type, ref end, ref noise_bottom, ref end, ref noise_top,
                        -1, "", 255, false, 255, true, 1, VBRUN.DrawStyleConstants.vbDot, VBRUN.DrawModeConstants.vbCopyPen);
                }
                else
                {
                    // Other bands get a filled rectangle from the bottom of the plot up to their
                    // summed power.
                    Double shape_bottom = -150.0;
                    BlockGraphCtls.GraphShapeTypeConstants shape_type = BlockGraphCtls.GraphShapeTypeConstants.gstRectangle;
                    panel_data.CreateShape(ref shape_type, ref start, ref shape_bottom, ref end, ref pow_data,
                        -1, "", 255, true, 255, true, 1, VBRUN.DrawStyleConstants.vbSolid, VBRUN.DrawModeConstants.vbMaskPen);
                }

                // The label sits at the band's located frequency and power height.
                if (!band.Symbol.Equals(String.Empty))
                {
                    panel_data.CreateLabel(ref bins.Frequency, ref pow_data, ref symbol, -1, "", 0, true);
                }
            }
        }

        /// <summary>
        /// The y range of -150 to 10 dB matches the fixed heights that SetHelperData uses for its
        /// shapes.
        /// </summary>
        [CLSCompliant(false)]
        protected override void SetBounds(BlockGraphCtls.GraphBounds graph_bounds)
        {
            Int32 bufferLength = Data.Length;
            Double fs = SampleFreq;
            Int32 dataType = System.Math.Abs(Convert.ToInt32(Complex));

            graph_bounds.XMin = adianalysis.BinToFrequency(dataType, 0, bufferLength, fs);
            graph_bounds.XMax = adianalysis.BinToFrequency(dataType, adianalysis.LimitBin(dataType, bufferLength, bufferLength), bufferLength, fs);
            graph_bounds.YMin = -150.0;
            graph_bounds.YMax = 10.0;
        }

        /// <summary>
        /// X is a linear frequency axis in Hz with prefixed values; Y is linear amplitude in dB.
        /// </summary>
        public override void UpdateAxes(BlockGraphCtls.Axis XAxis, BlockGraphCtls.Axis YAxis, BlockGraphCtls.GraphBounds Bounds)
        {
            XAxis.AxisType = BlockGraphCtls.GraphAxisTypeConstants.gatLinear;
            XAxis.Format.ValueFormat = BlockGraphCtls.GraphAxisValueFormatConstants.gavPrefix;
            XAxis.Format.Origin = 0.0;
            XAxis.Format.ValuePrecision = 3;
            XAxis.Format.Units = "Hz";
            XAxis.Format.Name = "Frequency";

            YAxis.AxisType = BlockGraphCtls.GraphAxisTypeConstants.gatLinear;
            YAxis.Format.ValueFormat = BlockGraphCtls.GraphAxisValueFormatConstants.gavNormal;
            YAxis.Format.Origin = 0.0;
            YAxis.Format.ValuePrecision = 3;
            YAxis.Format.Units = "dB";
            YAxis.Format.Name = "Amplitude";
        }

        /// <summary>
        /// Needs Analyze to have filled _calc_bands. Each figure is added only when its flag is
        /// set, with units following _dbc.
        /// </summary>
        protected override void AddKeyValuePairs(KeyValueCollection KeyValuePairs)
        {
            base.AddKeyValuePairs(KeyValuePairs);
            Boolean dbc;
            String sdbc;

            // SNR is shown only when a Reference band exists, since without one it would match
            // SNRFS.
            if (((this._standard_calc & StandardCalculations.SNR) != 0) && this._dbc)
            {
                KeyValuePairs.Add(new KeyValueUnit("SNR", this.Round(this._snr).ToString(), "dB"));
            }

            // Always relative to full scale, so it does not depend on _dbc.
            if ((this._standard_calc & StandardCalculations.SNRFS) != 0)
            {
                KeyValuePairs.Add(new KeyValueUnit("SNRFS", Round(this._snr_fs).ToString(), "dB"));
            }

            dbc = this._dbc;
            // _has_harm is true only after a SINAD calculation found Harmonic bands.
            if (this._has_harm && ((this._standard_calc & StandardCalculations.SINAD) != 0))
            {
                sdbc = (dbc ? "dBc" : "dBFS");
                KeyValuePairs.Add(new KeyValueUnit("SINAD", Round(this._sinad).ToString(), sdbc));
            }

            // Bands with ShowResult off are skipped. Frequencies are shown in MHz and powers in dB
            // as converted by Analyze.
            foreach(FrequencyBand band in this._calc_bands)
            {
                if (!band.ShowResult)
                    continue;

                BinGroup bin = band.Bins;
                switch (band.Calc)
                {
                    // Harmonics were divided by the carrier when one exists, so their unit follows
                    // _dbc.
                    case FrequencyBand.Calculation.Harmonic:
                        sdbc = (dbc ? "dBc" : "dBFS");
                        KeyValuePairs.Add(new KeyValueUnit(band.Name + " Power", Round(bin.Power).ToString(), sdbc));
                        break;

                    case FrequencyBand.Calculation.Noise:
                        KeyValuePairs.Add(new KeyValueUnit(band.Name + " Power", Round(bin.Power).ToString(), "dBFS"));
                        break;

                    // Reference powers were never divided by the carrier, so they stay in dBFS.
                    case FrequencyBand.Calculation.Reference:
                        KeyValuePairs.Add(new KeyValueUnit(band.Name + " Frequency", Round(bin.Frequency / (Double)Constants.FreqUnits.MHz).ToString(), "MHz"));
                        KeyValuePairs.Add(new KeyValueUnit(band.Name + " Power", Round(bin.Power).ToString(), "dBFS"));
                        // An inclusive bin count; for example, LowBin 100 and HighBin 120 give 21.
                        KeyValuePairs.Add(new KeyValuePair(band.Name + " Bins", Convert.ToString(bin.HighBin - bin.LowBin + 1)));
                        break;

                    case FrequencyBand.Calculation.Custom:
                        KeyValuePairs.Add(new KeyValueUnit(band.Name, Round(bin.Power).ToString(), "dB"));
                        break;

                    // SpurInclude, SpurExclude and Remove bands.
                    default:
                        KeyValuePairs.Add(new KeyValueUnit(band.Name + " Frequency", Round(bin.Frequency / (Double)Constants.FreqUnits.MHz).ToString(), "MHz"));
                        KeyValuePairs.Add(new KeyValueUnit(band.Name + " Power", Round(bin.Power).ToString(), "dBFS"));
                        break;
                }
            }

            // Noise / Hz and Average Bin Noise were both converted to dB at the end of Analyze.
            if ((this._standard_calc & StandardCalculations.NPH) != 0)
            {
                KeyValuePairs.Add(new KeyValueUnit("Noise / Hz", Round(this._noise_per_hz).ToString(), "dBFS / Hz"));
            }

            if ((this._standard_calc & StandardCalculations.ABN) != 0)
            {
                KeyValuePairs.Add(new KeyValueUnit("Average Bin Noise", Round(this._avg_bin_noise).ToString(), "dBFS"));
            }

            if ((this._standard_calc & StandardCalculations.THD) != 0 && this._has_harm)
            {
                sdbc = (dbc ? "dBc" : "dBFS");
                KeyValuePairs.Add(new KeyValueUnit("THD", Round(this._thd).ToString(), sdbc));
            }

            if ((this._standard_calc & StandardCalculations.SFDR) != 0)
            {
                sdbc = (dbc ? "dBc" : "dBFS");
                KeyValuePairs.Add(new KeyValueUnit("SFDR", Round(this._sfdr).ToString(), sdbc));
            }
        }

        /// <summary>
        /// Returns false if any step outside the per-band checks throws. Settings already applied
        /// before the failure stay applied.
        /// </summary>
        protected override bool Load(XmlDocument doc, XmlElement node)
        {
            Boolean enable_calculation = false;

            // fs is a placeholder of 1.0, so band expressions can be test-evaluated without real
            // data.
            this._eval.Variables.Clear();
            this._eval.Variables.Add("fs", 1.0);

            try
            {
                XmlElement calcs = node["calculations"];
                if (calcs != null)
                {
                    // Each attribute must be present and read as true or false. Convert.ToBoolean
                    // throws on the empty string GetAttribute returns for a missing attribute, and
                    // Load then returns false.
                    this._standard_calc = 0;

                    if (Convert.ToBoolean(calcs.GetAttribute("abn"))) this._standard_calc |= StandardCalculations.ABN;
                    if (Convert.ToBoolean(calcs.GetAttribute("nph"))) this._standard_calc |= StandardCalculations.NPH;
                    if (Convert.ToBoolean(calcs.GetAttribute("snr"))) this._standard_calc |= StandardCalculations.SNR;
                    if (Convert.ToBoolean(calcs.GetAttribute("snr_fs"))) this._standard_calc |= StandardCalculations.SNRFS;
                    if (Convert.ToBoolean(calcs.GetAttribute("sfdr"))) this._standard_calc |= StandardCalculations.SFDR;
                    if (Convert.ToBoolean(calcs.GetAttribute("thd"))) this._standard_calc |= StandardCalculations.THD;
                    if (Convert.ToBoolean(calcs.GetAttribute("sinad"))) this._standard_calc |= StandardCalculations.SINAD;
                }

                XmlElement calc = node["advanced"];
                if (calc != null)
                {
                    String calc_type = calc.GetAttribute("name");

                    // The enabled state is applied even when no calculator matches the saved name,
                    // which keeps the current index.
                    this._calc_enable = Convert.ToBoolean(calc.GetAttribute("enabled"));
                    if (this._calc_enable)
                    {
                        enable_calculation = true;
                    }

                    // The saved name selects a calculator, and its own XML settings are applied.
                    for(int i = 0; i < this._calc_list.Count; ++i)
                    {
                        if (calc_type == this._calc_list[i].Name)
                        {
                            try
                            {
                                // The index is set before FromXmlNode, so a calculator whose
                                // settings fail to parse is still selected.
                                this._calc_index = i;

                                this._calc_list[i].FromXmlNode(doc, calc);
                                break;
                            }
                            catch(Exception)
                            {
                                break;
                            }
                        }
                    }
                }

                // A missing freq_bands element throws here and makes Load return false.
                XmlNodeList band_nodes = node["freq_bands"].GetElementsByTagName("freq_band");
                this._user_bands.Clear();
                foreach(XmlElement band_node in band_nodes)
                {
                    FrequencyBand band;
                    
                    band = new FrequencyBand();
                    if (band.FromXmlNode(doc, band_node))
                    {
                        try
                        {
                            // Each band's expressions are test-evaluated with the variables of
                            // earlier bands set to 1.0. A band that uses a later band's variable,
                            // or fails to parse, is silently dropped.
                            if (band.Method == FrequencyBand.LocateMethod.Frequency)
                                this._eval.Evaluate(band.Frequency);
                            
                            if (band.Calc == FrequencyBand.Calculation.Custom)
                                this._eval.Evaluate(band.Power);
                            
                            this._eval.Evaluate(band.SingleSideBand);
                            
                            // The placeholder variable lets later bands refer to this one during
                            // the test evaluation.
                            if (!band.Variable.Equals(String.Empty))
                            {
                                this._eval.Variables.Add(band.Variable, 1.0);
                            }

                            // Only bands that pass every check are kept, in their saved order.
                            _user_bands.Add(band);
                        }
                        catch(Exception)
                        {
                        }
                    }
                }

                // Fires only when the loaded calculator is enabled, even if the selected index
                // changed while disabled.
                if (enable_calculation)
                {
                    OnCalculatorChanged(new EventArgs());
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the same element and attribute names that Load reads, and saves the user bands,
        /// not the computed _calc_bands.
        /// </summary>
        protected override bool Save(XmlDocument doc, XmlElement node)
        {
            XmlElement calcs = doc.CreateElement("calculations");
            XmlElement calc = doc.CreateElement("advanced");
            XmlElement bands = doc.CreateElement("freq_bands");

            FrequencyBandCalculator fbc = this._calc_list[_calc_index];

            // Boolean strings such as "True" and "False" are what Convert.ToBoolean reads back in
            // Load.
            calcs.SetAttribute("abn", Convert.ToString((this._standard_calc & StandardCalculations.ABN) != 0));
            calcs.SetAttribute("nph", Convert.ToString((this._standard_calc & StandardCalculations.NPH) != 0));
            calcs.SetAttribute("snr", Convert.ToString((this._standard_calc & StandardCalculations.SNR) != 0));
            calcs.SetAttribute("snr_fs", Convert.ToString((this._standard_calc & StandardCalculations.SNRFS) != 0));
            calcs.SetAttribute("sfdr", Convert.ToString((this._standard_calc & StandardCalculations.SFDR) != 0));
            calcs.SetAttribute("thd", Convert.ToString((this._standard_calc & StandardCalculations.THD) != 0));
            calcs.SetAttribute("sinad", Convert.ToString((this._standard_calc & StandardCalculations.SINAD) != 0));

            // The selected calculator's name and settings are saved even while it is disabled.
            calc.SetAttribute("name", fbc.Name);
            calc.SetAttribute("enabled", this._calc_enable.ToString());
            fbc.ToXmlNode(doc, calc);

            foreach (FrequencyBand band in _user_bands)
            {
                XmlElement band_node = doc.CreateElement("freq_band");
                band.ToXmlNode(doc, band_node);

                bands.AppendChild(band_node);
            }

            node.AppendChild(calcs);
            node.AppendChild(calc);
            node.AppendChild(bands);

            return true;
        }

        /// <summary>
        /// Only one form exists at a time; a second call brings the open form to the front.
        /// </summary>
        public override void ShowSettings()
        {
            // The handlers are attached before Show so the form can ask for the current settings
            // while it loads.
            if (_frm_settings == null)
            {
                _frm_settings = new frmFFTSettings();
                _frm_settings.LoadingSettings += new System.ComponentModel.CancelEventHandler(this._frm_settings_LoadingSettings);
                _frm_settings.ValidatingSettings += new System.ComponentModel.CancelEventHandler(this._frm_settings_ValidatingSettings);
                _frm_settings.Closed += new System.EventHandler(this._frm_settings_Closed);
                _frm_settings.Show();
            }
            else
            {
                _frm_settings.Activate();
            }
        }

        /// <summary>
        /// Closing raises Closed, whose handler disposes the form and clears the field.
        /// </summary>
        public override void HideSettings()
        {
            if (_frm_settings != null)
            {
                _frm_settings.Close();
            }
        }

        /// <summary>
        /// Copies the current settings into the form. Bands are cloned, so edits in the form change
        /// nothing until validation succeeds.
        /// </summary>
        private void _frm_settings_LoadingSettings(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            _frm_settings.chkABN.Checked = (this._standard_calc & StandardCalculations.ABN) != 0;
            _frm_settings.chkNPH.Checked = (this._standard_calc & StandardCalculations.NPH) != 0;
            _frm_settings.chkSNR.Checked = (this._standard_calc & StandardCalculations.SNR) != 0;
            _frm_settings.chkSNRFS.Checked = (this._standard_calc & StandardCalculations.SNRFS) != 0;
            _frm_settings.chkSFDR.Checked = (this._standard_calc & StandardCalculations.SFDR) != 0;
            _frm_settings.chkTHD.Checked = (this._standard_calc & StandardCalculations.THD) != 0;
            _frm_settings.chkSINAD.Checked = (this._standard_calc & StandardCalculations.SINAD) != 0;

            // The preset is shown as its enum index in the combo box.
            _frm_settings.cmbPreset.SelectedIndex = (Int32)this._preset_value;

            _frm_settings.CalcEnable = this._calc_enable;
            // The form gets the same list object, not a copy.
            _frm_settings.CalcList = this._calc_list;
            _frm_settings.CalcIndex = this._calc_index;

            foreach (FrequencyBand band in _user_bands)
            {
                _frm_settings.UserBands.Add((FrequencyBand)band.Clone());
            }
        }

        /// <summary>
        /// Cancels closing and shows the error when any band expression fails.
        /// NotifySettingsChanged runs afterwards either way.
        /// </summary>
        private void _frm_settings_ValidatingSettings(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                Boolean change_occurred = false; 
                // The calculator enabled state and index are applied before the bands are checked,
                // so they stay changed even if validation cancels.
                if (this._calc_enable != _frm_settings.CalcEnable)
                {
                    this._calc_enable = _frm_settings.CalcEnable;
                    change_occurred = true;
                }

                if (this._calc_index != _frm_settings.CalcIndex)
                {
                    this._calc_index = _frm_settings.CalcIndex;
                    change_occurred = true;
                }

                // The expressions are checked with fs and every earlier band variable set to 1.0,
                // as in Load. A band that uses a later variable throws and cancels the whole
                // change.
                this._eval.Variables.Clear();
                this._eval.Variables.Add("fs", 1.0);
                foreach (FrequencyBand band in _frm_settings.UserBands)
                {
                    if (band.Method == FrequencyBand.LocateMethod.Frequency)
                    {
                        _eval.Evaluate(band.Frequency);
                    }

                    _eval.Evaluate(band.SingleSideBand);

                    if (band.Calc == FrequencyBand.Calculation.Custom)
                    {
                        _eval.Evaluate(band.Power);
                    }

                    if (!band.Variable.Equals(String.Empty))
                    {
                        _eval.Variables.Add(band.Variable, 1.0);
                    }
                }

                // The bands are replaced only after every expression has evaluated, so a failed
                // check leaves _user_bands unchanged.
                this._user_bands.Clear();
                foreach (FrequencyBand band in _frm_settings.UserBands)
                {
                    this._user_bands.Add((FrequencyBand)band.Clone());
                }

                // The flags are rebuilt from the check boxes, replacing the previous set.
                _standard_calc = 0x0;
                if (_frm_settings.chkABN.Checked) this._standard_calc |= StandardCalculations.ABN;
                if (_frm_settings.chkNPH.Checked) this._standard_calc |= StandardCalculations.NPH;
                if (_frm_settings.chkSNR.Checked) this._standard_calc |= StandardCalculations.SNR;
                if (_frm_settings.chkSNRFS.Checked) this._standard_calc |= StandardCalculations.SNRFS;
                if (_frm_settings.chkSFDR.Checked) this._standard_calc |= StandardCalculations.SFDR;
                if (_frm_settings.chkTHD.Checked) this._standard_calc |= StandardCalculations.THD;
                if (_frm_settings.chkSINAD.Checked) this._standard_calc |= StandardCalculations.SINAD;

                // The combo index maps straight onto the Presets values, so their order must
                // match. A changed preset replaces the bands and calculations with its own.
                if (this._preset_value != (Presets)_frm_settings.cmbPreset.SelectedIndex)
                    SelectPreset((Presets)_frm_settings.cmbPreset.SelectedIndex);

                // Only calculator changes raise the event; band and flag edits reach listeners
                // through NotifySettingsChanged.
                if (change_occurred)
                {
                    OnCalculatorChanged(new EventArgs());
                }
            }
            catch (Exception ex)
            {
                // The message shows the evaluator's exception text, titled with the form caption.
                MessageBox.Show(ex.Message, _frm_settings.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }

            // This call runs after both success and a cancelled validation.
            NotifySettingsChanged();
        }

        /// <summary>
        /// Disposing and clearing lets the next ShowSettings build a new form.
        /// </summary>
        private void _frm_settings_Closed(Object sender, System.EventArgs e)
        {
            _frm_settings.Dispose();
            _frm_settings = null;
        }

        /// <summary>
        /// Replaces all user bands and the calculation flags with the preset's own set; an unknown
        /// value leaves the band list empty.
        /// </summary>
        private void _SelectPreset(Presets value)
        {
            _preset_value = value;
            _user_bands.Clear();
            switch (this._preset_value)
            {
                case Presets.SingleTone:
                    {
                        // SingleTone enables every standard figure.
                        this._standard_calc = StandardCalculations.All;

                        // A DC band at frequency 0, 6 bins wide, kept out of SFDR searches.
                        _user_bands.Add(new FrequencyBand("DC", "", "0", "6", FrequencyBand.Units.Bins,
                            FrequencyBand.Calculation.SpurExclude, "", FrequencyBand.LocateMethod.Frequency, ""));
                        // The fundamental is located by NextMaxPower and published as "fund",
                        // which the harmonics then use.
                        _user_bands.Add(new FrequencyBand("Fund", "", "", "10", FrequencyBand.Units.Bins,
                            FrequencyBand.Calculation.Reference, "", FrequencyBand.LocateMethod.NextMaxPower, "fund"));
                        for (int k = 2; k <= 6; ++k)
                        {
                            String s = k.ToString();
                            // Harmonics 2 to 6 sit at k times fund, each 3 bins wide, and count
                            // toward THD.
                            _user_bands.Add(new FrequencyBand("Harm " + s, s, s + " * fund", "3", FrequencyBand.Units.Bins,
                                FrequencyBand.Calculation.Harmonic, "", FrequencyBand.LocateMethod.Frequency, ""));
                        }
                        // The strongest remaining spur, which takes part in SFDR.
                        _user_bands.Add(new FrequencyBand("Worst Other", "+", "", "3", FrequencyBand.Units.Bins,
                            FrequencyBand.Calculation.SpurInclude, "", FrequencyBand.LocateMethod.NextMaxPower, ""));
                        break;
                    }

                case Presets.TwoTone:
                    {
                        // TwoTone reports only ABN, NPH and SFDR, so no SNR, THD or SINAD is
                        // computed.
                        this._standard_calc = StandardCalculations.ABN | StandardCalculations.NPH | 
                            StandardCalculations.SFDR;

                        _user_bands.Add(new FrequencyBand("DC", "", "0", "6", FrequencyBand.Units.Bins,
                            FrequencyBand.Calculation.SpurExclude, "", FrequencyBand.LocateMethod.Frequency, ""));
                        // Only the first tone is a Reference, so dBc figures are relative to f1
                        // alone.
                        _user_bands.Add(new FrequencyBand("Fund 1", "", "", "10", FrequencyBand.Units.Bins,
                            FrequencyBand.Calculation.Reference, "", FrequencyBand.LocateMethod.NextMaxPower, "f1"));
                        // The second tone is excluded from SFDR but is not a carrier; it publishes
                        // "f2" for the products below.
                        _user_bands.Add(new FrequencyBand("Fund 2", "", "", "10", FrequencyBand.Units.Bins,
                            FrequencyBand.Calculation.SpurExclude, "", FrequencyBand.LocateMethod.NextMaxPower, "f2"));
                        for (int k = 2; k <= 6; ++k)
                        {
                            String s = k.ToString();
                            // Harmonics 2 to 6 of each tone are treated as Harmonic bands.
                            _user_bands.Add(new FrequencyBand("", "", s + " * f1", "3", FrequencyBand.Units.Bins,
                                FrequencyBand.Calculation.Harmonic, "", FrequencyBand.LocateMethod.Frequency, ""));
                        }
                        for (int k = 2; k <= 6; ++k)
                        {
                            String s = k.ToString();
                            _user_bands.Add(new FrequencyBand("", "", s + " * f2", "3", FrequencyBand.Units.Bins,
                                FrequencyBand.Calculation.Harmonic, "", FrequencyBand.LocateMethod.Frequency, ""));
                        }

                        // Second- and third-order intermodulation products use both tone
                        // variables, so they must follow the two tone bands.
                        _user_bands.Add(new FrequencyBand("F1 + F2", "F1 + F2", "f1 + f2", "3", FrequencyBand.Units.Bins,
                            FrequencyBand.Calculation.Harmonic, "", FrequencyBand.LocateMethod.Frequency, ""));
                        _user_bands.Add(new FrequencyBand("F2 - F1", "F2 - F1", "f2 - f1", "3", FrequencyBand.Units.Bins,
                            FrequencyBand.Calculation.Harmonic, "", FrequencyBand.LocateMethod.Frequency, ""));
                        _user_bands.Add(new FrequencyBand("2F1 - F2", "2F1 - F2", "2 * f1 - f2", "3", FrequencyBand.Units.Bins,
                            FrequencyBand.Calculation.Harmonic, "", FrequencyBand.LocateMethod.Frequency, ""));
                        _user_bands.Add(new FrequencyBand("2F1 + F2", "2F1 + F2", "2 * f1 + f2", "3", FrequencyBand.Units.Bins,
                            FrequencyBand.Calculation.Harmonic, "", FrequencyBand.LocateMethod.Frequency, ""));
                        _user_bands.Add(new FrequencyBand("2F2 - F1", "2F2 - F1", "2 * f2 - f1", "3", FrequencyBand.Units.Bins,
                            FrequencyBand.Calculation.Harmonic, "", FrequencyBand.LocateMethod.Frequency, ""));
                        _user_bands.Add(new FrequencyBand("2F2 + F1", "2F2 + F1", "2 * f2 + f1", "3", FrequencyBand.Units.Bins,
                            FrequencyBand.Calculation.Harmonic, "", FrequencyBand.LocateMethod.Frequency, ""));

                        _user_bands.Add(new FrequencyBand("Worst Other", "+", "", "3", FrequencyBand.Units.Bins,
                            FrequencyBand.Calculation.SpurInclude, "", FrequencyBand.LocateMethod.NextMaxPower, ""));
                        break;
                    }

                case Presets.DAC:
                    {
                        // DAC reports noise and SNR figures only, with no SFDR or distortion
                        // figures.
                        this._standard_calc = StandardCalculations.ABN | StandardCalculations.NPH | 
                            StandardCalculations.SNR | StandardCalculations.SNRFS;

                        for(int k = 1; k <= 3; ++k)
                        {
                            // Three tones at 145 + 5k MHz, that is 150, 155 and 160, each 2.5 MHz
                            // wide and each a Reference, so their powers are summed into the
                            // carrier.
                            _user_bands.Add(new FrequencyBand("Tone " + k, "t" + k, Convert.ToString(145 + (k*5)), "2.5", 
                                FrequencyBand.Units.MHz, FrequencyBand.Calculation.Reference, "", 
                                FrequencyBand.LocateMethod.Frequency, "f" + k));
                        }

                        // Two worst-spur searches, each 1 bin wide.
                        for (int k = 1; k <= 2; ++k)
                        {
                            _user_bands.Add(new FrequencyBand("Spur " + k, "s" + k, "", "1", FrequencyBand.Units.Bins,
                                FrequencyBand.Calculation.SpurInclude, "", FrequencyBand.LocateMethod.NextMaxPower, ""));
                        }

                        // The lower adjacent channel lies one spacing below f1: 150 - (155 - 150)
                        // = 145 MHz.
                        _user_bands.Add(new FrequencyBand("ACLR-", "a-", "f1 - (f2 - f1)", "2.5", FrequencyBand.Units.MHz,
                            FrequencyBand.Calculation.SpurInclude, "", FrequencyBand.LocateMethod.Frequency, ""));
                        // The upper adjacent channel lies one spacing above f3: 160 + (160 - 155)
                        // = 165 MHz.
                        _user_bands.Add(new FrequencyBand("ACLR+", "a+", "f3 + (f3 - f2)", "2.5", FrequencyBand.Units.MHz,
                            FrequencyBand.Calculation.SpurInclude, "", FrequencyBand.LocateMethod.Frequency, ""));
                        break;
                    }

                default:
                    break;
            }
        }
        #endregion // Private Methods
    }
}
