/*
 * Defines query, get and set kinds, and handlers building request elements and applying responses.
 */
using System.Xml;

namespace RALDAREN.Signal.Simulation
{
	public enum NodeType
	{
		Query,
		Get,
		Set
	}

	public interface INodeHandler
	{
		XmlElement GetMessage(NodeType nt, XmlDocument doc);

		void ApplyResponse(NodeType nt, XmlDocument doc, XmlElement node);
	}
}
