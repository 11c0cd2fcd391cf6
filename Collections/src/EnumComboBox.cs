using System;
using System.ComponentModel;
using System.Windows.Forms;
using RALDAREN;

namespace Collections
{
	/// <summary>
	/// Summary description for EnumComboBox.
	/// </summary>
	public class EnumComboBox : System.Windows.Forms.ComboBox
	{
		/// <summary>
		/// Lets the caller supply display text for each enum value; the order of the items still
		/// matches Enum.GetValues.
		/// </summary>
		public delegate string ValueToString(Type enumType, object value);
		
		private Array mValues;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public EnumComboBox(System.ComponentModel.IContainer Container) : this()
		{
			Container.Add(this);
		}
		
		public EnumComboBox()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// enumType must be an enum, or GetValues throws. An enum with no members makes
		/// SelectedIndex = 0 throw.
		/// </summary>
		public void LoadEnum(Type enumType, ValueToString DlgToString)
		{			
			mValues = Enum.GetValues(enumType);
			this.Items.Clear();
			for (int i=0; i<=mValues.Length-1; i++)
			{
				Items.Add(DlgToString(enumType, mValues.GetValue(i)));
			}
			SelectedIndex = 0;
		}
		
		public void LoadEnum(Type enumType)
		{
			mValues = Enum.GetValues(enumType);			
			this.Items.Clear();
			for (int i=0; i<=mValues.Length-1; i++)
			{
				Items.Add(mValues.GetValue(i).ToString());
			}
			SelectedIndex = 0;
		}
		
		/// <summary>
		/// Relies on item i matching mValues[i]. Reading it before any load, or with SelectedIndex
		/// at -1, throws.
		/// </summary>
		public object EnumValue
		{
			get
			{
				return mValues.GetValue(SelectedIndex);
			}
		}

	}
}
