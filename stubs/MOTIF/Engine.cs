// Stand-in for the MOTIF converter-model engine that RALDAREN.Signal.Simulation.SimulationBase
// drives. It loads a model file (XML: name, description, modes, interface, blocks of properties),
// answers the query/get/set messages SimulationMessage builds (the interface rates in Hz follow
// the GLOBAL fclk, OSR and dt set), and runs the model as an ideal quantiser at the model's
// settings/nbits, settings/range and settings/offset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

[assembly: System.Reflection.AssemblyVersion("1.0.0.0")]
[assembly: System.Reflection.AssemblyFileVersion("1.0.0.0")]

namespace Motif
{
	public static class Engine
	{
		static readonly Dictionary<int, XmlElement> _models = new Dictionary<int, XmlElement>();
		static int _next_key = 1;

		/// <summary>Loads a model file; returns the key of the loaded model.</summary>
		public static int Import(string file)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			if (doc.DocumentElement.Name != "component")
				throw new FormatException(file + " is not a model file.");
			lock (_models)
			{
				_models[_next_key] = doc.DocumentElement;
				return _next_key++;
			}
		}

		public static void Destroy(int key)
		{
			lock (_models) _models.Remove(key);
		}

		/// <summary>Applies the property values a mode of the model sets.</summary>
		public static void SetMode(int key, int index)
		{
			XmlElement model = _Model(key);
			XmlElement mode = (XmlElement)model.SelectNodes("mode")[index];
			foreach (XmlElement set in mode.SelectNodes("property"))
				_Property(model, set.GetAttribute("block"), set.GetAttribute("name")).InnerText = set.InnerText;
		}

		/// <summary>Answers a messages element with one response node per message node.</summary>
		public static string Process(int key, string messages)
		{
			XmlElement model = _Model(key);
			XmlDocument request = new XmlDocument(), response = new XmlDocument();
			request.LoadXml(messages);
			XmlElement root = (XmlElement)response.AppendChild(response.CreateElement("messages"));
			foreach (XmlElement msg in request.DocumentElement.SelectNodes("*"))
			{
				XmlElement r = (XmlElement)root.AppendChild(response.CreateElement(msg.Name));
				switch (msg.Name)
				{
					case "queryversion":
						r.SetAttribute("name", _Text(model, "name"));
						r.SetAttribute("description", _Text(model, "description"));
						r.SetAttribute("motif", typeof(Engine).Assembly.GetName().Version.ToString());
						r.SetAttribute("pmf", model.GetAttribute("version"));
						break;
					case "queryinterface":
						double fin, fout;
						_Rates(model, out fin, out fout);
						foreach (XmlElement e in model.SelectNodes("interface/*"))
							r.AppendChild(response.ImportNode(e, true));
						((XmlElement)r.SelectSingleNode("in")).SetAttribute("fin", fin.ToString("R", CultureInfo.InvariantCulture));
						((XmlElement)r.SelectSingleNode("out")).SetAttribute("fout", fout.ToString("R", CultureInfo.InvariantCulture));
						break;
					case "querymodes":
						foreach (XmlElement mode in model.SelectNodes("mode"))
						{
							XmlElement m = (XmlElement)r.AppendChild(response.CreateElement("mode"));
							m.SetAttribute("mn", mode.GetAttribute("value"));
							m.SetAttribute("mdn", _Text(mode, "name"));
						}
						break;
					case "queryprops":
						foreach (XmlElement block in model.SelectNodes("block"))
							foreach (XmlElement prop in block.SelectNodes("property"))
							{
								XmlElement p = (XmlElement)r.AppendChild(response.CreateElement("prop"));
								p.SetAttribute("bn", block.GetAttribute("name"));
								p.SetAttribute("bdn", block.GetAttribute("display"));
								p.SetAttribute("pn", prop.GetAttribute("name"));
								p.SetAttribute("pdn", prop.GetAttribute("display"));
								p.SetAttribute("t", prop.GetAttribute("type"));
								p.SetAttribute("l", prop.GetAttribute("limits"));
								p.SetAttribute("p", prop.GetAttribute("permission"));
								p.InnerText = prop.InnerText;
							}
						break;
					case "getprop":
					case "setprop":
						XmlElement target = _Property(model, msg.GetAttribute("bn"), msg.GetAttribute("pn"));
						char need = (msg.Name == "getprop") ? 'r' : 'w';
						if (target == null || target.GetAttribute("permission").IndexOf(need) < 0)
						{
							r.SetAttribute("s", "error");
							r.InnerText = string.Format("Property {0}/{1} can not be {2}.", msg.GetAttribute("bn"), msg.GetAttribute("pn"),
								(need == 'r') ? "read" : "written");
							break;
						}
						if (need == 'w')
							target.InnerText = msg.InnerText;
						r.SetAttribute("s", "ok");
						r.InnerText = target.InnerText;
						break;
					default:
						r.SetAttribute("s", "error");
						r.InnerText = "Unknown message " + msg.Name + ".";
						break;
				}
			}
			return root.OuterXml;
		}

