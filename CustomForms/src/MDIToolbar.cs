using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CustomForms
{
	/// <summary>
	/// Strip along one inner edge of an MDIContainerForm holding docked MDIToolForm objects. The
	/// forms share the strip's length in Forms order, the last one filling what is left; a
	/// splitter on the inner side resizes the strip.
	/// </summary>
	public class MDIToolbar : Panel
	{
		/// <summary>
		/// Least length along the strip a docked form gets; a strip with no room for one more is
		/// Full.
		/// </summary>
		private const int MIN_FORM_LENGTH = 100;

		private MDIToolFormsCollection mForms;
		private Splitter mSplitter;
		private bool mChangingVisible = false;
		private bool mArranging = false;

		public event MDIToolFormEventHandler FormAdded;
		public event MDIToolFormEventHandler FormRemoved;
		public event MDIToolFormEventHandler FormDocked;
		public event MDIToolFormEventHandler FormUnDocked;
		public event MDIToolFormEventHandler FormVisibleChanged;

		public MDIToolbar(IContainer Container) : this()
		{
			// Adding to the container lets it dispose this toolbar along with itself.
			Container.Add(this);
		}

		public MDIToolbar()
		{
			mSplitter = new Splitter();
			mForms = new MDIToolFormsCollection();
			mForms.FormAdded += this.Forms_FormAdded;
			mForms.FormRemoved += this.Forms_FormRemoved;
			// Mono loops on showing a docked form of zero height (collapsed main window).
			MinimumSize = new Size(1, 1);
		}

		public MDIToolFormsCollection Forms
		{
			get
			{
				return mForms;
			}
		}

		public Control ToolbarSplitter
		{
			get
			{
				return mSplitter;
			}
		}

		public bool Full
		{
			get
			{
				return (mForms.GetDockCount() + 1) * MIN_FORM_LENGTH > (_Vertical ? Height : Width);
			}
		}

		/// <summary>
		/// Places the strip on the given edge of Inner, a quarter of Inner thick.
		/// </summary>
		public void SetInitialSize(DockStyle Dock, Rectangle Inner)
		{
			switch (Dock)
			{
				case DockStyle.Left:
					Bounds = new Rectangle(Inner.Left, Inner.Top, Inner.Width / 4, Inner.Height);
					break;
				case DockStyle.Right:
					Bounds = new Rectangle(Inner.Right - Inner.Width / 4, Inner.Top, Inner.Width / 4, Inner.Height);
					break;
				case DockStyle.Top:
					Bounds = new Rectangle(Inner.Left, Inner.Top, Inner.Width, Inner.Height / 4);
					break;
				case DockStyle.Bottom:
					Bounds = new Rectangle(Inner.Left, Inner.Bottom - Inner.Height / 4, Inner.Width, Inner.Height / 4);
					break;
			}
		}

		/// <summary>
		/// Puts Forms[index] into the strip. The first form docked sets the strip's thickness.
		/// </summary>
		public void DockForm(int index)
		{
			MDIToolForm frm = mForms[index];
			if (frm.Parent != this)
			{
				if (mForms.GetDockCount() == 0)
				{
					if (_Vertical)
						Width = frm.Width;
					else
						Height = frm.Height;
				}
				Controls.Add(frm);
			}
			frm.MDIDock = Dock;
			PerformLayout();
			OnFormDocked(new MDIToolFormEventArgs(frm));
		}

		/// <summary>
		/// Takes Forms[index] out of the strip, keeping its place on screen for when it floats.
		/// It stays in Forms until removed.
		/// </summary>
		public void UnDockForm(int index, DockStyle NextMDIDock)
		{
			MDIToolForm frm = mForms[index];
			if (frm.Parent == this)
			{
				Point pt = PointToScreen(frm.Location);
				_Release(frm);
				frm.Location = pt;
			}
			frm.MDIDock = NextMDIDock;
			OnFormUnDocked(new MDIToolFormEventArgs(frm));
		}

		protected virtual void OnFormAdded(MDIToolFormEventArgs e)
		{
			if (FormAdded != null)
				FormAdded(this, e);
		}
		protected virtual void OnFormRemoved(MDIToolFormEventArgs e)
		{
			if (FormRemoved != null)
				FormRemoved(this, e);
		}
		protected virtual void OnFormDocked(MDIToolFormEventArgs e)
		{
			if (FormDocked != null)
				FormDocked(this, e);
		}
		protected virtual void OnFormUnDocked(MDIToolFormEventArgs e)
		{
			if (FormUnDocked != null)
				FormUnDocked(this, e);
		}
		protected virtual void OnFormVisibleChanged(MDIToolFormEventArgs e)
		{
			if (FormVisibleChanged != null)
				FormVisibleChanged(this, e);
		}

		protected override void OnDockChanged(EventArgs e)
		{
			mSplitter.Dock = Dock;
			base.OnDockChanged(e);
		}

		protected override void SetVisibleCore(bool value)
		{
			// Showing or hiding the strip also changes its forms' Visible; those changes are not
			// the forms' own and are not passed on.
			mChangingVisible = true;
			base.SetVisibleCore(value);
			mChangingVisible = false;
			mSplitter.Visible = value;
		}

		private bool _Vertical
		{
			get
			{
				return Dock == DockStyle.Left || Dock == DockStyle.Right;
			}
		}

		/// <summary>
		/// Docks the visible forms one after another along the strip, each an equal share long; the
		/// last one fills the rest.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			int count = mForms.GetVisibleDockCount();
			if (!mArranging && count > 0)
			{
				mArranging = true;
				int length = (_Vertical ? ClientSize.Height : ClientSize.Width) / count;
				MDIToolForm last = null;
				for (int i = 0; i < mForms.Count; i++)
				{
					MDIToolForm frm = mForms[i];
					if (frm.Parent == this && frm.Visible)
					{
						frm.Dock = _Vertical ? DockStyle.Top : DockStyle.Left;
						if (_Vertical)
							frm.Height = length;
						else
							frm.Width = length;
						// Docking runs from the back of the z-order, so bringing each form to the
						// front in turn keeps Forms order along the strip, the last one docked last.
						frm.BringToFront();
						last = frm;
					}
				}
				last.Dock = DockStyle.Fill;
				mArranging = false;
			}
			base.OnLayout(levent);
		}

		private void _Release(MDIToolForm frm)
		{
			Controls.Remove(frm);
			frm.Dock = DockStyle.None;
			PerformLayout();
		}

		private void Forms_FormAdded(object sender, MDIToolFormEventArgs e)
		{
			e.Form.VisibleChanged += this.Form_VisibleChanged;
			OnFormAdded(e);
		}

		private void Forms_FormRemoved(object sender, MDIToolFormEventArgs e)
		{
			e.Form.VisibleChanged -= this.Form_VisibleChanged;
			if (e.Form.Parent == this)
			{
				_Release(e.Form);
			}
			OnFormRemoved(e);
		}

		private void Form_VisibleChanged(object sender, EventArgs e)
		{
			if (!mChangingVisible)
			{
				PerformLayout();
				OnFormVisibleChanged(new MDIToolFormEventArgs((MDIToolForm)sender));
			}
		}
	}
}
