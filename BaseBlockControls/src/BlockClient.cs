using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;

namespace BaseBlockControls
{	
	/// <summary>
	/// Client area panel of a block. It inherits the block mouse events from BlockPanel.
	/// </summary>
	public class BlockClient : BlockPanel
	{
	/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		protected internal BlockClient(System.ComponentModel.IContainer Container) : this()
		{
			Container.Add(this);
		}
	
		protected internal BlockClient() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[DebuggerStepThrough]
		private void InitializeComponent()
		{
		}
		#endregion
		#endregion
	}
}
