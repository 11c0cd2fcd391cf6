#region Using Directives

using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using BlockGraphCtls;
using Collections;

#endregion

namespace DataAnalysis
{
	/// <summary>
	/// Base of the analysis classes: holds the data and sample rate, runs Analyze and hands the
	/// results out as key/value rows, a plot panel, a helper panel and graph bounds.
	/// </summary>
	public abstract class DataAnalysisBase : IKeyValueProvider
	{
		#region Variables
		private double[] _data = new double[0];
		private double _sample_freq;
		private bool _analyzed;
		private int _precision = 3;
		// Precision used by Round while GetKeyValuePairs runs; below zero leaves values unrounded.
		private int _round_precision = -1;
		private KeyValueCollection _custom_pairs = new KeyValueCollection();
		#endregion

		#region Events
		public delegate void SettingsChangedEventHandler(object sender, EventArgs e);
		public event SettingsChangedEventHandler SettingsChanged;
		#endregion

		#region Properties
		public double[] Data
		{
			get {return _data;}
		}

		public double SampleFreq
		{
			get {return _sample_freq;}
		}

		public bool IsDataAnalyzed
		{
			get {return _analyzed;}
		}

		/// <summary>
		/// Decimal places of the results shown in the table.
		/// </summary>
		public int Precision
		{
			get {return _precision;}
			set {_precision = value;}
		}

		public virtual bool HasSettings
		{
			get {return false;}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Analyzes the data sampled at fs_Hz; false when it could not be analyzed.
		/// </summary>
		public bool Analyze(double[] data, double fs_Hz)
		{
			_data = FormatData((data == null) ? new double[0] : data);
			_sample_freq = fs_Hz;
			_custom_pairs.Clear();
			_analyzed = Analyze();
			return _analyzed;
		}

		public bool AnalyzefromFile(string file_name)
		{
			_custom_pairs.Clear();
			_analyzed = Analyze(file_name);
			return _analyzed;
		}

		public PanelData GetPanel()
		{
			PanelData panel = new PanelDataClass();
			SetPanelData(panel);
			return panel;
		}

		public PanelData GetHelperPanel()
		{
			PanelData panel = new PanelDataClass();
			SetHelperData(panel);
			return panel;
		}

		public GraphBounds GetBounds()
		{
			GraphBounds bounds = new GraphBoundsClass();
			SetBounds(bounds);
			return bounds;
		}

		/// <summary>
		/// Results rounded to precision decimal places (-1: unrounded), custom pairs last.
		/// </summary>
		public KeyValueCollection GetKeyValuePairs(int precision)
		{
			KeyValueCollection pairs = new KeyValueCollection();
			_round_precision = precision;
			AddKeyValuePairs(pairs);
			foreach (KeyValuePair pair in _custom_pairs)
				pairs.Add(pair);
			return pairs;
		}

		public void AddCustomKeyValuePair(KeyValuePair pair)
		{
			_custom_pairs.Add(pair);
		}

		public IList GetTableSource()
		{
			return new ArrayList(GetKeyValuePairs(_precision));
		}

		public DataGridTableStyle GetTableStyle()
		{
			DataGridTableStyle style = new DataGridTableStyle();
			style.MappingName = "ArrayList";
			style.RowHeaderWidth = 24;
			foreach (string name in new string[] {"Key", "Value"})
			{
				DataGridTextBoxColumn col = new DataGridTextBoxColumn();
				col.HeaderText = name;
				col.MappingName = name;
				col.ReadOnly = true;
				style.GridColumnStyles.Add(col);
			}
			return style;
		}

		public bool LoadConfig(XmlDocument doc, XmlElement node)
		{
			return Load(doc, node);
		}

		public bool SaveConfig(XmlDocument doc, XmlElement node)
		{
			return Save(doc, node);
		}

		public virtual void ShowSettings()
		{
		}

		public virtual void HideSettings()
		{
		}

		public virtual void UpdateAxes(Axis XAxis, Axis YAxis, GraphBounds Bounds)
		{
		}

		public virtual void SetHelperData(PanelData panel_data)
		{
		}
		#endregion

		#region Protected Methods
		protected abstract bool Analyze();

		/// <summary>
		/// Reads the first number of each line of a CSV file as the data (lines without one, such
		/// as headers, are skipped) and analyzes it at the current sample rate.
		/// </summary>
		protected virtual bool Analyze(string csv_file_name)
		{
			ArrayList values = new ArrayList();
			double value;
			foreach (string line in File.ReadAllLines(csv_file_name))
			{
				if (double.TryParse(line.Split(',')[0].Trim(), System.Globalization.NumberStyles.Float,
					System.Globalization.CultureInfo.InvariantCulture, out value))
					values.Add(value);
			}
			_data = (double[])values.ToArray(typeof(double));
			return Analyze();
		}

		/// <summary>
		/// Turns the data handed to Analyze into the form the analysis works on.
		/// </summary>
		protected virtual double[] FormatData(double[] data)
		{
			return data;
		}

		protected virtual void SetPanelData(PanelData panel_data)
		{
		}

		protected virtual void SetBounds(GraphBounds graph_bounds)
		{
		}

		protected virtual void AddKeyValuePairs(KeyValueCollection KeyValuePairs)
		{
		}

		protected virtual bool Load(XmlDocument doc, XmlElement node)
		{
			return true;
		}

		protected virtual bool Save(XmlDocument doc, XmlElement node)
		{
			return true;
		}

		protected void SetSampleFrequency(double fs_Hz)
		{
			_sample_freq = fs_Hz;
		}

		protected double Round(double value)
		{
			if (_round_precision < 0)
				return value;
			return System.Math.Round(value, System.Math.Min(_round_precision, 15));
		}

		protected void NotifySettingsChanged()
		{
			if (SettingsChanged != null)
				SettingsChanged(this, EventArgs.Empty);
		}
		#endregion
	}
}
