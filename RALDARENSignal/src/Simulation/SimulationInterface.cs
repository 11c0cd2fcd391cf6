/*
 * Stores the input and output format, domain, unit and sample frequency of a simulation and fills
 * them from the reply to an interface query. As an INodeHandler it supplies a "queryinterface"
 * element for the outgoing message, then reads the "in" and "out" elements of the reply in
 * ApplyResponse. Only the Query node type is handled; any other type throws SimulationException.
 * GenericSimulation reads these values to check input format, choose run parameters and size its
 * output.
 */
using System;

namespace RALDAREN.Signal.Simulation 
{
	/// <summary>
	/// SimulationInterface stores time-domain input and output characteristics.
	/// </summary>
	public class SimulationInterface : INodeHandler 
	{
		public SimulationInterface()
		{
			_input_format = SignalFormat.Real;
			_input_domain = SignalDomain.Analog;
			_input_unit = "Volts";
			// Both frequencies start at 1.0, so until a reply sets them, an Fout/Fin ratio used in
			// sizing is 1.
			_fin = 1.0;

			_output_format = SignalFormat.Real;	
			_output_domain = SignalDomain.Digital;
			_output_unit = "Codes";
			_fout = 1.0;
		} // SimulationInterface

		/// <summary>
		/// Simulation input format.
		/// </summary>
		public SignalFormat InputFormat
		{
			get
			{
				return _input_format;
			} // get
		} // InputFormat

		/// <summary>
		/// Simulation output format.
		/// </summary>
		public SignalFormat OutputFormat
		{
			get
			{
				return _output_format;
			} // get
		} // OutputFormat

		/// <summary>
		/// Simulation input domain.
		/// </summary>
		public SignalDomain InputDomain
		{
			get
			{
				return _input_domain;
			} // get
		} // InputDomain

		/// <summary>
		/// Simulation output domain.
		/// </summary>
		public SignalDomain OutputDomain
		{
			get
			{
				return _output_domain;
			} // get
		} // OutputDomain

		/// <summary>
		/// Simulation input units.
		/// </summary>
		public string InputUnit
		{
			get
			{
				return _input_unit;
			} // get
		} // InputUnit

		/// <summary>
		/// Simulation output units.
		/// </summary>
		public string OutputUnit
		{
			get
			{
				return _output_unit;
			} // get
		} // OutputUnit

		/// <summary>
		/// Simulation input sample frequency.
		/// </summary>
		public double Fin
		{
			get
			{
				return _fin;
			} // get
		} // Fin

		/// <summary>
		/// Simulation output frequency.
		/// </summary>
		public double Fout
		{
			get
			{
				return _fout;
			} // get
		} // Fout

		/// <summary>
		/// Creates the element in doc but does not append it; the caller attaches it, as
		/// SimulationMessage.AppendNode does.
		/// </summary>
		public System.Xml.XmlElement GetMessage(NodeType nt, System.Xml.XmlDocument doc)
		{
			System.Xml.XmlElement elem;

			switch(nt) 
			{
				case NodeType.Query: 
					elem = doc.CreateElement("queryinterface");
					break;
				default: 
					throw new SimulationException(
						string.Format("The given message node type \"{0}\" can not be appended by SimulationInterface.", 
						nt));
			} // switch
			return elem;
		} // GetMessage

		/// <summary>
		/// Attribute names are matched case-insensitively, unknown attributes are ignored, and any
		/// attribute that is absent keeps its earlier or default value.
		/// </summary>
		public void ApplyResponse(NodeType nt, System.Xml.XmlDocument doc, System.Xml.XmlElement node)
		{
			switch(nt) 
			{
				case NodeType.Query:
					
					// Input interface
					System.Xml.XmlNodeList list = node.GetElementsByTagName("in");
					// GetElementsByTagName searches descendants at any depth, and only the first
					// "in" match is used.
					if (list != null && list.Count > 0) 
					{
						foreach(System.Xml.XmlAttribute attr in list[0].Attributes) 
						{
							// Convert.ToBoolean accepts "true" or "false" in any case; other text
							// throws FormatException.
							if (attr.Name.ToLower() == "is_complex")
								this._input_format = (System.Convert.ToBoolean(attr.Value)) ? SignalFormat.Complex : SignalFormat.Real;

							if (attr.Name.ToLower() == "domain") 
							{
								// Any value other than analog or digital gives Unspecified, which
								// GenericSimulation's run setup rejects with a
								// SimulationException.
								if (attr.Value.ToLower() == "analog")
									this._input_domain = SignalDomain.Analog;
								else if (attr.Value.ToLower() == "digital")
									this._input_domain = SignalDomain.Digital;
								else _input_domain = SignalDomain.Unspecified;
							} // if

							// The unit is stored in lower case, so a reply of "Volts" is kept as
							// "volts", unlike the default.
							if (attr.Name.ToLower() == "unit")
								_input_unit = attr.Value.ToLower();

							// Parsing uses the invariant culture, so "2.5e6" needs a dot as
							// decimal separator on every machine; bad text throws FormatException.
							if (attr.Name.ToLower() == "fin")
								_fin = System.Convert.ToDouble(attr.Value, System.Globalization.CultureInfo.InvariantCulture);
						} // foreach
					} // if

					// Output interface
					list = node.GetElementsByTagName("out");
					// The output side mirrors the input side, reading fout instead of fin.
					if (list != null && list.Count > 0) 
					{
						foreach(System.Xml.XmlAttribute attr in list[0].Attributes) 
						{
							if (attr.Name.ToLower() == "is_complex")
								_output_format = (System.Convert.ToBoolean(attr.Value)) ? SignalFormat.Complex : SignalFormat.Real;

							if (attr.Name.ToLower() == "domain") 
							{
								if (attr.Value.ToLower() == "analog")
									_output_domain = SignalDomain.Analog;
								else if (attr.Value.ToLower() == "digital")
									_output_domain = SignalDomain.Digital;
								else _output_domain = SignalDomain.Unspecified;
							} // if

							if (attr.Name.ToLower() == "unit")
								_output_unit = attr.Value.ToLower();

							if (attr.Name.ToLower() == "fout")
								_fout = System.Convert.ToDouble(attr.Value, System.Globalization.CultureInfo.InvariantCulture);
						} // foreach
					} // if
					break;
				default: 
					throw new SimulationException(
						string.Format("The given response node type \"{0}\" can not be applied to SimulationInterface.", 
						nt));
			} // switch
		} // ApplyResponse

		/// <summary>
		/// Only the constructor and ApplyResponse write these fields; the public properties are
		/// read-only.
		/// </summary>
		SignalFormat _input_format;
		SignalFormat _output_format;
		SignalDomain _input_domain;
		SignalDomain _output_domain;
		string _input_unit;
		string _output_unit;
		double _fin;
		double _fout;
	} // SimulationInterface
} // RALDAREN.Signal.Simulation