		/// <summary>
		/// Quantises n samples to signed codes: (v - offset) / range * 2^nbits, rounded and held
		/// within the nbits range. A complex sample takes two values. With the rates fin and fout of
		/// the interface, output j holds input j * fin / fout.
		/// </summary>
		public static unsafe void RunSamples(ref double input, ref double output, int n, int key)
		{
			XmlElement model = _Model(key);
			int bits = int.Parse(_Property(model, "settings", "nbits").InnerText, CultureInfo.InvariantCulture);
			double range = double.Parse(_Property(model, "settings", "range").InnerText, CultureInfo.InvariantCulture);
			double offset = double.Parse(_Property(model, "settings", "offset").InnerText, CultureInfo.InvariantCulture);
			XmlElement fin = (XmlElement)model.SelectSingleNode("interface/in"), fout = (XmlElement)model.SelectSingleNode("interface/out");
			int width = Convert.ToBoolean(fin.GetAttribute("is_complex")) ? 2 : 1;
			if (Convert.ToBoolean(fout.GetAttribute("is_complex")) != (width == 2))
				throw new NotSupportedException("The model stand-in runs only models whose input and output are both real or both complex.");
			double rate_in, rate_out;
			_Rates(model, out rate_in, out rate_out);
			double ratio = rate_out / rate_in;
			// Same output count as the simulations size their buffers for: 2*floor(n*ratio/2) real
			// values, floor(n*ratio) complex samples.
			int count = (width == 1) ? 2 * (int)Math.Floor(n * ratio / 2) : (int)Math.Floor(n * ratio);
			double max = Math.Pow(2, bits - 1);
			fixed (double* x = &input, y = &output)
			{
				for (int j = 0; j < count * width; j++)
				{
					double code = Math.Round((x[(int)(j / width / ratio) * width + j % width] - offset) / range * 2 * max);
					y[j] = Math.Max(-max, Math.Min(max - 1, code));
				}
			}
		}

		/// <summary>
		/// The interface rates in Hz, from the GLOBAL properties the simulation sets before it
		/// reads them: a digital side runs at fclk; an analog side at OSR * fclk when the other
		/// side is digital (1 / dt = OSR * fclk), at 1 / dt when both sides are analog.
		/// </summary>
		static void _Rates(XmlElement model, out double fin, out double fout)
		{
			bool analog_in = ((XmlElement)model.SelectSingleNode("interface/in")).GetAttribute("domain") == "analog";
			bool analog_out = ((XmlElement)model.SelectSingleNode("interface/out")).GetAttribute("domain") == "analog";
			if (analog_in && analog_out)
			{
				fin = fout = 1 / _Global(model, "dt");
				return;
			}
			double fclk = _Global(model, "fclk");
			double analog = fclk * ((analog_in || analog_out) ? _Global(model, "OSR") : 1);
			fin = analog_in ? analog : fclk;
			fout = analog_out ? analog : fclk;
		}

		static double _Global(XmlElement model, string name)
		{
			return double.Parse(_Property(model, "GLOBAL", name).InnerText, CultureInfo.InvariantCulture);
		}

		static XmlElement _Model(int key)
		{
			XmlElement model;
			lock (_models)
				if (!_models.TryGetValue(key, out model))
					throw new ArgumentException("No model is loaded under key " + key + ".");
			return model;
		}

		static XmlElement _Property(XmlElement model, string block, string name)
		{
			foreach (XmlElement b in model.SelectNodes("block"))
				if (b.GetAttribute("name") == block)
					foreach (XmlElement p in b.SelectNodes("property"))
						if (p.GetAttribute("name") == name)
							return p;
			return null;
		}

		static string _Text(XmlElement e, string child)
		{
			XmlNode node = e.SelectSingleNode(child);
			return (node == null) ? "" : node.InnerText;
		}
	}
}
