using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;


namespace RALDAREN.Forms.Content {
	/// <summary>
	/// Panel used bu the content group control.
	/// </summary>
	public class ContentPanel : System.Windows.Forms.Panel {
		
		#region Public Constructor

		/// <summary>
		/// Creates a new ContentPanel instance.
		/// </summary>
		public ContentPanel() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.TabBounds = Rectangle.Empty;
			this.TabImage = null;
			// Text keeps its own field instead of the base control text, so the tab caption starts
			// as the panel name.
			this.Text = this.Name;
		}

		#endregion


		#region InitializeComponent

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ){
			if( disposing ){
				if(components != null){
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
		private void InitializeComponent(){
			components = new System.ComponentModel.Container();
		}
		#endregion

		#endregion


		#region Events

		/// <summary>
		/// The event that is raised when the Content panel gets a click.
		/// </summary>
		public event System.Windows.Forms.MouseEventHandler ContentMouseDown;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the bounding rectangle of the panel's tab.
		/// </summary>
		internal Rectangle TabBounds {
			get {
				return _tab_bounds;
			}
			set {
				_tab_bounds = value;
			}
		}

		/// <summary>
		/// The Image displayed on the panel's tab
		/// </summary>
		[Category("Appearance")]
		[DefaultValue( null )]
		public Image TabImage {
			get {
				return _tab_image;
			}
			set {
				if (value != null) {
					Bitmap bmp =
						new Bitmap( value );
					// The top-left pixel colour is taken as background and made transparent, then
					// the image is scaled to 16 by 16; the caller's image is not kept.
					bmp.MakeTransparent(
						bmp.GetPixel(0, 0) );
					_tab_image = new Bitmap(bmp, 16, 16);
					bmp.Dispose();
				} else {
					_tab_image = null;
				}
			}
		}
		/// <summary>
		/// The text on the panel's tab
		/// </summary>
		[Category("Appearance")]
		public override string Text {
			get {
				return _text;
			}
			set {
				_text = value;
			}
		}

		#endregion


		#region Methods

		/// <summary>
		/// Overrides the windows message processing.
		///
		/// This function allows us to catch windows messages to determine when
		/// the mouse button is pressed down on a fresh form that is loading.
		/// </summary>
		/// <param name="m">Message object.</param>
		protected override void WndProc(ref System.Windows.Forms.Message m) {
			// Parent-notify messages report clicks landing on child controls, so a press anywhere
			// in the panel's content still raises ContentMouseDown.
			switch (m.Msg) {
			case 0x210:
				Point mp;
				// The low word of WParam holds the mouse message that caused the notification;
				// left, right and middle button presses map to the matching MouseButtons value.
				switch (m.WParam.ToInt32() & 0xffff) {
				case 513:
					mp =
						this.PointToClient(Control.MousePosition);
					OnContentMouseDown(
						new MouseEventArgs(
							MouseButtons.Left, 1,
							mp.X, mp.Y, 0));
					break;
				case 516:
					mp =
						this.PointToClient(Control.MousePosition);
					OnContentMouseDown(
						new MouseEventArgs(
							MouseButtons.Right, 1,
							mp.X, mp.Y, 0));
					break;
				case 519:
					mp =
						this.PointToClient(Control.MousePosition);
					OnContentMouseDown(
						new MouseEventArgs(
							MouseButtons.Middle, 1,
							mp.X, mp.Y, 0));
					break;
				}
				break;
			}

			base.WndProc (ref m);
		}

		/// <summary>
		/// Raises the ContentMouseDown event.
		/// </summary>
		/// <param name="e">Passes the event argument.</param>
		protected virtual void OnContentMouseDown(MouseEventArgs e) {
			if (ContentMouseDown != null)
				ContentMouseDown(this, e);
			return;
		}
		/// <summary>
		/// Raises the MouseDown event.
		/// </summary>
		/// <param name="e">Passes the event argument.</param>
		protected override void OnMouseDown(MouseEventArgs e) {
			// Direct presses on the panel itself raise ContentMouseDown too, before normal
			// MouseDown handling.
			OnContentMouseDown(e);
			base.OnMouseDown(e);
			return;
		}

		#endregion


		#region Implementation

		/// <summary>
		/// Appearance category constant.
		/// </summary>
		private const string CAT_APPEARANCE = "Appearance";
		/// <summary>
		/// Behavior category constant.
		/// </summary>
		private const string CAT_BEHAVIOR = "Behavior";

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// Bounding rectangle of tab.
		/// </summary>
		private Rectangle _tab_bounds;
		/// <summary>
		/// Image displayed on tab.
		/// </summary>
		private Image _tab_image;
		/// <summary>
		/// Text of tab.
		/// </summary>
		private string _text;

		#endregion
	}
}
