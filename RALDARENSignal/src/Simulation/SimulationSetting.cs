using System.Xml;

namespace RALDAREN.Signal.Simulation
{
	/// <summary>
	/// A named setting of a simulation (a mode or a property) that builds its own message nodes
	/// and applies the engine's responses to them.
	/// </summary>
	public abstract class SimulationSetting : INodeHandler
	{
		string _internal_name = "";
		string _name = "";
		string _description = "";

		/// <summary>
		/// Internal reference name, as the engine knows the setting.
		/// </summary>
		public string InternalName
		{
			get { return _internal_name; }
		}

		/// <summary>
		/// Name for display.
		/// </summary>
		public string Name
		{
			get { return _name; }
		}

		public string Description
		{
			get { return _description; }
		}

		protected void Initialize(string internal_name, string display_name, string description)
		{
			_internal_name = internal_name;
			_name = display_name;
			_description = description;
		}

		public abstract XmlElement GetMessage(NodeType nt, XmlDocument doc);

		public abstract void ApplyResponse(NodeType nt, XmlDocument doc, XmlElement node);

		public override string ToString()
		{
			return _name;
		}
	}
}
