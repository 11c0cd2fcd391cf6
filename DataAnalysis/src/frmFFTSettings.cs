/*
 * Edits the FFT analysis settings in a dialog built on SettingsForm: seven calculation check
 * boxes, a preset list, an optional band calculator chosen by name, and a grid of user frequency
 * bands. When settings finish loading, the grid is filled from _user_bands, and during validation
 * it is copied back into that list. Each column reaches its FrequencyBand property through the
 * column's DataPropertyName. An edit in any control goes to _Changed, which calls
 * NotifySettingsChanged. After validation the band list is emptied and the load steps run again,
 * so the grid is rebuilt from what the base loads.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using RALDAREN.Forms;
using RALDAREN.Signal.Analysis.FFT;

#endregion

namespace DataAnalysis
{
	/// <summary>
	/// Settings of the FFT analysis: standard calculations, preset, frequency band calculator and
	/// the user frequency bands (edited in a grid).
	/// The grid is filled row by row and read back, not bound to the bands: a new band typed into
	/// the last row of a bound grid makes Mono's DataGridView throw (OnUserAddedRow).
	/// </summary>
	[CLSCompliant(false)]
	public class frmFFTSettings: SettingsForm
	{
		#region Variables
		private System.ComponentModel.Container components;
		private GroupBox grpCalcs;
		internal CheckBox chkABN;
		internal CheckBox chkNPH;
		internal CheckBox chkSNR;
		internal CheckBox chkSNRFS;
		internal CheckBox chkSFDR;
		internal CheckBox chkTHD;
		internal CheckBox chkSINAD;
		private Label lblPreset;
		internal ComboBox cmbPreset;
		private CheckBox chkCalcEnable;
		private ComboBox cmbCalc;
		private DataGridView dgvBands;
		/// <summary>
		/// The list object is kept for the life of the form, but its contents are replaced on every
		/// load and every validation.
		/// </summary>
		private FrequencyBandList _user_bands = new FrequencyBandList();
		#endregion

		#region Constructor
		public frmFFTSettings()
		{
			InitializeComponent();
		}
		#endregion

		#region Properties
		public bool CalcEnable
		{
			get {return chkCalcEnable.Checked;}
			set {chkCalcEnable.Checked = value;}
		}

		/// <summary>
		/// Write-only: it fills the combo with the calculator names in list order, so a CalcIndex
		/// value is a position in that same list.
		/// </summary>
		public List<FrequencyBandCalculator> CalcList
		{
			set
			{
				cmbCalc.Items.Clear();
				foreach (FrequencyBandCalculator calc in value)
					cmbCalc.Items.Add(calc.Name);
			}
		}

		public int CalcIndex
		{
			// No selection (-1) reads as 0, the first calculator.
			get {return System.Math.Max(0, cmbCalc.SelectedIndex);}
			// An index past the end, such as 3 with three names loaded, clears the selection
			// instead of throwing.
			set {cmbCalc.SelectedIndex = (value < cmbCalc.Items.Count) ? value : -1;}
		}

		/// <summary>
		/// The bands shown in the grid; filled while the settings load.
		/// </summary>
		public FrequencyBandList UserBands
		{
			get {return _user_bands;}
		}
		#endregion

		#region Overrides
		protected override void OnLoadedSettings(EventArgs e)
		{
			dgvBands.Rows.Clear();
			foreach (FrequencyBand band in _user_bands)
			{
				// Rows.Add returns the index of the new row. The band is kept in Tag so that
				// validation edits this same object.
				DataGridViewRow row = dgvBands.Rows[dgvBands.Rows.Add()];
				row.Tag = band;
				foreach (DataGridViewCell cell in row.Cells)
					cell.Value = _Property(cell).GetValue(band);
			}
			base.OnLoadedSettings(e);
		}

		/// <summary>
		/// The rows become the bands: a typed new row starts as a default band, and only the
		/// values that differ are written, as a bound grid would.
		/// </summary>
		protected override void OnValidatingSettings(CancelEventArgs e)
		{
			_user_bands.Clear();
			foreach (DataGridViewRow row in dgvBands.Rows)
			{
				// The placeholder row at the bottom of the grid holds no band and is skipped.
				if (row.IsNewRow)
					continue;
				// Untagged rows were typed in by the user and start as a default band.
				FrequencyBand band = (row.Tag as FrequencyBand) ?? new FrequencyBand();
				foreach (DataGridViewCell cell in row.Cells)
				{
					// An emptied cell may hold DBNull, which is written as an empty string; a null
					// value leaves the property as it was.
					object value = (cell.Value is DBNull) ? "" : cell.Value;
					// Only values that differ are set, so an untouched row leaves its band exactly
					// as loaded.
					if (value != null && !value.Equals(_Property(cell).GetValue(band)))
						_Property(cell).SetValue(band, value);
				}
				_user_bands.Add(band);
			}
			base.OnValidatingSettings(e);
		}

		/// <summary>
		/// After Apply the dialog shows the settings as stored, which a new preset replaces.
		/// </summary>
		protected override void OnValidatedSettings(EventArgs e)
		{
			// Emptied first so that the reload fills the list afresh instead of appending to it.
			_user_bands.Clear();
			OnLoadingSettings(new CancelEventArgs());
			OnLoadedSettings(e);
			base.OnValidatedSettings(e);
		}
		#endregion

		#region VB.NET Framework Helper Functions
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void _Changed(object sender, EventArgs e)
		{
			NotifySettingsChanged();
		}

		private static PropertyDescriptor _Property(DataGridViewCell cell)
		{
			// Finds the FrequencyBand property named by the column's DataPropertyName; for
			// example, the "Frequency (MHz)" column maps to the Frequency property.
			return TypeDescriptor.GetProperties(typeof(FrequencyBand))[cell.OwningColumn.DataPropertyName];
		}

		private static string[] _Strings(Array values, IFormatProvider provider)
		{
			string[] strings = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
				strings[i] = String.Format(provider, "{0}", values.GetValue(i));
			return strings;
		}

		private void _AddColumn(string header, string property, System.Collections.ICollection items)
		{
			DataGridViewColumn col;
			// A null item list gives a free-text column; otherwise the column is a drop-down
			// offering the given items.
			if (items == null)
				col = new DataGridViewTextBoxColumn();
			else
			{
				DataGridViewComboBoxColumn cmb = new DataGridViewComboBoxColumn();
				foreach (object item in items)
					cmb.Items.Add(item);
				col = cmb;
			}
			col.HeaderText = header;
			col.DataPropertyName = property;
			dgvBands.Columns.Add(col);
		}

		/// <summary>
		/// Builds the controls in code. The seven check boxes sit four to a row, 136 pixels apart
		/// and 22 pixels between rows, so box 5 lands at (144, 38).
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent()
		{
			this.grpCalcs = new GroupBox();
			this.lblPreset = new Label();
			this.cmbPreset = new ComboBox();
			this.chkCalcEnable = new CheckBox();
			this.cmbCalc = new ComboBox();
			this.dgvBands = new DataGridView();
			this.pnlBody.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpCalcs with the chk* boxes
			// 
			CheckBox[] checks = new CheckBox[7];
			string[] texts = {"Average Bin Noise", "Noise / Hz", "SNR", "SNRFS", "SFDR", "THD", "SINAD"};
			for (int i = 0; i < checks.Length; i++)
			{
				checks[i] = new CheckBox();
				checks[i].Location = new System.Drawing.Point(8 + (i % 4) * 136, 16 + (i / 4) * 22);
				checks[i].Size = new System.Drawing.Size(130, 20);
				checks[i].Text = texts[i];
				checks[i].CheckedChanged += new EventHandler(this._Changed);
			}
			this.chkABN = checks[0];
			this.chkNPH = checks[1];
			this.chkSNR = checks[2];
			this.chkSNRFS = checks[3];
			this.chkSFDR = checks[4];
			this.chkTHD = checks[5];
			this.chkSINAD = checks[6];
			this.grpCalcs.Controls.AddRange(checks);
			this.grpCalcs.Location = new System.Drawing.Point(0, 0);
			this.grpCalcs.Size = new System.Drawing.Size(560, 64);
			this.grpCalcs.Text = "Calculations";
			// 
			// lblPreset, cmbPreset (items in the order of CustomFFTAnalysis.Presets)
			// 
			this.lblPreset.Location = new System.Drawing.Point(0, 76);
			this.lblPreset.Size = new System.Drawing.Size(48, 16);
			this.lblPreset.Text = "Preset:";
			this.cmbPreset.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbPreset.Items.AddRange(new object[] {"Single Tone", "Two Tone", "DAC"});
			this.cmbPreset.Location = new System.Drawing.Point(56, 72);
			this.cmbPreset.Size = new System.Drawing.Size(120, 21);
			this.cmbPreset.SelectedIndexChanged += new EventHandler(this._Changed);
			// 
			// chkCalcEnable, cmbCalc
			// 
			this.chkCalcEnable.Location = new System.Drawing.Point(200, 74);
			this.chkCalcEnable.Size = new System.Drawing.Size(136, 20);
			this.chkCalcEnable.Text = "Advanced calculation:";
			this.chkCalcEnable.CheckedChanged += new EventHandler(this._Changed);
			this.cmbCalc.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbCalc.Location = new System.Drawing.Point(340, 72);
			this.cmbCalc.Size = new System.Drawing.Size(220, 21);
			this.cmbCalc.SelectedIndexChanged += new EventHandler(this._Changed);
			// 
			// dgvBands
			// 
			this.dgvBands.AutoGenerateColumns = false;
			this.dgvBands.Location = new System.Drawing.Point(0, 104);
			this.dgvBands.Size = new System.Drawing.Size(560, 200);
			this.dgvBands.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			_AddColumn("Name", "Name", null);
			_AddColumn("Symbol", "Symbol", null);
			_AddColumn("Locate", "MethodString", _Strings(Enum.GetValues(typeof(FrequencyBand.LocateMethod)), new FrequencyBand.LocateMethodFormatter()));
			_AddColumn("Frequency (MHz)", "Frequency", null);
			_AddColumn("Single Side Band", "SingleSideBand", null);
			_AddColumn("Units", "SingleSideBandUnits", Enum.GetValues(typeof(FrequencyBand.Units)));
			_AddColumn("Calculation", "CalcString", _Strings(Enum.GetValues(typeof(FrequencyBand.Calculation)), new FrequencyBand.CalculationFormatter()));
			_AddColumn("Power", "Power", null);
			_AddColumn("Variable", "Variable", null);
			this.dgvBands.CellValueChanged += new DataGridViewCellEventHandler(this._Changed);
			this.dgvBands.UserDeletedRow += new DataGridViewRowEventHandler(this._Changed);
			// 
			// pnlBody
			// 
			this.pnlBody.Controls.AddRange(new Control[] {this.grpCalcs, this.lblPreset, this.cmbPreset, this.chkCalcEnable, this.cmbCalc, this.dgvBands});
			this.pnlBody.Name = "pnlBody";
			this.pnlBody.Size = new System.Drawing.Size(560, 304);
			// 
			// pnlFooter
			// 
			this.pnlFooter.Location = new System.Drawing.Point(8, 328);
			this.pnlFooter.Name = "pnlFooter";
			this.pnlFooter.Size = new System.Drawing.Size(560, 24);
			// 
			// frmFFTSettings
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(576, 360);
			this.Name = "frmFFTSettings";
			this.Text = "FFT Analysis Settings";
			this.pnlBody.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
