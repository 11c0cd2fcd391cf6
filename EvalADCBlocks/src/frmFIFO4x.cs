/*
 * A dialog that edits a FIFO4x in place: its fill mode, fill delay and packet delay. The
 * constructor loads the fill-mode enum into the combo box, OnLoad copies the held object's current
 * values into the controls, and OK parses both delays before writing all three back. Callers see
 * the changes through their own reference or the FIFO property.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EvalADC.Blocks
{
	public class frmFIFO4x : System.Windows.Forms.Form
	{
		/// <summary>
		/// The object that OK writes into; it is never copied, so edits reach whoever passed it in.
		/// </summary>
		private FIFO4x mFIFO4x = null;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		internal System.Windows.Forms.GroupBox gbDataCapture;
		internal System.Windows.Forms.Label lblFillMode;
        internal Collections.EnumComboBox cmbFillMode;
		internal System.Windows.Forms.Button btnCancel;
		internal System.Windows.Forms.Button btnOK;
		internal System.Windows.Forms.TextBox txtInitialDelay;
		internal System.Windows.Forms.Label lblInitialDelay;
		internal System.Windows.Forms.GroupBox gbDelay;
		internal System.Windows.Forms.TextBox txtPacketDelay;
		internal System.Windows.Forms.Label lblPacketDelay;
	
		public frmFIFO4x( FIFO4x fifo) : this()
		{
			// this() has already assigned a default FIFO4x, which is replaced here.
			mFIFO4x = fifo;
		}
        public frmFIFO4x()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Items are named with FIFO4x.ToString, the same converter OnLoad uses, so
            // FindStringExact can match the current mode.
            cmbFillMode.LoadEnum( typeof( FIFO4x.FIFOFillMode ), new Collections.EnumComboBox.ValueToString( FIFO4x.ToString ) );
			mFIFO4x = new FIFO4x();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer's component container is released here; mFIFO4x is left to its
			// owner.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gbDataCapture = new System.Windows.Forms.GroupBox();
			this.txtInitialDelay = new System.Windows.Forms.TextBox();
			this.lblInitialDelay = new System.Windows.Forms.Label();
			this.lblFillMode = new System.Windows.Forms.Label();
			this.cmbFillMode = new Collections.EnumComboBox( this.components);
			this.cmbFillMode.SelectedIndexChanged += new System.EventHandler(this.cmbFillMode_SelectedIndexChanged);
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.btnOK = new System.Windows.Forms.Button();
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.gbDelay = new System.Windows.Forms.GroupBox();
			this.txtPacketDelay = new System.Windows.Forms.TextBox();
			this.lblPacketDelay = new System.Windows.Forms.Label();
			this.gbDataCapture.SuspendLayout();
			this.gbDelay.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbDataCapture
			// 
			this.gbDataCapture.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.gbDataCapture.Controls.Add(this.txtInitialDelay);
			this.gbDataCapture.Controls.Add(this.lblInitialDelay);
			this.gbDataCapture.Controls.Add(this.lblFillMode);
			this.gbDataCapture.Controls.Add(this.cmbFillMode);
			this.gbDataCapture.Location = new System.Drawing.Point(8, 8);
			this.gbDataCapture.Name = "gbDataCapture";
			this.gbDataCapture.Size = new System.Drawing.Size(216, 96);
			this.gbDataCapture.TabIndex = 3;
			this.gbDataCapture.TabStop = false;
			this.gbDataCapture.Text = "Data Capture";
			// 
			// txtInitialDelay
			// 
			this.txtInitialDelay.Location = new System.Drawing.Point(104, 64);
			this.txtInitialDelay.Name = "txtInitialDelay";
			this.txtInitialDelay.Size = new System.Drawing.Size(104, 20);
			this.txtInitialDelay.TabIndex = 7;
			this.txtInitialDelay.Text = "";
			// 
			// lblInitialDelay
			// 
			this.lblInitialDelay.Location = new System.Drawing.Point(8, 64);
			this.lblInitialDelay.Name = "lblInitialDelay";
			this.lblInitialDelay.Size = new System.Drawing.Size(88, 23);
			this.lblInitialDelay.TabIndex = 6;
			this.lblInitialDelay.Text = "Fill Delay (ms):";
			// 
			// lblFillMode
			// 
			this.lblFillMode.Location = new System.Drawing.Point(8, 32);
			this.lblFillMode.Name = "lblFillMode";
			this.lblFillMode.Size = new System.Drawing.Size(88, 24);
			this.lblFillMode.TabIndex = 4;
			this.lblFillMode.Text = "Fill Mode:";
			// 
			// cmbFillMode
			// 
			this.cmbFillMode.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.cmbFillMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFillMode.Location = new System.Drawing.Point(104, 32);
			this.cmbFillMode.Name = "cmbFillMode";
			this.cmbFillMode.Size = new System.Drawing.Size(104, 21);
			this.cmbFillMode.TabIndex = 3;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(152, 120);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(72, 120);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "OK";
			// 
			// gbDelay
			// 
			this.gbDelay.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.gbDelay.Controls.Add(this.txtPacketDelay);
			this.gbDelay.Controls.Add(this.lblPacketDelay);
			this.gbDelay.Location = new System.Drawing.Point(280, 88);
			this.gbDelay.Name = "gbDelay";
			this.gbDelay.Size = new System.Drawing.Size(32, 56);
			this.gbDelay.TabIndex = 6;
			this.gbDelay.TabStop = false;
			this.gbDelay.Text = "Delay Parameters";
			this.gbDelay.Visible = false;
			// 
			// txtPacketDelay
			// 
			this.txtPacketDelay.Location = new System.Drawing.Point(88, 24);
			this.txtPacketDelay.Name = "txtPacketDelay";
			this.txtPacketDelay.TabIndex = 3;
			this.txtPacketDelay.Text = "0";
			// 
			// lblPacketDelay
			// 
			this.lblPacketDelay.Location = new System.Drawing.Point(8, 24);
			this.lblPacketDelay.Name = "lblPacketDelay";
			this.lblPacketDelay.Size = new System.Drawing.Size(80, 23);
			this.lblPacketDelay.TabIndex = 1;
			this.lblPacketDelay.Text = "Packet (ms):";
			// 
			// frmFIFO4x
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(234, 151);
			this.Controls.Add(this.gbDelay);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.gbDataCapture);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmFIFO4x";
			this.ShowInTaskbar = false;
			this.Text = "FIFO4.x Settings";
			this.gbDataCapture.ResumeLayout(false);
			this.gbDelay.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void cmbFillMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		public EvalADC.Blocks.FIFO4x FIFO
		{
			get{return mFIFO4x;}
			// Null is ignored, so mFIFO4x is never null.
			set{if( value != null ) mFIFO4x = value;}
		}

		/// <summary>
		/// FindStringExact returns -1 when no item text matches, which leaves the combo box with no
		/// selection.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// Shows the values of whichever FIFO4x is set when the form loads.
			cmbFillMode.SelectedIndex = cmbFillMode.FindStringExact(FIFO4x.ToString(mFIFO4x.FillMode));
			txtInitialDelay.Text = mFIFO4x.FillDelay.ToString();
			// The packet box sits in a hidden group, so unless code elsewhere changes it, OK
			// writes this loaded value back.
			txtPacketDelay.Text = mFIFO4x.PacketDelay.ToString();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// With the group box at (8, 8) and size 216x96, the dashed line runs at y = 112 from x
			// = 8 to x = 223, above the buttons at y = 120.
			CustomDrawing.Routines.DrawDividerLine( e.Graphics, new Point( gbDataCapture.Left, gbDataCapture.Bottom + 8 ), new Point( gbDataCapture.Right - 1, gbDataCapture.Bottom + 8 ), Color.DarkGray, CustomDrawing.LineStyle.FixedSingle );
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The delays are converted first. If a delay box holds no valid integer, the
				// conversion throws before any value is written and the dialog stays open.
				int fillDelay = Convert.ToInt32(txtInitialDelay.Text);
				int packetDelay = Convert.ToInt32(txtPacketDelay.Text);
				mFIFO4x.FillMode = (FIFO4x.FIFOFillMode)cmbFillMode.EnumValue;
				mFIFO4x.FillDelay = fillDelay;
				mFIFO4x.PacketDelay = packetDelay;
				Close();
			}
			catch(Exception)
			{
				// btnOK carries DialogResult.OK, so without resetting it the modal dialog would
				// close despite the error.
				this.DialogResult = DialogResult.None;
				MessageBox.Show(this, "Please enter a whole number for each delay.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Nothing is written to mFIFO4x; the button's Cancel result is returned.
			Close();
		}
	}
}
