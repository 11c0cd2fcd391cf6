namespace RALDAREN.Signal.Simulation 
{
	/// <summary>
	/// Simulation mode.
	/// </summary>
	public sealed class SimulationMode : SimulationSetting 
	{
		/// <summary>
		/// Mode constructor.
		/// </summary>
		/// <param name="internal_name">Internal reference name of mode.</param>
		/// <param name="display_name">Descriptive name for displaying purposes.</param>
		/// <param name="description">Detailed description of mode.</param>
		public SimulationMode(
			string internal_name, 
			string display_name, 
			string description) 
		{
			Initialize(internal_name, display_name, description);
		} // SimulationMode

		/// <summary>
		/// Builds a mode from a query response element.
		/// </summary>
		internal SimulationMode(System.Xml.XmlDocument doc, System.Xml.XmlElement node) 
		{
			ApplyResponse(NodeType.Query, doc, node);
		} // SimulationMode

		/// <summary>
		/// Modes are only read from responses and never sent, so every node type throws.
		/// </summary>
		public override System.Xml.XmlElement GetMessage(NodeType nt, System.Xml.XmlDocument doc)
		{
			throw new SimulationException(
				string.Format(
				"The given message node type \"{0}\" can not be appended by SimulationMode.", 
				nt));
		} // GetMessage

		public override void ApplyResponse(NodeType nt, System.Xml.XmlDocument doc, System.Xml.XmlElement node)
		{
			switch(nt) 
			{
				case NodeType.Query: 
					// mdn is used as both the display name and the description. A missing
					// attribute gives an empty string, because GetAttribute returns String.Empty
					// rather than null.
					string mn = node.GetAttribute("mn"), mdn = node.GetAttribute("mdn");
					Initialize(mn, mdn, mdn);
					break;
				default: 
					throw new SimulationException(
						string.Format("The given response node type \"{0}\" can not be applied to SimulationMode.", 
						nt));
			} // switch
		} // ApplyResponse
	} // SimulationMode
} // RALDAREN.Signal.Simulation
