using System;

namespace DataTypes
{
	/// <summary>
	/// Per-input settings of a graph: names, plot placement and file output. A value type: callers
	/// read it from their list, change it and store it back.
	/// </summary>
	public struct GraphDataSettings
	{
		public GraphDataSettings(string name, int plotIndex)
			: this(name, name, plotIndex, false, "", false, "", false)
		{
		}

		public GraphDataSettings(string name, int plotIndex, bool resultsOutputEnable, string resultsFileName)
			: this(name, name, plotIndex, resultsOutputEnable, resultsFileName, false, "", false)
		{
		}

		public GraphDataSettings(string name, string displayName, int plotIndex, bool resultsOutputEnable,
			string resultsFileName, bool dataOutputEnable, string dataFileName, bool dataAppendDateTime)
			: this()
		{
			Name = name;
			DisplayName = displayName;
			PlotIndex = plotIndex;
			ResultsOutputEnable = resultsOutputEnable;
			ResultsFileName = resultsFileName;
			DataOutputEnable = dataOutputEnable;
			DataFileName = dataFileName;
			DataAppendDateTime = dataAppendDateTime;
			DeviceName = "";
			Comments = "";
		}

		public string Name { get; set; }
		public string DisplayName { get; set; }
		public string DeviceName { get; set; }
		public string Comments { get; set; }
		/// <summary>Graph the input is drawn on; -1 places it automatically.</summary>
		public int PlotIndex { get; set; }
		public bool ResultsOutputEnable { get; set; }
		public string ResultsFileName { get; set; }
		public bool DataOutputEnable { get; set; }
		public string DataFileName { get; set; }
		public bool DataAppendDateTime { get; set; }
	}

	/// <summary>
	/// How one graph draws its data points. A value type like GraphDataSettings.
	/// </summary>
	public struct PlotSettings
	{
		public PlotSettings(string name, bool showHighlights, bool showLabels, bool showCircle, int radius)
			: this()
		{
			Name = name;
			ShowHighlights = showHighlights;
			ShowLabels = showLabels;
			ShowCircle = showCircle;
			Radius = radius;
		}

		public string Name { get; set; }
		public bool ShowHighlights { get; set; }
		public bool ShowLabels { get; set; }
		public bool ShowCircle { get; set; }
		public int Radius { get; set; }
	}
}
