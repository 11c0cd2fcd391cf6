using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CustomForms
{
	/// <summary>
	/// Tool window of an MDIContainerForm. Docked, it lives in an MDIToolbar strip along an inner
	/// edge; floating, it is an owned top-level window. Dragging a floating form near an edge
	/// previews the dock (MDIDockPreview) and dropping it there asks to dock (MDIDockRequest);
	/// double-clicking the caption asks to float a docked form, or to dock a floating one again
	/// on its last side.
	/// </summary>
	public class MDIToolForm : Form
	{
		private const int WM_NCLBUTTONDBLCLK = 0x00A3;

		private DockStyle mMDIDock = DockStyle.None;
		private DockStyle mLastDock = DockStyle.None;
		private DockStyle mPreviewDock = DockStyle.None;
		private Rectangle mPreviewRect = Rectangle.Empty;
		private bool mTopLevelHandle;

		public delegate void MDIDockEventHandler(object sender, MDIDockEventArgs e);
		public delegate void MDIDockCancelEventHandler(object sender, MDIDockCancelEventArgs e);
		public delegate void MDIDockPreviewEventHandler(object sender, MDIDockPreviewEventArgs e);
		public event MDIDockEventHandler MDIDockChanged;
		public event MDIDockCancelEventHandler MDIDockChanging;
		public event MDIDockPreviewEventHandler MDIDockPreview;
		public event MDIDockEventHandler MDIDockRequest;

		public MDIToolForm()
		{
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
		}

		/// <summary>
		/// The side the form is docked to (None while floating). Set by the toolbar that hosts
		/// it; MDIDockChanging listeners may veto a change.
		/// </summary>
		public DockStyle MDIDock
		{
			get
			{
				return mMDIDock;
			}
			set
			{
				if (mMDIDock != value)
				{
					MDIDockCancelEventArgs e = new MDIDockCancelEventArgs(value);
					OnMDIDockChanging(e);
					if (!e.Cancel)
					{
						mMDIDock = value;
						if (value != DockStyle.None && value != DockStyle.Fill)
						{
							mLastDock = value;
						}
						OnMDIDockChanged(new MDIDockEventArgs(value));
					}
				}
			}
		}

		#region Owner hooks
		/// <summary>
		/// Called when the owning container activates, adds or closes a document. Override to
		/// follow the active document.
		/// </summary>
		public virtual void Owner_MdiChildActivate(object sender, EventArgs e)
		{
		}
		public virtual void Owner_MdiChildAdded(object sender, MDIChildFormEventArgs e)
		{
		}
		public virtual void Owner_MdiChildClosed(object sender, MDIChildFormEventArgs e)
		{
		}
		#endregion

		protected virtual void OnMDIDockChanged(MDIDockEventArgs e)
		{
			// Undocked from its strip, the form floats. A window made for the other kind (child or
			// top-level) is made again, as Mono keeps the old one.
			if (e.Dock == DockStyle.None && Parent == null)
			{
				TopLevel = true;
			}
			if (IsHandleCreated && mTopLevelHandle != TopLevel)
			{
				Point pt = Location;
				RecreateHandle();
				Location = pt;
			}
			if (MDIDockChanged != null)
			{
				MDIDockChanged(this, e);
			}
		}
		protected virtual void OnMDIDockChanging(MDIDockCancelEventArgs e)
		{
			if (MDIDockChanging != null)
			{
				MDIDockChanging(this, e);
			}
		}
		protected virtual void OnMDIDockPreview(MDIDockPreviewEventArgs e)
		{
			if (MDIDockPreview != null)
			{
				MDIDockPreview(this, e);
			}
		}
		protected virtual void OnMDIDockRequest(MDIDockEventArgs e)
		{
			if (MDIDockRequest != null)
			{
				MDIDockRequest(this, e);
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			mTopLevelHandle = TopLevel;
			base.OnHandleCreated(e);
		}

		protected override void OnMove(EventArgs e)
		{
			base.OnMove(e);
			// Only a floating form dragged with the left button previews a dock.
			if (TopLevel && Control.MouseButtons == MouseButtons.Left)
			{
				MDIDockPreviewEventArgs args = new MDIDockPreviewEventArgs(Control.MousePosition, Bounds);
				OnMDIDockPreview(args);
				Rectangle r = (args.Dock == DockStyle.None) ? Rectangle.Empty : new Rectangle(args.Location, args.Size);
				if (r != mPreviewRect)
				{
					_DrawPreview();
					mPreviewRect = r;
					_DrawPreview();
				}
				mPreviewDock = args.Dock;
			}
		}

		protected override void OnResizeEnd(EventArgs e)
		{
			base.OnResizeEnd(e);
			// Dropping the form where a dock was previewed asks the container to dock it there.
			DockStyle dock = mPreviewDock;
			_DrawPreview();
			mPreviewRect = Rectangle.Empty;
			mPreviewDock = DockStyle.None;
			if (dock != DockStyle.None)
			{
				_RequestDock(dock);
			}
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_NCLBUTTONDBLCLK)
			{
				if (mMDIDock != DockStyle.None)
				{
					_RequestDock(DockStyle.None);
					return;
				}
				if (mLastDock != DockStyle.None)
				{
					_RequestDock(mLastDock);
					return;
				}
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// A form shown before moving stays shown after (Mono hides a form made non-top-level).
		/// </summary>
		private void _RequestDock(DockStyle dock)
		{
			bool visible = Visible;
			OnMDIDockRequest(new MDIDockEventArgs(dock));
			if (visible && !Visible)
			{
				Show();
			}
		}

		/// <summary>
		/// The preview frame is reversible, so drawing it twice erases it.
		/// </summary>
		private void _DrawPreview()
		{
			if (!mPreviewRect.IsEmpty)
			{
				ControlPaint.DrawReversibleFrame(mPreviewRect, BackColor, FrameStyle.Thick);
			}
		}
	}
}
