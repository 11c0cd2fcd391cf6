using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RALDAREN.Forms.Content;

namespace RALDAREN.Forms
{
	/// <summary>
	/// Main window around a content root. It keeps workspace and tool contents in separate lists
	/// and tracks the groups so only one is focused at a time.
	/// </summary>
	public class MainForm : Form
	{
		private System.ComponentModel.Container components = null;

		private ContentRoot _cnt_root;
		private FormContentList _wsf_list;
		private FormContentList _tf_list;
		private ContentNodeList _groups;

		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Create content lists
			//
			_wsf_list = new FormContentList ();
			_tf_list = new FormContentList ();
			_groups = new ContentNodeList ();
			//
			// Create station root
			//
			_cnt_root = new ContentRoot (this, ContentType.All);
			// Handlers are attached before any node is added so no group event is missed.
			_cnt_root.GroupAdded += new ContentNodeEventHandler (_cnt_root_GroupAdded);
			_cnt_root.GroupRemoved += new ContentNodeEventHandler (_cnt_root_GroupRemoved);

			//
			// Suspend layout while sub controls are added
			//
			SuspendLayout ();
			//
			// Set bounds to the root panel and add static nodes to the root
			//
			_cnt_root.Panel.Bounds = ClientRectangle;
			// The root panel gets the client bounds before the static node is added. Docking it
			// with Fill afterwards keeps it sized with the form.
			_cnt_root.AddStaticNode (ContentNodeType.Region, ContentType.Workspace, DockStyle.Top);
			//
			// Add root panel to main form
			//
			_cnt_root.Panel.Dock = DockStyle.Fill;
			Controls.Add (_cnt_root.Panel);
			//
			// Resume layout after all sub controls are added
			//
			ResumeLayout (false);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generate code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(872, 630);
			this.Name = "MainForm";
			this.Text = "Content Test Form";
		}
		#endregion

		/// <summary>
		/// Layout and dock state are set, and dockable content is docked, before the type check.
		/// Content that is neither workspace nor tool is still docked but left out of both lists,
		/// and the method returns false.
		/// </summary>
		public bool AddContent (FormContent content, DockSequence sequence)
		{
			// Set layout properties
			content.MainLayout = new ContentLayout (this, Rectangle.Empty, sequence);
			content.DockState = DockState.Main;

			// Insert dockable form into the main root
			if (content.Style == ContentStyle.Dockable)
				_cnt_root.DockFormContent (content);

			// Add to corresponding content list
			switch (content.Type)
			{
				case ContentType.Workspace :
					_wsf_list.Add (content);
					return true;
				case ContentType.Tool :
					_tf_list.Add (content);
					return true;
				default :
					return false;
			}
		}

		private void _cnt_root_GroupAdded(object sender, ContentNodeEventArgs e)
		{
			// The Contains check makes a repeated GroupAdded harmless, so the focus handler is
			// attached only once.
			if (!_groups.Contains (e.Item))
			{
				// Throws if the added item is not a ContentGroup.
				ContentGroup group = (ContentGroup)e.Item;
				_groups.Add (group);
				group.RequestFocus += new EventHandler (group_RequestFocus);
			}
		}

		private void _cnt_root_GroupRemoved(object sender, ContentNodeEventArgs e)
		{
			if (_groups.Contains (e.Item))
			{
				ContentGroup group = (ContentGroup)e.Item;
				_groups.Remove (group);
				group.RequestFocus -= new EventHandler (group_RequestFocus);
			}
		}

		private void group_RequestFocus(object sender, EventArgs e)
		{
			ContentGroup requested = (ContentGroup)sender;
			// The other groups are cleared before the requested one is set, so at most one group
			// is focused.
			foreach (ContentGroup group in _groups)
				if (group != requested)
					group.IsFocused = false;

			requested.IsFocused = true;
		}

		protected override void WndProc(ref Message m)
		{
			const int WM_PARENTNOTIFY = 0x0210;
			const int WM_LBUTTONDOWN = 0x201;	// Left mouse button down.

			switch( m.Msg )
			{
				case WM_PARENTNOTIFY :
					// The low word of wParam holds the child's event. A left click in any child
					// window triggers a dock-region lookup at the cursor's screen position, and
					// the result is written to the console.
					int WM_ID = (int)(m.WParam.ToInt32()) & 0xFFFF;
					if (WM_ID == WM_LBUTTONDOWN)
					{
						Point current = Control.MousePosition;
                        FormContent fcontent = new FormContent("Test Content",
                            new System.Windows.Forms.Control[] { },
                            ContentType.Tool,
                            ContentStyle.Dockable);
						DockRegion region = _cnt_root.GetDockRegion (fcontent, current);
                        if (region != null)
                        {
                            Console.WriteLine("Dock Region: Bounds = {0}, Sequence = {1}",
                                region.ContentBounds.ToString(), region.Sequence.ToString());
                        }
					}
					break;
			}
			// Base processing always runs, including for parent notifications.
			base.WndProc(ref m);
		}
	}
}
