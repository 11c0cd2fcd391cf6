using System.Drawing;

namespace CustomForms {
	/// <summary>Interface of objects supporting positioning on the toolbar</summary>
	public interface IFlatBarItem {
	/// <summary>Specifies whether the control is visible</summary>
		bool Visible { get; set; }
	/// <summary>Specifies whether the control is disabled</summary>
		bool Enabled { get; set; }
		/// <summary>Specifies physical size of the control (when it is visible)</summary>
		Size Size { get; set; }
		/// <summary>Specifies physical position of the control (when visible)</summary>
		Rectangle Rectangle { get; set; }
		/// <summary>Sets or gets the text to be shown when user positio mouse over the item</summary>
		string ToolTipText { get; set; }
		/// <summary>Indicates whether there is a group divider</summary>
		bool BeginGroup { get; set; }
	}
}
