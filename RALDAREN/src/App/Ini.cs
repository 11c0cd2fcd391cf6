// VisualAnalog.ini is an XML file read as follows (element names fixed, other attributes are read
// by the callers from SourceElement):
// <configuration>
//   <object name="main_form">                       Ini.Config.ConfigObject(name)
//     <feature name="internal" enabled="true"/>     IniObject.ConfigFeature(name); enabled defaults to true
//   </object>
//   <object_list name="component_list" rev_level="Release">   Ini.Config.ConfigObjectList(name)
//     <object name="ADC Data Capture" assembly="X.dll" type="Namespace.Class" ...>
//       <feature name="op_modes" enabled="false"/>
//     </object>
//   </object_list>
// </configuration>
// "assembly" (a file, relative to the current folder) and "type" (full name) give the type that
// LoadType/LoadObject create; without "assembly" the type is looked up by Type.GetType.
using System;
using System.Reflection;
using System.Xml;

namespace RALDAREN.App {
	/// <summary>
	/// Holds the configuration loaded from the ini file.
	/// </summary>
	public static class Ini {
		private static IniConfig _config;

		/// <summary>
		/// Loads the file; false when it is missing, not XML or has no "configuration" root.
		/// </summary>
		public static bool Load(string file) {
			_config = null;
			try {
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(file);
				if (doc["configuration"] != null)
					_config = new IniConfig(doc, doc["configuration"]);
			}
			catch (Exception) {}
			return Loaded;
		}
		public static bool Loaded {
			get { return _config != null; }
		}
		public static IniConfig Config {
			get { return _config; }
		}
	}

	public class IniElement {
		private XmlDocument _doc;
		private XmlElement _elem;

		public IniElement(XmlDocument doc, XmlElement elem) {
			_doc = doc;
			_elem = elem;
		}
		public XmlDocument SourceDocument {
			get { return _doc; }
		}
		public XmlElement SourceElement {
			get { return _elem; }
		}
		public string Name {
			get { return _elem.GetAttribute("name"); }
		}
		/// <summary>
		/// Finds the first child element of the given tag whose "name" attribute matches, or null.
		/// </summary>
		protected XmlElement FindChild(string tag, string name) {
			foreach (XmlNode node in _elem.ChildNodes)
				if (node is XmlElement && node.Name == tag && ((XmlElement)node).GetAttribute("name") == name)
					return (XmlElement)node;
			return null;
		}
		protected IniObject FindObject(string name) {
			XmlElement elem = FindChild("object", name);
			return elem == null ? null : new IniObject(_doc, elem);
		}
	}

	/// <summary>
	/// The "configuration" root element.
	/// </summary>
	public class IniConfig : IniElement {
		public IniConfig(XmlDocument doc, XmlElement elem) : base(doc, elem) {}

		public IniObjectList ConfigObjectList(string name) {
			XmlElement elem = FindChild("object_list", name);
			return elem == null ? null : new IniObjectList(SourceDocument, elem);
		}
		public IniObject ConfigObject(string name) {
			return FindObject(name);
		}
	}

	public class IniObjectList : IniElement {
		public IniObjectList(XmlDocument doc, XmlElement elem) : base(doc, elem) {}

		public IniObject ConfigObject(string name) {
			return FindObject(name);
		}
		/// <summary>
		/// The "object" children in file order.
		/// </summary>
		public IniElementList Objects {
			get {
				IniElementList list = new IniElementList();
				foreach (XmlNode node in SourceElement.ChildNodes)
					if (node is XmlElement && node.Name == "object")
						list.Add(new IniObject(SourceDocument, (XmlElement)node));
				return list;
			}
		}
	}

	public class IniObject : IniElement {
		public IniObject(XmlDocument doc, XmlElement elem) : base(doc, elem) {}

		public IniFeature ConfigFeature(string name) {
			XmlElement elem = FindChild("feature", name);
			return elem == null ? null : new IniFeature(SourceDocument, elem);
		}
		public Type LoadType() {
			string type_name = SourceElement.GetAttribute("type");
			if (SourceElement.HasAttribute("assembly"))
				return Assembly.LoadFrom(SourceElement.GetAttribute("assembly")).GetType(type_name, true);
			return Type.GetType(type_name, true);
		}
		/// <summary>
		/// Creates the configured type with the constructor that takes ctorArgs.
		/// </summary>
		public object LoadObject(params object[] ctorArgs) {
			return Activator.CreateInstance(LoadType(), ctorArgs);
		}
	}

	public class IniFeature : IniElement {
		public IniFeature(XmlDocument doc, XmlElement elem) : base(doc, elem) {}

		public bool Enabled {
			get { return !SourceElement.HasAttribute("enabled") || Convert.ToBoolean(SourceElement.GetAttribute("enabled")); }
		}
	}
}
