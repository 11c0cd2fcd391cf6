// Stands in for Microsoft.VisualBasic.Compatibility.VB6.DriveListBox (a .NET Framework library Mono lacks):
// a drop-down list of the machine's drives, "c: [label]" on Windows, the mount point root elsewhere.
using System;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.VisualBasic.Compatibility.VB6
{
	public class DriveListBox : ComboBox
	{
		public DriveListBox()
		{
			DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (DriveInfo d in DriveInfo.GetDrives())
			{
				if (!d.IsReady || d.DriveType == DriveType.Ram || d.DriveType == DriveType.Unknown)
					continue;
				string name = d.Name.TrimEnd('\\');
				if (name.EndsWith(":"))
				{
					name = name.ToLower();
					if (d.DriveType == DriveType.Fixed && d.VolumeLabel.Length > 0)
						name += " [" + d.VolumeLabel + "]";
				}
				Items.Add(name);
			}
			// Like the VB6 control, the current drive starts selected.
			SelectedIndex = FindString(Path.GetPathRoot(Environment.CurrentDirectory).TrimEnd('\\').ToLower());
		}

		/// <summary>The selected drive as listed, e.g. "c: [System]".</summary>
		public string Drive
		{
			get { return SelectedIndex < 0 ? string.Empty : (string)Items[SelectedIndex]; }
		}
	}
}
