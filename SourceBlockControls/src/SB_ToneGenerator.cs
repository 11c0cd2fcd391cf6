/*
 * Implements a source block that keeps a user-edited list of CW tones plus sample rate, sample
 * count and output options, and turns the enabled tones into a sampled waveform. Edits in the
 * controls go through Validating and CheckedChanged handlers, which push the sample rate and count
 * into every tone and rebind the grid (_RefreshToneList), then call NotifyDataChange.
 * OnDataChanged then copies the control values into cached fields through _SetValues. _CheckSetup
 * uses those cached fields to decide readiness and the waveform type, and ProcessData uses them to
 * generate the signal. Output 0 is the waveform and any other index is a clone of the tone list.
 * Scriptable members marshal onto the UI thread, and the configuration round-trips through an XML
 * "settings" element and a "ToneList" element; the loader also accepts an older layout with one
 * element per value.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using BaseBlockControls;
using WireDataTypes;
using RALDAREN;
using RALDAREN.Signal;
using RALDAREN.Scripting;
namespace SourceBlockControls
{
    [DisplayInfo("Tone Generator", "Generates a waveform with user-specified tone(s).", "Sources")]
    public class SB_ToneGenerator : SourceBlock
    {
        /// <summary>
        /// Sample counts offered in the combo run from 2^10 to 2^22; scripted, typed or loaded
        /// counts are clamped to the range 1 to 2^22.
        /// </summary>
        private const int SAMPLE_MIN_POW = 10;
        private const int SAMPLE_MAX_POW = 22;

        /// <summary>
        /// Output 0 data. _CheckSetup replaces this object with a real or complex waveform to match
        /// _complex, so callers holding an old reference keep the old instance.
        /// </summary>
        private WD_Samples mWaveOut;
        private WD_CWTone_List mToneList;

        /// <summary>
        /// Result of the last _CheckSetup run, read by CheckSetup after its Invoke returns.
        /// </summary>
        private bool _checked;
        /// <summary>
        /// False during construction and while OnLoadConfig runs; OnSaveConfig writes nothing until
        /// it is true.
        /// </summary>
        private bool _loaded;

        /// <summary>
        /// Last row requested through _SetRowIndex. It is kept even when the grid has no window
        /// yet, so _Refresh can reapply it later.
        /// </summary>
        private int _tone_index;
        private int _num_samples;

        /// <summary>
        /// _fs (Hz), _amp, _num_samples and the three flags are snapshots taken by _SetValues, and
        /// _CheckSetup and ProcessData read only these snapshots, never the live controls.
        /// </summary>
        private double _fs;
        private double _amp;

        private bool _complex;
        private bool _normalize;
        private bool _non_int_cycles;

        /// <summary>
        /// Cached delegate that CheckSetup hands to Invoke, so _CheckSetup always runs on the
        /// control's thread.
        /// </summary>
        private MethodInvoker _CallCheckSetup;

        private System.ComponentModel.Container components;
        internal System.Windows.Forms.DataGrid dgTones;
        internal System.Windows.Forms.Button btnAdd;
        internal System.Windows.Forms.Button btnRemove;
        internal System.Windows.Forms.Panel pnlTones;
        internal System.Windows.Forms.GroupBox gbTones;
        internal System.Windows.Forms.Label lblToneIndex;
        internal System.Windows.Forms.TextBox txtAmp;
        internal System.Windows.Forms.TextBox txtFSamp;
        internal System.Windows.Forms.Label lblFSamp;
        internal System.Windows.Forms.Label lblSamples;
        internal System.Windows.Forms.ComboBox cmbSamples;
        internal System.Windows.Forms.CheckBox chkComplex;
        internal System.Windows.Forms.CheckBox chkNonIntCycles;
        internal System.Windows.Forms.CheckBox chkAmp;

        #region Inherited Form Constructor
        //**********************************************************
        //Function: Constructor
        //Description: creates a new tone generator
        //**********************************************************
        public SB_ToneGenerator()
        {
          // The delegate is created before InitializeComponent so it exists before any control
          // event can fire.
          _CallCheckSetup = new MethodInvoker(_CheckSetup);
          InitializeComponent();

          // The waveform's SampleFreq seeds the sample-frequency box, and the combo is then filled
          // with every power of two and set to 1024.
          mWaveOut = new WD_WaveformReal(100);
          txtFSamp.Text = mWaveOut.SampleFreq.ToString();
          txtAmp.Text = "0";
          chkAmp.Checked = true;
          chkNonIntCycles.Checked = false;
          chkComplex.Checked = false;
          SetupCombo(cmbSamples, Convert.ToInt32(Math.Pow(2, SAMPLE_MIN_POW)), SAMPLE_MIN_POW, SAMPLE_MAX_POW, true);

          mToneList = new WD_CWTone_List(true);
          dgTones.TableStyles.Clear();
          dgTones.TableStyles.Add(mToneList.GetTableStyle());

          // The default tone uses frequency 10, amplitude 0 and phase 0. Its sample count is
          // parsed from the combo item that was just selected.
          AddTone(new WD_CWTone(mWaveOut.SampleFreq, 10, 0, 0, Convert.ToInt32(Microsoft.VisualBasic.Conversion.Int(Microsoft.VisualBasic.Conversion.Val(cmbSamples.SelectedItem)))));
          // Mono's bool column starts as if row 0 were in an edit left unchecked, and paints and commits that until an edit ends.
          dgTones.EndEdit(dgTones.TableStyles[0].GridColumnStyles["Enabled"], 0, true);

          // _SetValues parses txtAmp, txtFSamp and the combo selection, so it must run after all
          // three have been filled above.
          _SetValues();
          _SetEnables();
          _loaded = true;
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Disposes the designer container when called with disposing true, then lets the base
        /// class release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
          if (disposing)
          {
            if (components != null)
            {
              components.Dispose();
            }
          }
          base.Dispose(disposing);
        }

        #region InitializeComponent
        //**********************************************************
        //Function: InitializeComponent
        //Description: Required method for Designer support - do not modify
        //the contents of this method with the code editor.
        //**********************************************************
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
          this.pnlTones = new System.Windows.Forms.Panel();
          this.lblToneIndex = new System.Windows.Forms.Label();
          this.btnRemove = new System.Windows.Forms.Button();
          this.btnAdd = new System.Windows.Forms.Button();
          this.dgTones = new System.Windows.Forms.DataGrid();
          this.gbTones = new System.Windows.Forms.GroupBox();
          this.txtAmp = new System.Windows.Forms.TextBox();
          this.txtFSamp = new System.Windows.Forms.TextBox();
          this.lblFSamp = new System.Windows.Forms.Label();
          this.lblSamples = new System.Windows.Forms.Label();
          this.cmbSamples = new System.Windows.Forms.ComboBox();
          this.chkComplex = new System.Windows.Forms.CheckBox();
          this.chkNonIntCycles = new System.Windows.Forms.CheckBox();
          this.chkAmp = new System.Windows.Forms.CheckBox();
          this.pnlClient.SuspendLayout();
          this.pnlOutline.SuspendLayout();
          this.pnlTones.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.dgTones)).BeginInit();
          this.gbTones.SuspendLayout();
          this.SuspendLayout();
          // 
          // pnlOutput
          // 
          this.pnlOutput.Location = new System.Drawing.Point(358, 15);
          this.pnlOutput.Name = "pnlOutput";
          this.pnlOutput.NodeCount = 2;
          this.pnlOutput.NodeMaxCount = 2;
          this.pnlOutput.NodeMinCount = 2;
          this.pnlOutput.Size = new System.Drawing.Size(17, 224);
          // 
          // pnlClient
          // 
          this.pnlClient.Controls.Add(this.chkAmp);
          this.pnlClient.Controls.Add(this.chkNonIntCycles);
          this.pnlClient.Controls.Add(this.chkComplex);
          this.pnlClient.Controls.Add(this.cmbSamples);
          this.pnlClient.Controls.Add(this.lblSamples);
          this.pnlClient.Controls.Add(this.txtAmp);
          this.pnlClient.Controls.Add(this.txtFSamp);
          this.pnlClient.Controls.Add(this.lblFSamp);
          this.pnlClient.Controls.Add(this.gbTones);
          this.pnlClient.Location = new System.Drawing.Point(-1, 15);
          this.pnlClient.Name = "pnlClient";
          this.pnlClient.Size = new System.Drawing.Size(360, 216);
          // 
          // pnlHeader
          // 
          this.pnlHeader.Caption = "Tone Generator";
          this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
          this.pnlHeader.Name = "pnlHeader";
          this.pnlHeader.Size = new System.Drawing.Size(376, 17);
          // 
          // pnlResizer
          // 
          this.pnlResizer.AllowResize = true;
          this.pnlResizer.Cursor = System.Windows.Forms.Cursors.SizeNS;
          this.pnlResizer.Location = new System.Drawing.Point(-1, 230);
          this.pnlResizer.MinBlockHeight = 240;
          this.pnlResizer.MinBlockWidth = 376;
          this.pnlResizer.Name = "pnlResizer";
          this.pnlResizer.ResizeMode = BaseBlockControls.ResizeMode.Vertical;
          this.pnlResizer.Size = new System.Drawing.Size(360, 9);
          // 
          // pnlOutline
          // 
          this.pnlOutline.Name = "pnlOutline";
          this.pnlOutline.Size = new System.Drawing.Size(376, 240);
          // 
          // pnlTones
          // 
          this.pnlTones.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
          this.pnlTones.Controls.Add(this.lblToneIndex);
          this.pnlTones.Controls.Add(this.btnRemove);
          this.pnlTones.Controls.Add(this.btnAdd);
          this.pnlTones.Controls.Add(this.dgTones);
          this.pnlTones.Location = new System.Drawing.Point(8, 24);
          this.pnlTones.Name = "pnlTones";
          this.pnlTones.Size = new System.Drawing.Size(328, 104);
          this.pnlTones.TabIndex = 2;
          // 
          // lblToneIndex
          // 
          this.lblToneIndex.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
          this.lblToneIndex.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
          this.lblToneIndex.Location = new System.Drawing.Point(192, 80);
          this.lblToneIndex.Name = "lblToneIndex";
          this.lblToneIndex.Size = new System.Drawing.Size(136, 24);
          this.lblToneIndex.TabIndex = 7;
          this.lblToneIndex.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
          // 
          // btnRemove
          // 
          this.btnRemove.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
          this.btnRemove.BackColor = System.Drawing.SystemColors.Control;
          this.btnRemove.ForeColor = System.Drawing.SystemColors.ControlText;
          this.btnRemove.Location = new System.Drawing.Point(72, 80);
          this.btnRemove.Name = "btnRemove";
          this.btnRemove.Size = new System.Drawing.Size(64, 24);
          this.btnRemove.TabIndex = 6;
          this.btnRemove.Text = "Remove";
          this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
          // 
          // btnAdd
          // 
          this.btnAdd.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
          this.btnAdd.BackColor = System.Drawing.SystemColors.Control;
          this.btnAdd.ForeColor = System.Drawing.SystemColors.ControlText;
          this.btnAdd.Location = new System.Drawing.Point(0, 80);
          this.btnAdd.Name = "btnAdd";
          this.btnAdd.Size = new System.Drawing.Size(64, 24);
          this.btnAdd.TabIndex = 5;
          this.btnAdd.Text = "Add";
          this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
          // 
          // dgTones
          // 
          this.dgTones.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
          this.dgTones.BackgroundColor = System.Drawing.Color.WhiteSmoke;
          this.dgTones.BorderStyle = System.Windows.Forms.BorderStyle.None;
          this.dgTones.CaptionVisible = false;
          this.dgTones.DataMember = "";
          this.dgTones.ForeColor = System.Drawing.SystemColors.ControlText;
          this.dgTones.HeaderForeColor = System.Drawing.SystemColors.ControlText;
          this.dgTones.Location = new System.Drawing.Point(0, 0);
          this.dgTones.Name = "dgTones";
          this.dgTones.PreferredColumnWidth = 72;
          this.dgTones.RowHeaderWidth = 24;
          this.dgTones.Size = new System.Drawing.Size(328, 72);
          this.dgTones.TabIndex = 4;
          this.dgTones.CurrentCellChanged += new System.EventHandler(this.dgTones_CurrentCellChanged);
          // 
          // gbTones
          // 
          this.gbTones.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
          this.gbTones.Controls.Add(this.pnlTones);
          this.gbTones.ForeColor = System.Drawing.SystemColors.ControlText;
          this.gbTones.Location = new System.Drawing.Point(8, 80);
          this.gbTones.Name = "gbTones";
          this.gbTones.Size = new System.Drawing.Size(344, 136);
          this.gbTones.TabIndex = 3;
          this.gbTones.TabStop = false;
          this.gbTones.Text = "CW Tones";
          // 
          // txtAmp
          // 
          this.txtAmp.BackColor = System.Drawing.SystemColors.Window;
          this.txtAmp.Location = new System.Drawing.Point(120, 48);
          this.txtAmp.Name = "txtAmp";
          this.txtAmp.Size = new System.Drawing.Size(64, 20);
          this.txtAmp.TabIndex = 2;
          this.txtAmp.Text = "";
          this.txtAmp.Validating += new System.ComponentModel.CancelEventHandler(this.txtAmp_Validating);
          // 
          // txtFSamp
          // 
          this.txtFSamp.BackColor = System.Drawing.SystemColors.Window;
          this.txtFSamp.Location = new System.Drawing.Point(120, 16);
          this.txtFSamp.Name = "txtFSamp";
          this.txtFSamp.Size = new System.Drawing.Size(64, 20);
          this.txtFSamp.TabIndex = 0;
          this.txtFSamp.Text = "";
          this.txtFSamp.Validating += new System.ComponentModel.CancelEventHandler(this.txtFSamp_Validating);
          // 
          // lblFSamp
          // 
          this.lblFSamp.ForeColor = System.Drawing.SystemColors.ControlText;
          this.lblFSamp.Location = new System.Drawing.Point(8, 8);
          this.lblFSamp.Name = "lblFSamp";
          this.lblFSamp.Size = new System.Drawing.Size(96, 32);
          this.lblFSamp.TabIndex = 5;
          this.lblFSamp.Text = "Sample Frequency (MHz):";
          // 
          // lblSamples
          // 
          this.lblSamples.ForeColor = System.Drawing.SystemColors.ControlText;
          this.lblSamples.Location = new System.Drawing.Point(200, 16);
          this.lblSamples.Name = "lblSamples";
          this.lblSamples.Size = new System.Drawing.Size(56, 16);
          this.lblSamples.TabIndex = 9;
          this.lblSamples.Text = "Samples:";
          // 
          // cmbSamples
          // 
          this.cmbSamples.BackColor = System.Drawing.SystemColors.Window;
          this.cmbSamples.Location = new System.Drawing.Point(256, 16);
          this.cmbSamples.Name = "cmbSamples";
          this.cmbSamples.Size = new System.Drawing.Size(96, 21);
          this.cmbSamples.TabIndex = 1;
          this.cmbSamples.Validating += new System.ComponentModel.CancelEventHandler(this.cmbSamples_Validating);
          // 
          // chkComplex
          // 
          this.chkComplex.ForeColor = System.Drawing.SystemColors.ControlText;
          this.chkComplex.Location = new System.Drawing.Point(200, 56);
          this.chkComplex.Name = "chkComplex";
          this.chkComplex.Size = new System.Drawing.Size(152, 16);
          this.chkComplex.TabIndex = 13;
          this.chkComplex.Text = "Complex";
          this.chkComplex.Validating += new System.ComponentModel.CancelEventHandler(this.chkComplex_Validating);
          // 
          // chkNonIntCycles
          // 
          this.chkNonIntCycles.ForeColor = System.Drawing.SystemColors.ControlText;
          this.chkNonIntCycles.Location = new System.Drawing.Point(200, 40);
          this.chkNonIntCycles.Name = "chkNonIntCycles";
          this.chkNonIntCycles.Size = new System.Drawing.Size(152, 16);
          this.chkNonIntCycles.TabIndex = 14;
          this.chkNonIntCycles.Text = "Non-integer Cycles";
          this.chkNonIntCycles.Validating += new System.ComponentModel.CancelEventHandler(this.chkNonIntCycles_Validating);
          // 
          // chkAmp
          // 
          this.chkAmp.ForeColor = System.Drawing.SystemColors.ControlText;
          this.chkAmp.Location = new System.Drawing.Point(8, 40);
          this.chkAmp.Name = "chkAmp";
          this.chkAmp.Size = new System.Drawing.Size(112, 32);
          this.chkAmp.TabIndex = 15;
          this.chkAmp.Text = "Use Composite Amplitude (dB):";
          this.chkAmp.CheckedChanged += new System.EventHandler(this.chkAmp_CheckedChanged);
          // 
          // SB_ToneGenerator
          // 
          this.Name = "SB_ToneGenerator";
          this.Size = new System.Drawing.Size(376, 240);
          this.pnlClient.ResumeLayout(false);
          this.pnlOutline.ResumeLayout(false);
          this.pnlTones.ResumeLayout(false);
          ((System.ComponentModel.ISupportInitialize)(this.dgTones)).EndInit();
          this.gbTones.ResumeLayout(false);
          this.ResumeLayout(false);

        }
        #endregion
        #endregion


        #region Scriptable Methods & Properties

        //**********************************************************
        //Function: SampleFrequency - Scriptable Property
        //Description: returns sampling frequency
        //**********************************************************
        public double SampleFrequency
        {
          [Scriptable(Description = "Gets the sample frequency (Hz).", Name = "SampleFrequency")]
          get
          {
            return Convert.ToDouble(txtFSamp.Text) * Convert.ToDouble(DotNETRoutines.Constants.FreqUnits.MHz);
          }
          [Scriptable(Description = "Sets the sample frequency (Hz).")]
          set
          {
            // The hertz value is shown in megahertz. _Refresh then pushes the new rate into every
            // tone and rebinds the grid at the remembered row before observers are notified.
            SendDouble d = delegate(double dlg_value)
            {
              txtFSamp.Text = (dlg_value / Convert.ToDouble(DotNETRoutines.Constants.FreqUnits.MHz)).ToString();
              _Refresh();
              this.NotifyDataChange();
            };
            // Every scriptable setter uses this same pattern: when called from a worker thread,
            // Invoke runs the delegate on the UI thread and waits for it to finish; otherwise the
            // delegate runs directly.
            if (this.InvokeRequired)
            {
              this.Invoke(d, new object[] { value });
            }
            else
            {
              d(value);
            }
          }
        }

        //**********************************************************
        //Function: Amplitude - Scriptable Property
        //Description: returns composite amplitude
        //**********************************************************
        public double Amplitude
        {
          [Scriptable(Description = "Gets the composite amplitude (dB).", Name = "Amplitude")]
          get
          {
            // The amplitude is read straight from the text box with no unit scaling;
            // txtAmp_Validating is what keeps the text numeric.
            return Convert.ToDouble(txtAmp.Text);
          }
          [Scriptable(Description = "Sets the composite amplitude (dB).")]
          set
          {
            SendDouble d = delegate(double dlg_value)
            {
              txtAmp.Text = dlg_value.ToString();
              this.NotifyDataChange();
            };
            if (this.InvokeRequired)
            {
              this.Invoke(d, new object[] { value });
            }
            else
            {
              d(value);
            }
          }
        }

        //**********************************************************
        //Function: SampleCount - Scriptable Property
        //Description: returns sample size
        //**********************************************************
        public int SampleCount
        {
          [Scriptable(Description = "Gets the sample size.", Name = "SampleCount")]
          get
          {
            return Convert.ToInt32(cmbSamples.Text);
          }
          [Scriptable(Description = "Sets the sample size.")]
          set
          {
            SendInt32 d = delegate(int dlg_value)
            {
              // The count is clamped to the range 1 to 2^22. SetupCombo then selects it, or
              // inserts it in sorted order if it is not a listed power of two.
              SetupCombo(cmbSamples, Convert.ToInt32(Math.Min(Math.Max(value, 1), Math.Pow(2, SAMPLE_MAX_POW))), SAMPLE_MIN_POW, SAMPLE_MAX_POW, false);
              _Refresh();
              this.NotifyDataChange();
            };
            if (this.InvokeRequired)
            {
              this.Invoke(d, new object[] { value });
            }
            else
            {
              d(value);
            }
          }
        }

        //**********************************************************
        //Function: ToneCount - Scriptable Property
        //Description: returns number of tones in tone list
        //**********************************************************
        public int ToneCount
        {
          [Scriptable(Description = "Gets the tone count.")]
          get
          {
            // Reflects the live list, including disabled tones.
            return mToneList.Tones.Count;
          }
        }
        #endregion


        #region Scriptable Methods & Properties - Thread-Safe

        private delegate void AddToneDlg(double freq, double amp, double phase);
        //**********************************************************
        //Function: AddTone - Scriptable Method
        //Description: adds a tone with the given parameters
        //**********************************************************
        [Scriptable(Description = "Adds a tone with the given parameters.")]
        public void AddTone(double freq, double amp, double phase)
        {
          AddToneDlg d = delegate(double dlg_freq, double dlg_amp, double dlg_phase)
          {
            // The frequency arrives in hertz and is divided by the MHz unit, the same scaling
            // OnLoadConfig applies to saved hertz values. The sample count comes from the current
            // combo item.
            AddTone(new WD_CWTone(mWaveOut.SampleFreq, dlg_freq / Convert.ToDouble(DotNETRoutines.Constants.FreqUnits.MHz), dlg_amp, dlg_phase, Convert.ToInt32(Microsoft.VisualBasic.Conversion.Int(Microsoft.VisualBasic.Conversion.Val(cmbSamples.SelectedItem)))));
            return;
          };
          if (this.InvokeRequired)
          {
            this.Invoke(d, new object[] { freq, amp, phase });
          }
          else
          {
            d(freq, amp, phase);
          }
        }

        private delegate void SetFrequencyDlg(int index, double freq);
        //**********************************************************
        //Function: SetFrequency - Scriptable Method
        //Description: sets the tone frequency at the given index
        //**********************************************************
        [Scriptable(Description = "Sets the tone frequency at the given index.")]
        public void SetFrequency(int index, double freq)
        {
          SetFrequencyDlg d = delegate(int dlg_index, double dlg_freq)
          {
            // Only the tone object is changed here; this delegate does not rebind the grid or call
            // NotifyDataChange itself.
            this.mToneList.Tones[dlg_index].SetFrequency(DotNETRoutines.Constants.FreqUnits.Hz, dlg_freq);
            return;
          };
          if (this.InvokeRequired)
          {
            this.Invoke(d, new object[] { index, freq });
          }
          else
          {
            d(index, freq);
          }
        }

        //**********************************************************
        //Function: RemoveTone - Scriptable Method
        //Description: removes the tone at the given index
        //**********************************************************
        [Scriptable(Description = "Removes the tone at the given index.")]
        public void RemoveTone(int index)
        {
          SendInt32 d = delegate(int dlg_index)
          {
            // _RemoveTone ignores the request when only one tone is left.
            _RemoveTone(dlg_index);
          };
          if (this.InvokeRequired)
          {
            this.Invoke(d, new object[] { index });
          }
          else
          {
            d(index);
          }
        }
        #endregion


        #region Event Handlers

        private void btnAdd_Click(object sender, System.EventArgs e)
        {
          // Add builds the same default tone as the constructor, using the current sample rate and
          // sample count.
          WD_CWTone new_tone = new WD_CWTone(mWaveOut.SampleFreq, 10, 0, 0, Convert.ToInt32(Microsoft.VisualBasic.Conversion.Int(Microsoft.VisualBasic.Conversion.Val(cmbSamples.SelectedItem))));
          AddTone(new_tone);
        }

        private void btnRemove_Click(object sender, System.EventArgs e)
        {
          // Removes the grid's current row.
          this.RemoveTone(dgTones.CurrentRowIndex);
        }
		
        private void dgTones_CurrentCellChanged(object sender, System.EventArgs e)
        {
          // Shows a one-based position; for example, row 0 of 3 tones reads "1 of 3".
          lblToneIndex.Text = (dgTones.CurrentRowIndex + 1).ToString() + " of " + mToneList.Tones.Count.ToString();
        }
        #endregion
		

        #region '_' Public Methods

        //**********************************************************
        //Function: AddTone
        //Description: adds a tone to our tone list
        //**********************************************************
        public void AddTone(WD_CWTone Value)
        {
          // Hooking DataChanged lets edits made in the grid repaint it and notify observers
          // through mToneList_DataChanged.
          mToneList.Tones.Add(Value);
          mToneList.Tones[mToneList.Tones.Count - 1].DataChanged += new BaseBlockControls.WireData.DataChangedEventHandler(mToneList_DataChanged);
          // The rebind selects the newly appended last row.
          _RefreshToneList(mToneList.Tones.Count - 1);
          this.NotifyDataChange();
        }
        #endregion


        #region '_' Private Methods

        //**********************************************************
        //Function: _RemoveTone
        //Description: removes a tone from our tone list
        //**********************************************************
        private void _RemoveTone(int Index)
        {
          // At least one tone always remains, so a remove request on a single-tone list does
          // nothing.
          if (mToneList.Tones.Count > 1)
          {
            // The selection moves before removal so the current row stays valid. For example,
            // removing row 3 of 4 selects row 2, and removing row 0 stays on row 0, which the next
            // tone then fills.
            dgTones.CurrentRowIndex = Math.Max(Index - 1, 0);
            mToneList.Tones.RemoveAt(Index);
            _RefreshToneList(dgTones.CurrentRowIndex);
            this.NotifyDataChange();
          }
        }

        //**********************************************************
        //Function: _Refresh
        //Description: refreshes the tone list data grid
        //**********************************************************
        private void _Refresh()
        {
          // Reapplies the last stored row, which matters when the grid had no handle at the time
          // of the earlier rebind.
          _RefreshToneList(_tone_index);
        }

        //**********************************************************
        //Function: _RefreshToneList
        //Description: refreshes the tone list data grid
        //**********************************************************
        private void _RefreshToneList(int row_index)
        {
          // This runs first so the table that is rebuilt below reflects the current sample rate
          // and count.
          SetCoherentFrequencies();

          // The source is cleared before it is reassigned so the grid rebinds to the newly built
          // table even if the same object is returned.
          // Mono's bool column commits its unedited state (unchecked at first) when the row moves, so that is dropped first.
          if (dgTones.IsHandleCreated) dgTones.EndEdit(dgTones.TableStyles[0].GridColumnStyles["Enabled"], dgTones.CurrentRowIndex, true);
          dgTones.DataSource = null;
          dgTones.DataSource = this.mToneList.GetTableSource();
          // The row is stored even when it cannot be applied yet.
          _SetRowIndex(row_index);
          // The label is rewritten here because rebinding need not raise CurrentCellChanged.
          lblToneIndex.Text = (dgTones.CurrentRowIndex + 1).ToString() + " of " + mToneList.Tones.Count.ToString();
          // Remove is enabled only while more than one tone exists. The flag is flipped only when
          // it differs from that rule.
          if ((mToneList.Tones.Count > 1) != btnRemove.Enabled)
          {
            btnRemove.Enabled = !btnRemove.Enabled;
          }
        }

        //**********************************************************
        //Function: _SetRowIndex
        //Description: set the current row index for the datagrid
        //**********************************************************
        private void _SetRowIndex(int row_index)
        {
          // Stored unconditionally so _Refresh can restore the row once the grid's handle exists.
          _tone_index = row_index;
          // Mono's DataGrid refuses a current cell before its window exists; the row is kept in _tone_index.
          if (dgTones.IsHandleCreated) dgTones.CurrentRowIndex = row_index;
        }

        //**********************************************************
        //Function: SetCoherentFrequencies
        //Description: increments tones to be coherent with fs/samples
        //**********************************************************
        public void SetCoherentFrequencies()
        {
          // The count comes from the combo's selected item, and the rate stays in the box's
          // megahertz units.
          int samples = Convert.ToInt32(cmbSamples.SelectedItem);
          double fs = Convert.ToDouble(txtFSamp.Text);
          for (int i = 0; i <= mToneList.Tones.Count - 1; i++)
          {
            WD_CWTone tone = mToneList.Tones[i];
            // Each tone is unhooked while its rate and count are set, so these assignments do not
            // repaint the grid or raise NotifyDataChange once per tone; the handler is then
            // attached again.
            tone.DataChanged -= new WireData.DataChangedEventHandler(this.mToneList_DataChanged);
            tone.SampleFreq = fs;
            tone.Samples = samples;
            tone.DataChanged += new WireData.DataChangedEventHandler(this.mToneList_DataChanged);
          }
        }

        //**********************************************************
        //Function: GetOutputData
        //Description: Gets the block's data connected to the given listed output.
        //**********************************************************
        public override BaseBlockControls.WireData GetOutputData(int Index)
        {
          BaseBlockControls.WireData ret;
          switch (Index)
          {
            case 0:
              // Output 0 hands out the live waveform instance itself.
              ret = mWaveOut;
              break;
            default:
              // Every other index receives the result of Clone on the tone list rather than the
              // list itself.
              ret = (BaseBlockControls.WireData)this.mToneList.Clone();
              break;
          }
          return ret;
        }

        //**********************************************************
        //Function: GetOutputDataColor
        //Description: Gets the color of the data connected to the given listed output.
        //**********************************************************
        public override System.Drawing.Color GetOutputDataColor(int Index)
        {
          System.Drawing.Color color;
          switch (Index)
          {
            case 0:
              // The color comes from whichever waveform object is current, which may be real or
              // complex depending on the last _CheckSetup.
              color = mWaveOut.WireColor;
              break;
            default:
              color = mToneList.WireColor;
              break;
          }
          return color;
        }

        //**********************************************************
        //Function: GetOutputDataReady
        //Description: Determines if the block's data is ready for the given listed output.
        //**********************************************************
        public override bool GetOutputDataReady(int Index)
        {
          bool valid;
          switch (Index)
          {
            case 0:
              // Output 0 is ready only after a ProcessData call that found at least one enabled
              // tone. The tone-list output follows _CheckSetup.
              valid = mWaveOut.DataReady;
              break;
            default:
              valid = mToneList.DataReady;
              break;
          }
          return valid;
        }

        //**********************************************************
        //Function: GetOutputDataType
        //Description: Gets the block's data type connected to the given listed output.
        //**********************************************************
        public override Type GetOutputDataType(int Index)
        {
          Type type;
          switch (Index)
          {
            case 0:
              // This reads the live checkbox, whereas _CheckSetup swaps mWaveOut using the cached
              // _complex flag.
              if (chkComplex.Checked == false)
              {
                type = typeof(WD_WaveformReal);
              }
              else
              {
                type = typeof(WD_WaveformComplex);
              }
              break;
            default:
              type = typeof(WD_CWTone_List);
              break;
          }
          return type;
        }

        public override bool CheckSetup()
        {
          // Invoke is synchronous, so _checked has been written by the time it is returned.
          this.Invoke(_CallCheckSetup);
          return _checked;
        }

        //**********************************************************
        //Function: CheckSetup()
        //Description: Returns whether or not the setup of the block
        //is fully constrained with all required connections.
        //**********************************************************
        private void _CheckSetup()
        {
          //We must have at least one of the tones enabled.
          _checked = false;
          // Any single enabled tone is enough to pass this first test; an empty or all-disabled
          // list leaves _checked false.
          for (long i = 0; i <= mToneList.Tones.Count - 1; i++)
          {
            if (mToneList.Tones[Convert.ToInt32(i)].Enabled == true)
            {
              _checked = true;
              break;
            }
          }

          //We must have a valid sampling frequency and number of samples set.
          if (_checked == true)
          {
            // Uses the cached hertz rate and count from _SetValues, not the text boxes.
            _checked = ((_fs > 0) && (_num_samples > 0));
          }

          //check the output type
          if (_complex == true)
          {
            // A new waveform object is created only when the current type does not match the
            // requested one, so repeated checks keep the same instance.
            if ((mWaveOut is WD_WaveformComplex) == false)
            {
              mWaveOut = new WD_WaveformComplex();
            }
          }
          else if (mWaveOut is WD_WaveformComplex)
          {
            mWaveOut = new WD_WaveformReal();
          }

          // The list is marked coherent unless non-integer cycles are allowed, and its readiness
          // mirrors the check result.
          mToneList.Coherent = !_non_int_cycles;
          mToneList.SetDataReady(_checked);
        }

        //**********************************************************
        //Function: ProcessData
        //Description: generates the signal
        //**********************************************************
        public override bool ProcessData()
        {
          bool done = false;
          DotNETRoutines.SigGen.GeneratorParameters[] tone_params;
          long enabled_tone_count = 0;
          CustomForms.StatusMessage old_sm;
          // The previous status message is kept so it can be restored at the end.
          old_sm = this.StatusNotify.SetMessage(new CustomForms.StatusMessage("Parsing tone list...", CustomForms.StatusConstants.Busy));
          // The array is sized for all tones but filled compactly with the enabled ones only.
          // enabled_tone_count tells the generator how many leading entries are used; for example,
          // with 3 tones of which the second is disabled, entries 0 and 1 are filled and the count
          // is 2.
          tone_params = new DotNETRoutines.SigGen.GeneratorParameters[mToneList.Tones.Count];
          for (long i = 0; i <= mToneList.Tones.Count - 1; i++)
          {
            WD_CWTone tone = mToneList.Tones[Convert.ToInt32(i)];
            if (tone.Enabled == true)
            {
              tone_params[Convert.ToInt32(enabled_tone_count)] = tone.Parameters;
              if (_non_int_cycles == false)
              {
                // When whole cycles are required, each enabled tone's frequency is replaced by its
                // coherent frequency in hertz, taken from the tone.
                tone_params[Convert.ToInt32(enabled_tone_count)].freq = tone.GetCoherentFrequency(DotNETRoutines.Constants.FreqUnits.Hz);
              }
              enabled_tone_count = enabled_tone_count + 1;
            }
          }
          if (enabled_tone_count > 0)
          {
            this.StatusNotify.SetMessage(new CustomForms.StatusMessage("Generating " + enabled_tone_count + " user-defined, " + _num_samples + "-sample tone(s) at " + (_fs / 1000000) + " MHz...", CustomForms.StatusConstants.Busy));
            // Events are suppressed while the rate and data are replaced, so observers are not
            // told about a half-updated waveform.
            mWaveOut.ThrowDataChangedEvent = false;
            mWaveOut.set_SampleFreq(DotNETRoutines.Constants.FreqUnits.MHz, _fs / 1000000);
            // The call passes the composite amplitude, the normalize flag (which mirrors the
            // composite-amplitude checkbox) and the complex flag, all from the cached fields.
            mWaveOut.InitData(DotNETRoutines.SigGen.GetSineWave(tone_params, Convert.ToInt32(enabled_tone_count), _num_samples, _fs, _amp, _normalize, _complex, 0));
            mWaveOut.ThrowDataChangedEvent = true;
            done = true;
          }
          // With no enabled tones the waveform is marked not ready, and the method returns false.
          mWaveOut.SetDataReady(done);
          this.StatusNotify.SetMessage(old_sm);
          return done;
        }
        #endregion


        #region Validation Routines

        //**********************************************************
        //Function: chkNonIntCycles_Validating
        //Description: checks the input for validity
        //**********************************************************
        private void chkNonIntCycles_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
          // The coherent-frequency column is hidden (width 0) when non-integer cycles are allowed
          // and shown at 112 pixels otherwise.
          dgTones.TableStyles[0].GridColumnStyles["CoherentFrequency"].Width = Convert.ToInt32(chkNonIntCycles.Checked ? 0 : 112);
          // Rebinding makes the grid show the changed column width.
          _RefreshToneList(dgTones.CurrentRowIndex);
          this.NotifyDataChange();
        }

        //**********************************************************
        //Function: chkComplex_Validating
        //Description: checks the input for validity
        //**********************************************************
        private void chkComplex_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
          // A change to the complex flag only notifies observers; the output type changes at the
          // next CheckSetup.
          this.NotifyDataChange();
        }

        //**********************************************************
        //Function: cmbSamples_Validating
        //Description: checks the input for validity
        //**********************************************************
        private void cmbSamples_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
          int samples = 0;
          try
          {
            // Text that cannot be parsed as an integer cancels validation, so focus stays in the
            // combo and nothing is applied.
            samples = Convert.ToInt32(cmbSamples.Text);
          }
          catch (Exception ex)
          {
            e.Cancel = true;
          }
          if (e.Cancel == false)
          {
            // The parsed count is clamped first; for example, 0 becomes 1 and 5,000,000 becomes
            // 2^22.
            SetupCombo(cmbSamples, Convert.ToInt32(Math.Min(Math.Max(samples, 1), Math.Pow(2, SAMPLE_MAX_POW))), SAMPLE_MIN_POW, SAMPLE_MAX_POW, false);
            // Rebinding pushes the new count into every tone.
            _RefreshToneList(dgTones.CurrentRowIndex);
            this.NotifyDataChange();
          }
        }

        //**********************************************************
        //Function: SetupCombo
        //Description: sets up the combo box with given min/max
        //**********************************************************
        private void SetupCombo(ComboBox combo_box, int samples, int min_pow_2, int max_pow_2, bool clear)
        {
          // With clear set, the list is rebuilt as the powers 2^min_pow_2 to 2^max_pow_2, stored
          // as doubles.
          ComboBox box = combo_box;
          if (clear == true)
          {
            box.Items.Clear();
            for (int i = min_pow_2; i <= max_pow_2; i++)
            {
              box.Items.Add(Math.Pow(2, i));
            }
          }
          // An exact match is selected and the method stops there.
          for (int i = 0; i <= box.Items.Count - 1; i++)
          {
            if (samples == Convert.ToInt32(box.Items[i]))
            {
              box.SelectedIndex = i;
              return;
            }
          }
          if (clear == false)
          {
            // Removes the first entry that is not a whole power of two within the range, which is
            // a custom count inserted by an earlier call.
            for (int i = 0; i <= box.Items.Count - 1; i++)
            {
              double pow2 = DotNETRoutines.Math.Log2(Convert.ToDouble(box.Items[i]));
              if ((pow2 < min_pow_2) || (pow2 > max_pow_2) || (pow2 != Math.Floor(pow2)))
              {
                box.Items.RemoveAt(i);
                break;
              }
            }
          }
          // The count is inserted before the first larger entry. For example, 3000 with entries
          // 1024, 2048 and 4096 goes in at index 2 and is selected.
          for (int i = 0; i <= box.Items.Count - 1; i++)
          {
            if (samples < Convert.ToInt32(box.Items[i]))
            {
              box.Items.Insert(i, samples);
              box.SelectedIndex = i;
              return;
            }
            else if (samples == Convert.ToInt32(box.Items[i]))
            {
              box.SelectedIndex = i;
              return;
            }
          }
        }

        //**********************************************************
        //Function: mToneList_DataChanged
        //Description: Throws a NotifyDataChange event.
        //**********************************************************
        private void mToneList_DataChanged(object Sender, System.EventArgs e)
        {
          // Repaints so the grid shows the edited tone values before observers are notified.
          dgTones.Refresh();
          this.NotifyDataChange();
        }

        private void chkAmp_CheckedChanged(object sender, System.EventArgs e)
        {
          // The cached values are refreshed and the amplitude box is enabled only while composite
          // amplitude is in use.
          _SetValues();
          _SetEnables();
          this.NotifyDataChange();
        }

        //**********************************************************
        //Function: txtAmp_Validating
        //Description: checks the input for validity
        //**********************************************************
        private void txtAmp_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
          try
          {
            // Only checks that the text parses; any number, including negative ones, is accepted.
            Convert.ToDouble(txtAmp.Text);
          }
          catch (Exception ex)
          {
            e.Cancel = true;
          }
          if (e.Cancel == false)
          {
            this.NotifyDataChange();
          }
        }

        //**********************************************************
        //Function: txtFSamp_Validating
        //Description: checks the input for validity
        //**********************************************************
        private void txtFSamp_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
          try
          {
            // Validation is cancelled when the rate is zero or negative, or when the text is not a
            // number.
            e.Cancel = Convert.ToDouble(txtFSamp.Text) <= 0;
          }
          catch (Exception ex)
          {
            e.Cancel = true;
          }
          if (e.Cancel == false)
          {
            // A valid rate is pushed into every tone by rebinding at the current row.
            this._RefreshToneList(dgTones.CurrentRowIndex);
            this.NotifyDataChange();
          }
        }
        #endregion

        private void _SetValues()
        {
          // These conversions throw when a box holds non-numeric text.
          _amp = Convert.ToDouble(txtAmp.Text);
          // The box holds megahertz; for example, "2.5" gives 2,500,000 Hz.
          _fs = Convert.ToDouble(txtFSamp.Text) * 1000000;
          _num_samples = Convert.ToInt32(cmbSamples.SelectedItem);
          _complex = chkComplex.Checked;
          _normalize = chkAmp.Checked;
          _non_int_cycles = chkNonIntCycles.Checked;
        }

        private void _SetEnables()
        {
          // Composite amplitude can only be typed while its checkbox is set.
          txtAmp.Enabled = chkAmp.Checked;
        }


        //**********************************************************
        //Function: OnDataChanged
        //Description: called when the block's data has changed
        //**********************************************************
        protected override void OnDataChanged(System.EventArgs e)
        {
          // The cache is refreshed before the base class raises the change, so handlers run with
          // current values.
          _SetValues();
          base.OnDataChanged(e);
        }

        //**********************************************************
        //Function: OnLoadConfig
        //Description: block has been instructed to load configuration
        //**********************************************************
        protected override bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
        {
          bool done = false;
          // Clearing _loaded keeps OnSaveConfig from writing a half-loaded state.
          _loaded = false;
          // Waveform events stay off for the whole load and are switched back on below, whatever
          // the outcome.
          mWaveOut.ThrowDataChangedEvent = false;
          if (base.OnLoadConfig(xmlConfig, xmlElem))
          {
            try
            {
              // Without a "settings" element the older layout is read, with one child element per
              // value; composite amplitude is then always turned on.
              if (xmlElem["settings"] == null)
              {
                // The saved rate is in hertz and is shown in megahertz.
                this.txtFSamp.Text = (Microsoft.VisualBasic.Conversion.Val(xmlElem["SampleFrequency"].FirstChild.Value) / Convert.ToDouble(DotNETRoutines.Constants.FreqUnits.MHz)).ToString();
                this.txtAmp.Text = Microsoft.VisualBasic.Conversion.Val(xmlElem["Amplitude"].FirstChild.Value).ToString();
                int samples = Convert.ToInt32(xmlElem["Samples"].FirstChild.Value);
                chkAmp.Checked = true;
                try
                {
                  // If NonIntegerCycles is missing or cannot be parsed, the inverse of the
                  // Coherent element is used instead.
                  chkNonIntCycles.Checked = Boolean.Parse(xmlElem["NonIntegerCycles"].FirstChild.Value);
                }
                catch (Exception ex)
                {
                  chkNonIntCycles.Checked = !Boolean.Parse(xmlElem["Coherent"].FirstChild.Value);
                }
                chkComplex.Checked = Boolean.Parse(xmlElem["Complex"].FirstChild.Value);
                // A saved count that is not a listed power of two is clamped and inserted as a
                // custom entry by SetupCombo.
                SetupCombo(cmbSamples, Convert.ToInt32(Math.Min(Math.Max(samples, 1), Math.Pow(2, SAMPLE_MAX_POW))), SAMPLE_MIN_POW, SAMPLE_MAX_POW, false); //convert to closest sample type
              }
              else
              {
                XmlElement settings = xmlElem["settings"];
                // The fs attribute is in hertz; for example, "2500000" is shown as 2.5.
                this.txtFSamp.Text = (Convert.ToDouble(settings.GetAttribute("fs")) / 1000000).ToString();
                this.txtAmp.Text = settings.GetAttribute("comp_amp");
                int samples = Convert.ToInt32(settings.GetAttribute("samples"));
                this.chkAmp.Checked = Convert.ToBoolean(settings.GetAttribute("use_comp_amp"));
                this.chkNonIntCycles.Checked = Convert.ToBoolean(settings.GetAttribute("non_int_cycles"));
                this.chkComplex.Checked = Convert.ToBoolean(settings.GetAttribute("complex"));
                SetupCombo(cmbSamples, Convert.ToInt32(Math.Min(Math.Max(samples, 1), Math.Pow(2, SAMPLE_MAX_POW))), SAMPLE_MIN_POW, SAMPLE_MAX_POW, false); //convert to closest sample type
              }

              //now, the tone list
              XmlElement xmlElem1 = xmlElem["ToneList"];
              // The number of Tone_i elements to read is taken from the Count element, with the
              // text parsed as a number and truncated.
              int count = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Int(Microsoft.VisualBasic.Conversion.Val(xmlElem1["Count"].FirstChild.Value)));
              mToneList.Tones.Clear();
              for (int i = 0; i <= count - 1; i++)
              {
                XmlElement xmlElem2 = xmlElem1["Tone_" + i.ToString()];
                // Saved frequencies are in hertz and are divided by 1,000,000. No sample count is
                // passed here; the rebind below pushes the current rate and count into every tone.
                WD_CWTone tone = new WD_CWTone(Microsoft.VisualBasic.Conversion.Val(txtFSamp.Text), Microsoft.VisualBasic.Conversion.Val(xmlElem2["Frequency"].FirstChild.Value) / 1000000, Microsoft.VisualBasic.Conversion.Val(xmlElem2["Amplitude"].FirstChild.Value), Microsoft.VisualBasic.Conversion.Val(xmlElem2["Phase"].FirstChild.Value));
                tone.Enabled = Boolean.Parse(xmlElem2["Enabled"].FirstChild.Value);
                mToneList.Tones.Add(tone);
                mToneList.Tones[i].DataChanged += new BaseBlockControls.WireData.DataChangedEventHandler(mToneList_DataChanged);
              }

              // The column visibility follows the loaded checkbox, as in
              // chkNonIntCycles_Validating.
              dgTones.TableStyles[0].GridColumnStyles["CoherentFrequency"].Width = Convert.ToInt32(chkNonIntCycles.Checked ? 0 : 112);
              // Rebinding selects the first tone.
              _RefreshToneList(0);

              done = true;
            }
            catch (System.Exception ex) { }
          }
          // These steps run whether or not the load succeeded, so the cached values match whatever
          // the controls now hold.
          mWaveOut.ThrowDataChangedEvent = true;
          _SetValues();
          _SetEnables();
          _loaded = true;
          return done;
        }

        //**********************************************************
        //Function: OnSaveConfig
        //Description: block has been instructed to save configuration
        //**********************************************************
        protected override bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
        {
          // Before construction or a load has finished, nothing is written but true is still
          // returned.
          if (_loaded == true)
          {
            base.OnSaveConfig(xmlConfig, xmlElem);

            XmlElement settings = xmlConfig.CreateElement("settings");
            // The rate is written back in hertz, the inverse of the loader's division.
            settings.SetAttribute("fs", (Convert.ToDouble(txtFSamp.Text) * 1000000).ToString());
            settings.SetAttribute("comp_amp", Convert.ToDouble(txtAmp.Text).ToString());
            // The selected item is written as text, which may be a custom inserted count.
            settings.SetAttribute("samples", cmbSamples.SelectedItem.ToString());
            settings.SetAttribute("use_comp_amp", chkAmp.Checked.ToString());
            settings.SetAttribute("non_int_cycles", chkNonIntCycles.Checked.ToString());
            settings.SetAttribute("complex", chkComplex.Checked.ToString());
            xmlElem.AppendChild(settings);

            //now, the tone list
            XmlElement xmlElem1 = (XmlElement)(xmlElem.AppendChild(xmlConfig.CreateElement("ToneList")));
            // The Count element is written before the tones, and the tones are named Tone_0,
            // Tone_1 and so on, the layout OnLoadConfig reads back.
            XmlElement xmlElem2 = (XmlElement)(xmlElem1.AppendChild(xmlConfig.CreateElement("Count")));
            xmlElem2.AppendChild(xmlConfig.CreateTextNode(mToneList.Tones.Count.ToString()));
            for (int i = 0; i <= mToneList.Tones.Count - 1; i++)
            {
              xmlElem2 = (XmlElement)(xmlElem1.AppendChild(xmlConfig.CreateElement("Tone_" + i.ToString())));
              WD_CWTone tone = mToneList.Tones[i];
              xmlElem2.AppendChild(xmlConfig.CreateElement("Enabled")).AppendChild(xmlConfig.CreateTextNode(tone.Enabled.ToString()));
              // Frequencies are saved in hertz; the loader divides them by 1,000,000 when
              // rebuilding each tone.
              xmlElem2.AppendChild(xmlConfig.CreateElement("Frequency")).AppendChild(xmlConfig.CreateTextNode(tone.GetFrequency(DotNETRoutines.Constants.FreqUnits.Hz).ToString()));
              xmlElem2.AppendChild(xmlConfig.CreateElement("Amplitude")).AppendChild(xmlConfig.CreateTextNode(tone.Amplitude.ToString()));
              xmlElem2.AppendChild(xmlConfig.CreateElement("Phase")).AppendChild(xmlConfig.CreateTextNode(tone.Phase.ToString()));
            }
          }
          return true;
        }
    }
}
