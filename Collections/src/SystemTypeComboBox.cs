using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using RALDAREN;

namespace Collections
{
	/// <summary>
	/// Summary description for SystemTypeComboBox.
	/// </summary>
	public class SystemTypeComboBox : System.Windows.Forms.ComboBox
	{
		/// <summary>
		/// Replaced by LoadHashtable, so the combo may share and clear a table owned by the caller.
		/// </summary>
		private SystemTypeHashtable mHash;
		private Type mType;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SystemTypeComboBox(System.ComponentModel.IContainer Container) : this()
		{
			Container.Add(this);
		}
		
		public SystemTypeComboBox()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			mHash = new SystemTypeHashtable();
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

		public void LoadHashtable(SystemTypeHashtable hashtable)
		{
		
			mHash = hashtable;
			UpdateCombo();
		}
		
		/// <summary>
		/// Each load clears the table, then rebuilds the items and selects the first one, so
		/// SystemType is set right away.
		/// </summary>
		public void LoadAssembly(Assembly a)
		{
			mHash.Clear();
			mHash.Add(a);
			UpdateCombo();
		}
		
		public void LoadAssembly(Assembly a, Type BaseClass)
		{
			mHash.Clear();
			mHash.Add(a, BaseClass);
			UpdateCombo();
		}

		public void LoadAssembly(Assembly a, Type BaseClass, Type[] AttrTypes)
		{
			mHash.Clear();
			mHash.Add(a, BaseClass, AttrTypes);
			UpdateCombo();
		}
		
		private void UpdateCombo()
		{
			// Items follow Hashtable key order, which is not sorted and can change between loads.
			this.Items.Clear();
			ICollection coll = mHash.Keys;
			foreach(string s in coll) 
			{
			
				this.Items.Add(s);
			}

			if (Items.Count > 0)
			{
				// Setting SelectedIndex raises OnSelectedIndexChanged, which is what fills mType.
				this.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// When Items is cleared, SelectedItem becomes null and indexing the Hashtable with a null
		/// key throws; the message box reports it and mType keeps its old value.
		/// </summary>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{			
			try
			{
				mType = mHash[this.SelectedItem];
			}
			catch (Exception u)
			{
				System.Windows.Forms.MessageBox.Show(u.Message, "Error Selecting This Type", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			base.OnSelectedIndexChanged(e);
		}

		public System.Type SystemType
		{
			get{return mType;}
		}
		

	}
}
