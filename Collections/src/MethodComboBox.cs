using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using RALDAREN;

namespace Collections
{
	/// <summary>
	/// Summary description for MethodComboBox.
	/// </summary>
	public class MethodComboBox : System.Windows.Forms.ComboBox
	{
		private MethodHashtable mHash;
		private MethodInfo mMethod;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MethodComboBox(System.ComponentModel.IContainer Container) : this()
		{
			Container.Add(this);
		}
		
		public MethodComboBox()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			mHash = new MethodHashtable();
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

		public System.Reflection.MethodInfo Method
		{
			get {return mMethod;}
		}

		public void LoadMethods(Type MethodClass, Type ReturnType, Type[] ParamType, string Category)
		{
			mHash.Clear();
			mHash.Add(MethodClass, ReturnType, ParamType, Category);			
			UpdateCombo();
		}
		
		public void LoadMethods(Type MethodClass, Type ReturnType, Type[] ParamType)
		{
			mHash.Clear();
			mHash.Add(MethodClass, ReturnType, ParamType);
			UpdateCombo();
		}

		private void UpdateCombo()
		{
			this.Items.Clear();
			// Keys are copied and sorted, so entries appear in alphabetical order, unlike
			// SystemTypeComboBox.
			ArrayList arrayList = new ArrayList(mHash.Keys);
			arrayList.Sort();

			foreach(string s in arrayList) 
			{			
				this.Items.Add(s);
			}

			if (Items.Count > 0)
			{
				// Selecting index 0 raises OnSelectedIndexChanged, which sets Method.
				this.SelectedIndex = 0;
			}
		}
		

		/// <summary>
		/// A null SelectedItem after Items.Clear throws on lookup; the message box shows it and
		/// Method keeps its previous value.
		/// </summary>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{			
			try
			{
				mMethod = (MethodInfo)mHash[this.SelectedItem];
			}
			catch (Exception u)
			{
				System.Windows.Forms.MessageBox.Show(u.Message, "Error Selecting This Method", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			base.OnSelectedIndexChanged(e);
		}
	}
}
