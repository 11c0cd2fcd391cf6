using System;
using System.Collections;
using System.Xml;

namespace RALDAREN.Signal.Simulation
{
	/// <summary>
	/// A simulation of a model file run by the MOTIF converter-model engine. Queries and property
	/// reads and writes go to the engine as SimulationMessage XML; the response holds one node
	/// per message node, in order, which the node's handler applies.
	/// </summary>
	public abstract class SimulationBase : ISimulation, IDisposable
	{
		string _file_name;
		string _name;
		string _description;
		int _key;
		int _mode_index;
		SimulationModeList _modes;
		ISimulationVersion _version;

		/// <summary>
		/// Loads the model file and selects its first mode.
		/// </summary>
		/// <param name="pmf_name">Full path of the model file.</param>
		protected SimulationBase(string pmf_name)
		{
			_file_name = pmf_name;
			_key = ImportPMF(pmf_name);
			_version = QueryVersionInfo();
			_name = _version.Name;
			_description = _version.Description;
			_modes = QueryModes();
			_mode_index = -1;
			if (_modes.Count > 0)
				SetMode(0);
		}

		public event EventHandler SelectedModeChanged;

		public event EventHandler PropertyValuesChanged;

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		/// <summary>
		/// The engine's key for this simulation.
		/// </summary>
		public int Key
		{
			get { return _key; }
		}

		public string FileName
		{
			get { return _file_name; }
		}

		public ISimulationVersion VersionInfo
		{
			get { return _version; }
		}

		/// <summary>
		/// Input and output of the model, queried on each read since rates can follow properties.
		/// </summary>
		public SimulationInterface InterfaceInfo
		{
			get { return QueryInterface(); }
		}

		public SimulationModeList Modes
		{
			get { return _modes; }
		}

		public int SelectedModeIndex
		{
			get { return _mode_index; }
			set
			{
				SetMode(value);
				OnSelectedModeChanged(new EventArgs());
			}
		}

		public SimulationMode SelectedMode
		{
			get { return (_mode_index < 0) ? null : _modes[_mode_index]; }
		}

		public string GetProp(string block_name, string prop_name)
		{
			SimulationProperty prop = _NewProperty(block_name, prop_name, "");
			_Send(NodeType.Get, prop);
			return prop.Value;
		}

		public void SetProp(string block_name, string prop_name, string value)
		{
			_Send(NodeType.Set, _NewProperty(block_name, prop_name, value));
			OnPropertyValuesChanged(new EventArgs());
		}

		public SimulationPropertyList GetGlobalProperties()
		{
			return QueryProperties().FilterFor("GLOBAL", null, null);
		}

		/// <summary>
		/// Loads the model file again, keeping the selected mode and the property values.
		/// </summary>
		public void Reload()
		{
			SimulationPropertyList props = QueryProperties().FilterFor(null, null, SimulationProperty.PermissionLevel.ReadWrite);
			Destroy();
			_key = ImportPMF(_file_name);
			if (_mode_index >= 0)
				SetMode(_mode_index);
			SimulationMessage msg = new SimulationMessage();
			foreach (SimulationProperty prop in props)
				msg.AppendNode(NodeType.Set, prop);
			_Send(msg);
		}

		/// <summary>
		/// Restores the property values of the model file, in the selected mode.
		/// </summary>
		public virtual void CancelPropertyValues()
		{
			Destroy();
			_key = ImportPMF(_file_name);
			if (_mode_index >= 0)
				SetMode(_mode_index);
			OnPropertyValuesChanged(new EventArgs());
		}

		public void Dispose()
		{
			Destroy();
		}

		public abstract IList Run(IList input_data);

		public abstract Type GetInputSignalType(int key);

		/// <summary>
		/// Runs n input samples of the simulation with the given key through the engine. Each
		/// buffer is passed by its first element; a complex sample takes two values.
		/// </summary>
		public static void RunSamples(ref double input, ref double output, int n, int key)
		{
			Motif.Engine.RunSamples(ref input, ref output, n, key);
		}

		/// <summary>
		/// Loads a model file into the engine and returns its key.
		/// </summary>
		protected virtual int ImportPMF(string pmf)
		{
			return Motif.Engine.Import(pmf);
		}

		protected virtual void SetMode(int index)
		{
			Motif.Engine.SetMode(_key, index);
			_mode_index = index;
		}

		protected virtual void Destroy()
		{
			Motif.Engine.Destroy(_key);
		}

		protected virtual ISimulationVersion QueryVersionInfo()
		{
			SimulationVersion version = new SimulationVersion();
			_Send(NodeType.Query, version);
			return version;
		}

		protected virtual SimulationModeList QueryModes()
		{
			SimulationModeList modes = new SimulationModeList();
			_Send(NodeType.Query, modes);
			return modes;
		}

		protected virtual SimulationPropertyList QueryProperties()
		{
			SimulationPropertyList props = new SimulationPropertyList();
			_Send(NodeType.Query, props);
			return props;
		}

		protected virtual SimulationInterface QueryInterface()
		{
			SimulationInterface info = new SimulationInterface();
			_Send(NodeType.Query, info);
			return info;
		}

		protected virtual void OnSelectedModeChanged(EventArgs e)
		{
			if (SelectedModeChanged != null)
				SelectedModeChanged(this, e);
		}

		protected virtual void OnPropertyValuesChanged(EventArgs e)
		{
			if (PropertyValuesChanged != null)
				PropertyValuesChanged(this, e);
		}

		static SimulationProperty _NewProperty(string block_name, string prop_name, string value)
		{
			return new SimulationProperty(prop_name, prop_name, "", block_name, block_name, value, "", "",
				SimulationProperty.PermissionLevel.ReadWrite);
		}

		void _Send(NodeType nt, INodeHandler nh)
		{
			SimulationMessage msg = new SimulationMessage();
			msg.AppendNode(nt, nh);
			_Send(msg);
		}

		void _Send(SimulationMessage msg)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(Motif.Engine.Process(_key, msg.ToString()));
			int i = 0;
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
			{
				SimulationMessage.Node sent = (SimulationMessage.Node)msg.NodeList[i++];
				sent.Handler.ApplyResponse(sent.Type, doc, (XmlElement)node);
			}
		}

		/// <summary>
		/// Version information from a queryversion response.
		/// </summary>
		class SimulationVersion : ISimulationVersion, INodeHandler
		{
			string _name, _description, _motif, _pmf;

			public string Name { get { return _name; } }
			public string Description { get { return _description; } }
			public string MotifVersion { get { return _motif; } }
			public string PMFVersion { get { return _pmf; } }

			public XmlElement GetMessage(NodeType nt, XmlDocument doc)
			{
				return doc.CreateElement("queryversion");
			}

			public void ApplyResponse(NodeType nt, XmlDocument doc, XmlElement node)
			{
				_name = node.GetAttribute("name");
				_description = node.GetAttribute("description");
				_motif = node.GetAttribute("motif");
				_pmf = node.GetAttribute("pmf");
			}
		}
	}
}
