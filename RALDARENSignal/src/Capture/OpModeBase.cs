using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

namespace RALDAREN.Signal.Capture
{
	/// <summary>
	/// An operation mode of a signal provider, with its own settings and, if it wants, its own
	/// way of capturing.
	/// </summary>
	public abstract class OpModeBase : IXmlLoadable, IXmlWriteable
	{
		public event EventHandler SettingsChanged;

		public virtual bool HasSettingsForm
		{
			get { return false; }
		}

		public virtual void ShowSettingsForm(Form owner_form)
		{
		}

		public virtual void KillSettingsForm()
		{
		}

		/// <summary>
		/// Captures the signals of sp in this mode, or returns null to have sp capture them the
		/// normal way.
		/// </summary>
		public abstract IList CaptureData(ISignalProvider sp);

		public virtual ISettingsProvider GetDataSettings(int key)
		{
			return null;
		}

		public virtual bool FromXmlNode(XmlDocument doc, XmlElement node)
		{
			return true;
		}

		public virtual bool ToXmlNode(XmlDocument doc, XmlElement node)
		{
			return true;
		}

		protected void NotifySettingsChanged()
		{
			if (SettingsChanged != null)
				SettingsChanged(this, new EventArgs());
		}
	}
}
