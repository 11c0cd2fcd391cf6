namespace RALDAREN.Signal
{
	/// <summary>
	/// Describes an interface to an object that supplies debug plot settings.
	/// </summary>
	public interface IDebugPlotSettings : IDataFormatSettings
	{
		/// <summary>
		/// Gets the current debug plot mode.
		/// </summary>
		uint CurrentMode
		{
			get;
		}

		/// <summary>
		/// Gets the stage quantity settings.
		/// </summary>
		int StagesQty
		{
			// StagesQty is an integer count, and XYStageSettings holds the per-stage XY settings.
			get;
		}

		/// <summary>
		/// Gets the XY stage settings.
		/// </summary>
		XYStage[] XYStageSettings
		{
			get;
		}

		/// <summary>
		/// Gets the bit weight settings.
		/// </summary>
		int[] BitWeights
		{
			get;
		}

		/// <summary>
		/// Gets the requested samples setting.
		/// </summary>
		uint RequestedSamples
		{
			get;
		}

		/// <summary>
		/// Gets the maximum clock cycles setting.
		/// </summary>
		uint MaxClkCycles
		{
			get;
		}

		/// <summary>
		/// Gets the debug data source setting.
		/// </summary>
		DbgDataSource DataSource
		{
			// The source is a buffer, a file, or data synthesized by the list.
			get;
		}
	}
}
