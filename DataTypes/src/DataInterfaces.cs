using System;
using System.Collections;
using System.Windows.Forms;

namespace DataTypes
{
	/// <summary>
	/// Data that can be shown in a DataGrid.
	/// </summary>
	public interface IGridData
	{
		IList GetTableSource();
		DataGridTableStyle GetTableStyle();
	}

	/// <summary>
	/// Data that can be edited in a DataGridView and read back from it.
	/// </summary>
	public interface IGridSourceData
	{
		object parseFromGridData(DataGridView dataGrid);
		void formatGridView(ref DataGridView dataGrid);
	}

	/// <summary>
	/// Data that can be drawn on a graph.
	/// </summary>
	public interface IPlotData
	{
		BlockGraphCtls.GraphBounds GetBounds();
		BlockGraphCtls.PanelData GetPanel();
		void UpdateAxes(BlockGraphCtls.Axis XAxis, BlockGraphCtls.Axis YAxis, BlockGraphCtls.GraphBounds Bounds);
	}

	/// <summary>
	/// Plot data that also has a panel of helper shapes and labels.
	/// </summary>
	public interface IPlotHelperData
	{
		BlockGraphCtls.PanelData GetHelperPanel();
	}

	public interface ICsvFileWriter
	{
		bool WriteCsvAll(string file_name, GraphDataSettings data_settings);
		bool WriteCsvData(string file_name);
		bool WriteCsvResults(string file_name, GraphDataSettings data_settings, bool append);
	}

	/// <summary>
	/// Data whose numbers are shown with a format string and provider chosen by the viewer.
	/// </summary>
	public interface INumberColumnFormatter
	{
		string Format { get; set; }
		IFormatProvider FormatInfo { get; set; }
	}

	/// <summary>
	/// Marks data made of samples.
	/// </summary>
	public interface ISampleData
	{
	}
}
