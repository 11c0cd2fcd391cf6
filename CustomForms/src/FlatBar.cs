using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace CustomForms
{
	/// <summary>
	/// Flat toolbar: lays its buttons out left to right in Items order, centred vertically, with
	/// an etched divider before each BeginGroup button, and shows their ToolTipText.
	/// </summary>
	public class FlatBar : Control
	{
		private const int MARGIN = 4;
		private const int GROUP_GAP = 8;

		private FlatBarItemCollection mItems;
		private ToolTip mToolTip;
		private bool mShowTopBorder = false;

		public FlatBar()
		{
			mItems = new FlatBarItemCollection(this);
			mToolTip = new ToolTip();
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				mToolTip.Dispose();
			}
			base.Dispose(disposing);
		}

		public FlatBarItemCollection Items
		{
			get
			{
				return mItems;
			}
		}

		public bool ShowToolTips
		{
			get
			{
				return mToolTip.Active;
			}
			set
			{
				mToolTip.Active = value;
			}
		}

		/// <summary>
		/// Draws an etched line along the top edge, which moves the buttons down by its 2 pixels.
		/// </summary>
		public bool ShowTopBorder
		{
			get
			{
				return mShowTopBorder;
			}
			set
			{
				mShowTopBorder = value;
				PerformLayout();
				Invalidate();
			}
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			int top = mShowTopBorder ? 2 : 0;
			int x = MARGIN;
			SuspendLayout();
			foreach (FlatBarButton btn in mItems)
			{
				// While the bar is hidden every button reads as hidden, so all are placed.
				if (btn.Visible || !Visible)
				{
					if (btn.BeginGroup && x > MARGIN)
						x += GROUP_GAP;
					btn.Location = new Point(x, top + (ClientSize.Height - top - btn.Height) / 2);
					x += btn.Width;
				}
			}
			ResumeLayout(false);
			Invalidate();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			PerformLayout();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (mShowTopBorder)
			{
				ControlPaint.DrawBorder3D(e.Graphics, 0, 0, ClientSize.Width, 2, Border3DStyle.Etched, Border3DSide.Top);
			}
			bool first = true;
			foreach (FlatBarButton btn in mItems)
			{
				if (btn.Visible)
				{
					if (btn.BeginGroup && !first)
						ControlPaint.DrawBorder3D(e.Graphics, btn.Left - GROUP_GAP / 2 - 1, btn.Top, 2, btn.Height, Border3DStyle.Etched, Border3DSide.Left);
					first = false;
				}
			}
		}

		private void _ItemAdded(FlatBarButton btn)
		{
			btn.ToolTipChanged += this.Item_ToolTipChanged;
			mToolTip.SetToolTip(btn, btn.ToolTipText);
			Controls.Add(btn);
			PerformLayout();
		}

		private void _ItemRemoved(FlatBarButton btn)
		{
			btn.ToolTipChanged -= this.Item_ToolTipChanged;
			mToolTip.SetToolTip(btn, null);
			Controls.Remove(btn);
			PerformLayout();
		}

		private void Item_ToolTipChanged(object sender, EventArgs e)
		{
			mToolTip.SetToolTip((Control)sender, ((FlatBarButton)sender).ToolTipText);
		}

		/// <summary>
		/// Buttons of a bar, in display order. A collection made on its own (no bar) only keeps the
		/// list.
		/// </summary>
		public class FlatBarItemCollection : CollectionBase
		{
			private FlatBar mOwner;

			public FlatBarItemCollection()
			{
			}

			internal FlatBarItemCollection(FlatBar owner)
			{
				mOwner = owner;
			}

			public FlatBarButton this[int index]
			{
				get
				{
					return (FlatBarButton)List[index];
				}
			}

			public int Add(object value)
			{
				return List.Add(value);
			}

			public void AddRange(FlatBarButton[] values)
			{
				foreach (FlatBarButton btn in values)
					List.Add(btn);
			}

			public void Insert(int index, FlatBarButton value)
			{
				List.Insert(index, value);
			}

			public void Remove(FlatBarButton value)
			{
				List.Remove(value);
			}

			public void RemoveRange(FlatBarButton[] values)
			{
				foreach (FlatBarButton btn in values)
					List.Remove(btn);
			}

			public int IndexOf(FlatBarButton value)
			{
				return List.IndexOf(value);
			}

			protected override void OnInsertComplete(int index, object value)
			{
				if (mOwner != null)
					mOwner._ItemAdded((FlatBarButton)value);
			}

			protected override void OnRemoveComplete(int index, object value)
			{
				if (mOwner != null)
					mOwner._ItemRemoved((FlatBarButton)value);
			}
		}
	}
}
