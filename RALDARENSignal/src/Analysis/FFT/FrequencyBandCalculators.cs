/*
 * Provides an overridable base for frequency band calculators, and each of its hooks by default
 * passes its input through unchanged. A band becomes a one-item sequence, band lists and
 * frequencies are returned as given, and there is no settings control. XML load and save do
 * nothing but report success. Each calculator carries a display name and description plus a
 * separate script name, which is exposed only through IScriptable. StandardBandCalculator takes
 * all of these defaults.
 */
using System.Xml;
using RALDAREN.Scripting;
using System.Collections.Generic;

namespace RALDAREN.Signal.Analysis.FFT
{
	public abstract class FrequencyBandCalculator : ISettingsControlProvider, IDescriptive, IXmlLoadable, IXmlWriteable, IScriptable
	{
		protected FrequencyBandCalculator( string name, string scriptName, string description )
		{
			_name = name;
			_scriptName = scriptName;
			_description = description;
		}

		/// <summary>
		/// Reads the name and ScriptName attributes, which are empty if absent; Description falls
		/// back to empty when missing.
		/// </summary>
		protected FrequencyBandCalculator( XmlElement elem )
		{
			_name = elem.GetAttribute( "name" );
			_scriptName = elem.GetAttribute( "ScriptName" );
			_description = elem.HasAttribute( "Description" ) ? elem.GetAttribute( "Description" ) : "";
		}

		/// <summary>
		/// Returns the same band instance wrapped in a one-element array, not a copy.
		/// </summary>
		public virtual IEnumerable<FrequencyBand> ConfigureBand( FrequencyBand inputBand, double fs, bool complex )
		{
			return new FrequencyBand[] { inputBand };
		}

		public virtual FrequencyBandList PreConfigureBandList( FrequencyBandList input_list, double[] fft_data, double fs, bool complex )
		{
			return input_list;
		}

		public virtual FrequencyBandList PostConfigureBandList( FrequencyBandList input_list, double[] fft_data, double fs, bool complex )
		{
			return input_list;
		}

		public virtual double AdjustFoundFrequency( double inputFrequency, double fs, bool complex )
		{
			return inputFrequency;
		}

		public virtual double CalculateFinalFrequency( double inputFrequency, double fs, bool complex )
		{
			return inputFrequency;
		}

		#region ISettingsControlProvider Members

		public virtual ISettingsControl SettingsControl
		{
			get
			{
				// Returns null by default, and ApplySettings likewise ignores its argument.
				return null;
			}
		}

		public virtual void ApplySettings( ISettingsControl settings_control )
		{
		}

		#endregion

		#region IDescriptive Members

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}
		private string _name;

		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description = value;
			}
		}
		private string _description;

		#endregion

		#region IXmlLoadable Members

		public virtual bool FromXmlNode( XmlDocument doc, System.Xml.XmlElement node )
		{
			return true;
		}

		#endregion

		#region IXmlWriteable Members

		public virtual bool ToXmlNode( XmlDocument doc, System.Xml.XmlElement node )
		{
			return true;
		}

		#endregion

		#region IScriptable Members

		/// <summary>
		/// Explicit implementation, so the script name is seen only through an IScriptable
		/// reference, while Name gives the display name.
		/// </summary>
		string IScriptable.Name
		{
			get
			{
				return _scriptName;
			}
			set
			{
				_scriptName = value;
			}
		}
		private string _scriptName;
		#endregion
	}

	public class StandardBandCalculator : FrequencyBandCalculator
	{
		public StandardBandCalculator() : base( "Standard", "StandardBandCalc", "" )
		{
		}
	}
}
