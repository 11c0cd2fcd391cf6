namespace RALDAREN.Forms
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// A standard form for modifying application settings.
	/// </summary>
	public class SettingsForm : Form
	{
		#region Protected Types
		/// <summary>
		/// These are the footer actions that ForceResponse carries out.
		/// </summary>
		protected enum Response
		{
			Apply,
			Cancel,
			OK
		}
		#endregion
		
		#region Private Fields
		private bool _show_apply = true;
		private bool _show_cancel = true;
		private Container components;
		protected Panel pnlFooter;
		protected Panel pnlBody;
		protected Button btnOK;
		protected Button btnApply;
		protected Button btnCancel;
		#endregion
	
		#region Public Events
		public event EventHandler LoadedSettings;
		public event CancelEventHandler LoadingSettings;
		public event EventHandler SettingsChanged;
		public event EventHandler CancelledSettings;
		public event EventHandler ValidatedSettings;
		public event CancelEventHandler ValidatingSettings;
		#endregion
		
		#region Public Constructors 

		/// <summary>
		/// Constructs a new settings form.
		/// </summary>
		public SettingsForm ()
		{
			/// Initialize GUI-designer generated code.
			InitializeComponent();
			
			this.SetStyle (ControlStyles.UserPaint |
				/// Repaint if control size changes.
				ControlStyles.ResizeRedraw |
				/// All drawing and background processing occurs in OnPaint().
				ControlStyles.AllPaintingInWmPaint |
				/// Drawing occurs in a memory buffer, then is blit to the screen in
				/// full at the end of OnPaint(). As a result, if flickering is
				/// observed at the bottom of the form, then either the settings
				/// panels are leaking or the drawing loop in OnPaint() is taking a
				/// signifigant amount of time.
				ControlStyles.DoubleBuffer,
				true);
			
			// Apply stays disabled until a change is reported or a validation is cancelled.
			btnApply.Enabled = false;
		}
		#endregion
			
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(null != components)
					{
					components.Dispose ();
				}
			}
			base.Dispose (disposing);
		}
		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlBody = new System.Windows.Forms.Panel();
			this.pnlFooter = new System.Windows.Forms.Panel();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnApply = new System.Windows.Forms.Button();
			this.pnlFooter.SuspendLayout();
			this.SuspendLayout();
			//
			// pnlBody
			//
			this.pnlBody.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right);
			this.pnlBody.Location = new System.Drawing.Point(8, 8);
			this.pnlBody.Name = "pnlBody";
			this.pnlBody.Size = new System.Drawing.Size(256, 256);
			this.pnlBody.TabIndex = 0;
			//
			// pnlFooter
			//
			this.pnlFooter.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right);
			this.pnlFooter.Controls.Add(this.btnOK);
			this.pnlFooter.Controls.Add(this.btnCancel);
			this.pnlFooter.Controls.Add(this.btnApply);
			this.pnlFooter.Location = new System.Drawing.Point(8, 280);
			this.pnlFooter.Name = "pnlFooter";
			this.pnlFooter.Size = new System.Drawing.Size(256, 24);
			this.pnlFooter.TabIndex = 1;
			//
			// btnOK
			//
			this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnOK.Location = new System.Drawing.Point(0, 0);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 24);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this._FooterButton_Click);
			//
			// btnCancel
			//
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(88, 0);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this._FooterButton_Click);
			//
			// btnApply
			//
			this.btnApply.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnApply.Location = new System.Drawing.Point(176, 0);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(80, 24);
			this.btnApply.TabIndex = 2;
			this.btnApply.Text = "Apply";
			this.btnApply.Click += new System.EventHandler(this._FooterButton_Click);
			//
			// SettingsForm
			//
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(272, 310);
			this.Controls.Add(this.pnlFooter);
			this.Controls.Add(this.pnlBody);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsForm";
			this.ShowInTaskbar = false;
			this.Text = "(Blank Settings Form)";
			this.TopMost = true;
			this.pnlFooter.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Public Properties

		/// <summary>
		/// The display text of the OK button.
		/// </summary>
		[Category ("Appearance")]
		public string OKText
		{
			get
			{
				return btnOK.Text;
			}
			set
			{
				btnOK.Text = value;
			}
		}

		/// <summary>
		/// Whether or not the the Apply button is shown.
		/// </summary>
		[Category ("Appearance")]
		public bool ShowApply
		{
			get
			{
				return _show_apply;
			}
			set
			{
				// The buttons are laid out again only when the value actually changes.
				if (_show_apply != value)
				{
					_show_apply = value;
					_AdjustButtons ();
				}
			}
		}

		/// <summary>
		/// Whether or not the the Cancel button is shown.
		/// </summary>
		[Category ("Appearance")]
		public bool ShowCancel
		{
			get
			{
				return _show_cancel;
			}
			set
			{
				if (_show_cancel != value)
				{
					_show_cancel = value;
					_AdjustButtons ();
				}
			}
		}
		#endregion
		#region Protected Methods

		/// <summary>
		/// Subclasses call this when an edit is made. It enables Apply and raises SettingsChanged.
		/// </summary>
		protected void NotifySettingsChanged ()
		{
			OnSettingsChanged (new EventArgs ());
		}

		protected override void OnLoad (EventArgs e)
		{
			// If a LoadingSettings handler cancels, the form closes without calling base.OnLoad,
			// so Load never fires.
			CancelEventArgs cancel = new CancelEventArgs ();
			
			_AdjustButtons ();
			OnLoadingSettings (cancel);
			if (cancel.Cancel == false)
			{
				// The same CancelEventArgs is passed on here, but cancelling it at this point has
				// no effect.
				OnLoadedSettings (cancel);
				base.OnLoad (e);
			}
			else
			{
				Close ();
			}
		}

		protected virtual void OnLoadedSettings (EventArgs e)
		{
			// Nothing is pending right after loading, so Apply is disabled.
			btnApply.Enabled = false;
			btnOK.Focus ();
			if (null != LoadedSettings)
			{
				LoadedSettings (this, e);
			}
		}

		protected virtual void OnLoadingSettings (CancelEventArgs e)
		{
			if (null != LoadingSettings)
			{
				LoadingSettings (this, e);
			}
		}

		protected override void OnPaint (PaintEventArgs e)
		{
			ControlPaint.DrawBorder3D (e.Graphics,
				pnlFooter.Left, pnlFooter.Top - 8, pnlFooter.Width, 1,
				Border3DStyle.Etched, Border3DSide.Top);
			base.OnPaint (e);
		}

		protected virtual void OnSettingsChanged (EventArgs e)
		{
			btnApply.Enabled = true;
			if (null != SettingsChanged)
			{
				SettingsChanged (this, e);
			}
		}

		protected virtual void OnValidatedSettings (EventArgs e)
		{
			btnApply.Enabled = false;
			if (null != ValidatedSettings)
			{
				ValidatedSettings (this, e);
			}
		}

		protected virtual void OnCancelledSettings (EventArgs e)
		{
			// After a cancel or a failed validation, Apply is enabled again so the user can retry.
			btnApply.Enabled = true;
			if (null != CancelledSettings)
			{
				CancelledSettings (this, e);
			}
		}

		protected virtual void OnValidatingSettings (CancelEventArgs e)
		{
			if (null != ValidatingSettings)
			{
				ValidatingSettings (this, e);
			}
		}

		/// <summary>
		/// The font scaling at Load (AutoScaleBaseSize) scales the contents. A window placed by its
		/// owner (StartPosition Manual, reopened at the bounds it was closed with) keeps its size,
		/// which was already scaled when it was first shown.
		/// </summary>
		protected override void ScaleCore (float x, float y)
		{
			Size size = Size;
			_SuspendTabPages (this, true);
			base.ScaleCore (x, y);
			_SuspendTabPages (this, false);
			if (StartPosition == FormStartPosition.Manual)
				Size = size;
		}

		/// <summary>
		/// Closing the form validates its controls. A disabled control, which the user cannot have
		/// left, is not validated.
		/// </summary>
		public override bool ValidateChildren ()
		{
			return ValidateChildren (ValidationConstraints.Selectable | ValidationConstraints.Enabled);
		}

		/// <summary>
		/// A tab control sizes its pages to itself as soon as it is scaled, before each page scales
		/// its own controls. The pages hold their layout until then, so their anchored controls do
		/// not follow the page's growth and then get scaled again.
		/// </summary>
		private static void _SuspendTabPages (Control parent, bool suspend)
		{
			foreach (Control c in parent.Controls)
			{
				if (c is TabPage && suspend)
					c.SuspendLayout ();
				else if (c is TabPage)
					c.ResumeLayout ();
				_SuspendTabPages (c, suspend);
			}
		}
		#endregion
		#region Private Methods

		/// <summary>
		/// The visible buttons are right-aligned in the footer in the order OK, Cancel, Apply, with
		/// 8-pixel gaps. With a 256-wide footer and 80-wide buttons, they sit at 0, 88 and 176.
		/// Only Left is changed; hidden buttons keep their old position.
		/// </summary>
		private void _AdjustButtons ()
		{
			if (_show_apply == true)
			{
				/// Show Apply
				btnApply.Left = pnlFooter.Width - btnApply.Width;
				
				if (_show_cancel == true)
				{
					/// Show Apply and Cancel
					btnCancel.Left = btnApply.Left - btnCancel.Width - 8;
					btnOK.Left = btnCancel.Left - btnOK.Width - 8;
					btnCancel.Visible = true;
				}
				else
				{
					/// Show Apply, hide Cancel
					btnCancel.Visible = false;
					btnOK.Left = btnApply.Left - btnOK.Width - 8;
				}
				
				btnApply.Visible = true;
			}
			else
			{
				btnApply.Visible = false;

				if (_show_cancel == true)
				{
					/// Hide Apply, show Cancel
					btnCancel.Left = pnlFooter.Width - btnCancel.Width;
					btnOK.Left = btnCancel.Left - btnOK.Width - 8;
					btnCancel.Visible = true;
				}
				else
				{
					/// Hide Apply and Cancel
					btnCancel.Visible = false;
					btnOK.Left = pnlFooter.Width - btnOK.Width;
				}
			}
		}

		/// <summary>
		/// OK and Apply both raise ValidatingSettings first. If a handler cancels,
		/// CancelledSettings is raised and the form stays open. Apply leaves the form open, while
		/// OK sets DialogResult.OK and closes it.
		/// </summary>
		protected void ForceResponse (Response value)
		{
			if (value == Response.OK || value == Response.Apply)
			{
				/// Both OK and Apply cause the form to attempt to validate settings,
				/// and if successful they update the data.
				CancelEventArgs cancel = new CancelEventArgs ();
				OnValidatingSettings (cancel);
				
				if (cancel.Cancel == false)
				{
					if (value == Response.Apply)
					{
						/// This is an Apply request. The form may stay open.
						btnOK.Focus ();
						OnValidatedSettings (cancel);
					}
					else
					{
						/// This is an OK request. The form should close after success.
						OnValidatedSettings (cancel);
						
						DialogResult = DialogResult.OK;
						Close ();
					}
				}
				else
				{
					/// Validation failed.
					OnCancelledSettings (new EventArgs ());
				}
			}
			else if (value == Response.Cancel)
			{
				// CancelledSettings is raised before DialogResult is set and the form closes.
				OnCancelledSettings (new EventArgs ());

				DialogResult = DialogResult.Cancel;
				Close ();
			}
		}

		/// <summary>
		/// Any sender other than Apply or Cancel is treated as OK.
		/// </summary>
		private void _FooterButton_Click(object sender, EventArgs e)
		{
			if (sender == btnApply)
				ForceResponse (Response.Apply);
			else if (sender == btnCancel)
				ForceResponse (Response.Cancel);
			else
				ForceResponse (Response.OK);
		}
		#endregion
	}
	}
