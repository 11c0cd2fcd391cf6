/*
 * Modal picker that copies a list into a ListBox, shows each item through DisplayMember and
 * returns the chosen position through SelectedIndex. OK, Enter or a double-click on an item closes
 * it with DialogResult.OK, and Cancel or Esc closes it with DialogResult.Cancel.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace ResultsBlockControls
{
	/// <summary>
	/// Dialog that lets the user pick one item of a list, shown by its DisplayMember property.
	/// </summary>
	public class SelectForm : Form
	{
		private IList _list;
		internal ListBox lstItems;
		internal Button btnOK;
		internal Button btnCancel;

		public SelectForm()
		{
			lstItems = new ListBox();
			btnOK = new Button();
			btnCancel = new Button();
			lstItems.Bounds = new Rectangle(8, 8, 216, 124);
			lstItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			// A double-click on empty space selects nothing, so it leaves the dialog open. Only a
			// real selection sets OK, which closes the modal dialog.
			lstItems.DoubleClick += delegate { if (lstItems.SelectedIndex > -1) DialogResult = DialogResult.OK; };
			btnOK.Bounds = new Rectangle(68, 140, 75, 23);
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnCancel.Bounds = new Rectangle(149, 140, 75, 23);
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnOK.Anchor = btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new Size(232, 171);
			Controls.AddRange(new Control[] { lstItems, btnOK, btnCancel });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Select";
		}

		public IList List
		{
			get { return _list; }
			set
			{
				_list = value;
				lstItems.Items.Clear();
				// The items are copied once, so later changes to the list do not reach the box. A
				// null value throws in the foreach.
				foreach (object item in value) lstItems.Items.Add(item);
			}
		}

		public string DisplayMember { get { return lstItems.DisplayMember; } set { lstItems.DisplayMember = value; } }

		/// <summary>
		/// Returns -1 when nothing is selected, including after OK with no selection.
		/// </summary>
		public int SelectedIndex { get { return lstItems.SelectedIndex; } set { lstItems.SelectedIndex = value; } }
	}
}
