using System.Collections.Generic;
using System.Xml;

namespace RALDAREN.Signal.Simulation
{
	/// <summary>
	/// The modes of a simulation, in the engine's order; the index is the mode index.
	/// </summary>
	public class SimulationModeList : List<SimulationMode>, INodeHandler
	{
		public XmlElement GetMessage(NodeType nt, XmlDocument doc)
		{
			if (nt != NodeType.Query)
				throw new SimulationException(string.Format("The given message node type \"{0}\" can not be appended by SimulationModeList.", nt));
			return doc.CreateElement("querymodes");
		}

		public void ApplyResponse(NodeType nt, XmlDocument doc, XmlElement node)
		{
			Clear();
			foreach (XmlNode child in node.ChildNodes)
				if (child is XmlElement)
					Add(new SimulationMode(doc, (XmlElement)child));
		}
	}
}
