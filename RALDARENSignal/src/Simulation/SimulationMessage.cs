using System;

namespace RALDAREN.Signal.Simulation 
{
	/// <summary>
	/// SimulationMessage encapsulates a simulation request in XML.
	/// </summary>
	public class SimulationMessage 
	{
		/// <summary>
		/// SimulationMessage constructor.
		/// </summary>
		public SimulationMessage()
		{
			_doc = new System.Xml.XmlDocument();
			_elem = _doc.CreateElement("messages");
			_doc.AppendChild(_elem);
			_node_list = new System.Collections.ArrayList();
		} // SimulationMessage

		/// <summary>
		/// List of objects corresponding with each node in simulation message. Each element
		/// is a SimulationMessage.Node object.
		/// </summary>
		public System.Collections.IList NodeList 
		{
			get { return _node_list; }
		}

		/// <summary>
		/// Adds a node to the simulation message corresponding to the given message type (NodeType)
		/// and the simulation setting (INodeHandler).
		/// </summary>
		/// <param name="nt">Message node type.</param>
		/// <param name="nh">Handler that builds the node.</param>
		public void AppendNode(NodeType nt, INodeHandler nh)
		{
			this._elem.AppendChild(nh.GetMessage(nt, _doc));
			_node_list.Add(new Node(nt, nh));
		} // AppendNode

		/// <summary>
		/// Removes existing nodes in simulation message and prepares it for a new message.
		/// </summary>
		public void Reset()
		{
			// RemoveAll on the root also strips any attributes it has, not only its child nodes.
			this._elem.RemoveAll();
			_node_list.Clear();
		} // Reset

		/// <summary>
		/// RALDAREN.Signal.Simulation.SimulationMessage.ToString() implementation.
		/// </summary>
		/// <returns>Outer XML of the message.</returns>
		public override string ToString()
		{
			// Returns only the messages element and its children, without an XML declaration.
			return this._elem.OuterXml;
		} // ToString

		/// <summary>
		/// Pairs each message node with the handler that built it, so the same handler can apply
		/// the matching response.
		/// </summary>
		internal class Node
		{
			internal Node(NodeType nt, INodeHandler nh)
			{
				Type = nt;
				Handler = nh;
			} // Node

			internal NodeType Type;
			internal INodeHandler Handler;
		} // Node

		System.Xml.XmlDocument _doc;
		System.Xml.XmlElement _elem;
		System.Collections.IList _node_list;
	} // SimulationMessage
} // RALDAREN.Signal.Simulation
