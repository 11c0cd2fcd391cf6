/*
 * Holds a coherent flag and an ordered ToneList of WD_CWTone items, raising NotifyDataChange when
 * the flag or the whole list is replaced. The tones feed an editable grid through GetTableSource
 * and GetTableStyle, whose columns bind by property name to each tone. Copies carry the flag and
 * add a Clone() of each tone, and the tooltip summarises at most four tones.
 */
using System;
using RALDAREN;
using BaseBlockControls;
using DataTypes;
using System.Collections;
using System.Windows.Forms;

namespace WireDataTypes
{
	/// <summary>
	/// WD_CWTone_List - Wire data object containing a list of tones
	/// </summary>
	[DisplayInfo("Tone List", "Contains a list of tone characteristics.")]
	public class WD_CWTone_List : WireData, IGridData
	{
		private bool mCoherent;
		private ToneList mTones;

		/// <summary>
		/// The parameterless form defaults to coherent.
		/// </summary>
		public WD_CWTone_List() :
			this(true)
		{

		}

		public WD_CWTone_List(bool Coherent)
		{
			mCoherent = Coherent;
			mTones = new ToneList();
			// Sets the inherited colour field to purple for this data type.
			mColor = System.Drawing.Color.Purple;
		}

		public bool Coherent
		{
			get
			{
				return mCoherent;
			}
			set
			{
				if (value != mCoherent)
				{
					mCoherent = value;
					NotifyDataChange();
				}
			}
		}

		public ToneList Tones
		{
			get
			{
				return mTones;
			}
			set
			{
				// Compares list references, so only swapping in another list notifies; adding or
				// removing tones inside the current list raises nothing here.
				if (value != mTones)
				{
					mTones = value;
					NotifyDataChange();
				}
			}
		}

		#region IGridData members
		public IList GetTableSource()
		{
			// The new ArrayList holds the same tone objects, so grid edits reach each tone through
			// its property setters, while adding or removing rows leaves mTones unchanged.
			ArrayList toneList = new ArrayList();

			for (int i = 0; i <= mTones.Count - 1; i++)
			{
				toneList.Add(mTones[i]);
			}
			return toneList;
		}

		public System.Windows.Forms.DataGridTableStyle GetTableStyle()
		{
			System.Windows.Forms.DataGridTableStyle tableStyle;
			System.Windows.Forms.DataGridTextBoxColumn dataGridEditbox_G;
			System.Windows.Forms.DataGridBoolColumn dataGridCheckbox_G;

			tableStyle = new System.Windows.Forms.DataGridTableStyle();
			// Matches the type name of the list from GetTableSource so the DataGrid applies this
			// style; each MappingName binds to the WD_CWTone property of that name.
			tableStyle.MappingName = "ArrayList";
			tableStyle.RowHeaderWidth = 24;

			dataGridCheckbox_G = new System.Windows.Forms.DataGridBoolColumn();
			dataGridCheckbox_G.MappingName = "Enabled";
			dataGridCheckbox_G.HeaderText = "";
			dataGridCheckbox_G.AllowNull = false;
			dataGridCheckbox_G.Width = 32;
			tableStyle.GridColumnStyles.Add(dataGridCheckbox_G);

			dataGridEditbox_G = new System.Windows.Forms.DataGridTextBoxColumn();
			dataGridEditbox_G.MappingName = "Frequency";
			dataGridEditbox_G.HeaderText = "Frequency (MHz)";
			dataGridEditbox_G.Width = 112;
			tableStyle.GridColumnStyles.Add(dataGridEditbox_G);

			dataGridEditbox_G = new System.Windows.Forms.DataGridTextBoxColumn();
			dataGridEditbox_G.MappingName = "CoherentFrequency";
			dataGridEditbox_G.HeaderText = "Actual (MHz)";
			// CoherentFrequency has only a getter, so this column cannot be edited.
			dataGridEditbox_G.ReadOnly = true;
			dataGridEditbox_G.Width = 112;
			tableStyle.GridColumnStyles.Add(dataGridEditbox_G);

			dataGridEditbox_G = new System.Windows.Forms.DataGridTextBoxColumn();
			dataGridEditbox_G.MappingName = "Amplitude";
			dataGridEditbox_G.HeaderText = "Amplitude (dB)";
			dataGridEditbox_G.Width = 96;
			tableStyle.GridColumnStyles.Add(dataGridEditbox_G);

			dataGridEditbox_G = new System.Windows.Forms.DataGridTextBoxColumn();
			dataGridEditbox_G.MappingName = "Phase";
			dataGridEditbox_G.HeaderText = "Phase (\x00b0)";
			dataGridEditbox_G.Width = 64;
			tableStyle.GridColumnStyles.Add(dataGridEditbox_G);

			return tableStyle;
		}
		#endregion

		protected override WireData CreateNewCopy(bool shallow)
		{
			// Create a blank WD
			WD_CWTone_List NewCopy = new WD_CWTone_List(this.mCoherent);
			// Ask it to base the copy on ourselves (the original WD)
			CopyTo(NewCopy, shallow);
			// Return it
			return NewCopy;
		}

		protected override void CopyTo(WireData Value, bool shallow)
		{
			base.CopyTo(Value, shallow);
			if (Value is WD_CWTone_List)
			{
				WD_CWTone_List newtoneList = (WD_CWTone_List)Value;
				newtoneList.Coherent = Coherent;
				// Appends to whatever the target already holds; the shallow flag does not change
				// how tones are copied.
				for (int i = 0; i <= mTones.Count - 1; i++)
				{
					// Each tone is added as a Clone() cast back to WD_CWTone rather than as the
					// original reference.
					newtoneList.Tones.Add((WD_CWTone)mTones[i].Clone());
				}
			}
		}

		public override string getToolTip()
		{
			DisplayInfoAttribute attribute = new DisplayInfoAttribute("Undefined");
			string name = "";
			if (Attribute.IsDefined(Type.GetType(this.ToString()), typeof(DisplayInfoAttribute)))
			{
				attribute = (DisplayInfoAttribute)Attribute.GetCustomAttribute(Type.GetType(this.ToString()), typeof(DisplayInfoAttribute));
			}

			name += attribute.Name + "\n";
			name += "Data Length : " + mTones.Count.ToString() + "\n";
			name += "Coherent:" + mCoherent.ToString() + "\n";
			name += "Data:\n";
			// Stops after four tones; with fewer than four all are shown, otherwise tones 0 and 1,
			// a "..." line, then tones 2 and 3, so 10 tones print tones 0, 1, "...", 2, 3.
			for (int i = 0; i < 20; i++)
			{
				if (mTones.Count == i || i == 4)
				{
					break;
				}
				else if (mTones !=null)
				{
					if (mTones.Count < 4 || i < 2)
					{
						name += mTones[i].getToolTip() + "\n";
					}
					else if (i >= 2)
					{
						if (i == 2)
						{
							name += "...\n";
						}
						name += mTones[i].getToolTip() + "\n";
					}
				}
			}

			return name;
		}
	}
}
