using System.Collections.Generic;
using System.Xml;

namespace RALDAREN.Signal.Simulation
{
	/// <summary>
	/// The properties of a simulation, found by internal name or by block and internal name.
	/// </summary>
	public class SimulationPropertyList : List<SimulationProperty>, INodeHandler
	{
		/// <summary>
		/// The first property with this internal name, or null.
		/// </summary>
		public SimulationProperty this[string prop_name]
		{
			get { return Find(p => p.InternalName == prop_name); }
		}

		/// <summary>
		/// The property of this block with this internal name, or null.
		/// </summary>
		public SimulationProperty this[string block_name, string prop_name]
		{
			get { return Find(p => p.BlockName == block_name && p.InternalName == prop_name); }
		}

		/// <summary>
		/// The properties in the given block with the given name and permission; a null argument
		/// matches anything.
		/// </summary>
		public SimulationPropertyList FilterFor(string block_name, string prop_name, SimulationProperty.PermissionLevel? permission)
		{
			return _Filter(block_name, prop_name, permission, true);
		}

		/// <summary>
		/// The properties outside the given block and without the given name, that have the given
		/// permission; a null argument matches anything.
		/// </summary>
		public SimulationPropertyList FilterAgainst(string block_name, string prop_name, SimulationProperty.PermissionLevel? permission)
		{
			return _Filter(block_name, prop_name, permission, false);
		}

		SimulationPropertyList _Filter(string block_name, string prop_name, SimulationProperty.PermissionLevel? permission, bool match)
		{
			SimulationPropertyList list = new SimulationPropertyList();
			foreach (SimulationProperty p in this)
			{
				if ((block_name == null || (p.BlockName == block_name) == match) &&
					(prop_name == null || (p.InternalName == prop_name) == match) &&
					(permission == null || p.Permission == permission))
					list.Add(p);
			}
			return list;
		}

		public XmlElement GetMessage(NodeType nt, XmlDocument doc)
		{
			if (nt != NodeType.Query)
				throw new SimulationException(string.Format("The given message node type \"{0}\" can not be appended by SimulationPropertyList.", nt));
			return doc.CreateElement("queryprops");
		}

		public void ApplyResponse(NodeType nt, XmlDocument doc, XmlElement node)
		{
			Clear();
			foreach (XmlNode child in node.ChildNodes)
				if (child is XmlElement)
					Add(new SimulationProperty(doc, (XmlElement)child));
		}
	}
}
