using System;
using System.Windows.Forms;

using DataTypes;
using Collections;
using BlockGraphCtls;

namespace ResultsBlockControls
{
	public partial class RB_Graph
	{
		private void _InitData()
		{	// New graph data for each plot and empty per-update lists
			_graph_data = new BlockGraphCtls.GraphData[_graphs.Length];
			for (int i = 0; i <= _graphs.Length - 1; i++)
				_graph_data[i] = new GraphDataClass();
			_data_types = new Type[_graphs.Length];
			_tree_nodes = new TreeNode[(int)pnlInput.NodeCount];
			_input_data.Clear();
			_results_list.Clear();
			_results_settings_list.Clear();
		}

		private int _AddPlotData(BlockGraphCtls.GraphData gd, IPlotData data, int node_index, int color_index)
		{	// Adds the data's panels to the graph; the first data sets the axes, later data widen the bounds
			GraphBounds bounds = data.GetBounds();
			bool first = gd.PanelList.Count == 0;

			gd.PanelList.Add(data.GetPanel());
			if (data is IPlotHelperData && ((IPlotHelperData)data).GetHelperPanel() != null)
				gd.PanelList.Add(((IPlotHelperData)data).GetHelperPanel());

			if (first)
			{
				data.UpdateAxes(gd.get_XAxis(), gd.get_YAxis(), bounds);
				gd.get_Bounds().Copy(bounds);
			}
			else
				_AdjustBounds(gd.get_Bounds(), bounds);

			if (data is IKeyValueProvider)
				_AddResultsData((IKeyValueProvider)data, node_index, color_index);

			return color_index + 1;
		}
	}
}
