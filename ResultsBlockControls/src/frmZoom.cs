/*
 * Shows a graph's four zoom limits in text boxes, lets the user edit them, and stores the parsed
 * values back into the bounds held by the form, which ZoomBounds returns. The base form drives the
 * flow: it calls OnLoadedSettings to fill the boxes and OnValidatingSettings to accept or cancel
 * the edits.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ResultsBlockControls
{
	public class frmZoom : CustomForms.SettingsForm
	{
		private BlockGraphCtls.GraphBounds _bounds;
		private System.ComponentModel.Container components;
		internal System.Windows.Forms.GroupBox gbSettings;
		internal System.Windows.Forms.Label lblXMin;
		internal System.Windows.Forms.TextBox txtXMin;
		internal System.Windows.Forms.TextBox txtYMin;
		internal System.Windows.Forms.Label lblYMin;
		internal System.Windows.Forms.TextBox txtXMax;
		internal System.Windows.Forms.Label lblXMax;
		internal System.Windows.Forms.TextBox txtYMax;
		internal System.Windows.Forms.Label lblYMax;

		public frmZoom(BlockGraphCtls.GraphBounds bounds)
		{
			InitializeComponent();
			_bounds = bounds;
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.gbSettings = new System.Windows.Forms.GroupBox();
			this.txtYMax = new System.Windows.Forms.TextBox();
			this.txtYMax.TextChanged += new System.EventHandler(this.txt_TextChanged);
			this.lblYMax = new System.Windows.Forms.Label();
			this.txtXMax = new System.Windows.Forms.TextBox();
			this.txtXMax.TextChanged += new System.EventHandler(this.txt_TextChanged);
			this.lblXMax = new System.Windows.Forms.Label();
			this.txtYMin = new System.Windows.Forms.TextBox();
			this.txtYMin.TextChanged += new System.EventHandler(this.txt_TextChanged);
			this.lblYMin = new System.Windows.Forms.Label();
			this.txtXMin = new System.Windows.Forms.TextBox();
			this.txtXMin.TextChanged += new System.EventHandler(this.txt_TextChanged);
			this.lblXMin = new System.Windows.Forms.Label();
			this.pnlFooter.SuspendLayout();
			this.pnlBody.SuspendLayout();
			this.gbSettings.SuspendLayout();
			this.SuspendLayout();
			this.btnApply.Location = new System.Drawing.Point(160, 0);
			this.btnApply.Name = "btnApply";
			this.btnCancel.Location = new System.Drawing.Point(160, 0);
			this.btnCancel.Name = "btnCancel";
			this.pnlFooter.Location = new System.Drawing.Point(8, 168);
			this.pnlFooter.Name = "pnlFooter";
			this.pnlFooter.Size = new System.Drawing.Size(240, 24);
			this.pnlBody.Controls.Add(this.gbSettings);
			this.pnlBody.Name = "pnlBody";
			this.pnlBody.Size = new System.Drawing.Size(240, 144);
			this.btnOK.Location = new System.Drawing.Point(72, 0);
			this.btnOK.Name = "btnOK";
			this.gbSettings.Controls.Add(this.txtYMax);
			this.gbSettings.Controls.Add(this.lblYMax);
			this.gbSettings.Controls.Add(this.txtXMax);
			this.gbSettings.Controls.Add(this.lblXMax);
			this.gbSettings.Controls.Add(this.txtYMin);
			this.gbSettings.Controls.Add(this.lblYMin);
			this.gbSettings.Controls.Add(this.txtXMin);
			this.gbSettings.Controls.Add(this.lblXMin);
			this.gbSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbSettings.Location = new System.Drawing.Point(0, 0);
			this.gbSettings.Name = "gbSettings";
			this.gbSettings.Size = new System.Drawing.Size(240, 144);
			this.gbSettings.TabIndex = 0;
			this.gbSettings.TabStop = false;
			this.txtYMax.Location = new System.Drawing.Point(104, 112);
			this.txtYMax.Name = "txtYMax";
			this.txtYMax.Size = new System.Drawing.Size(128, 20);
			this.txtYMax.TabIndex = 11;
			this.txtYMax.Text = "";
			this.lblYMax.Location = new System.Drawing.Point(8, 112);
			this.lblYMax.Name = "lblYMax";
			this.lblYMax.Size = new System.Drawing.Size(96, 23);
			this.lblYMax.TabIndex = 10;
			this.lblYMax.Text = "Y Max:";
			this.txtXMax.Location = new System.Drawing.Point(104, 80);
			this.txtXMax.Name = "txtXMax";
			this.txtXMax.Size = new System.Drawing.Size(128, 20);
			this.txtXMax.TabIndex = 9;
			this.txtXMax.Text = "";
			this.lblXMax.Location = new System.Drawing.Point(8, 80);
			this.lblXMax.Name = "lblXMax";
			this.lblXMax.Size = new System.Drawing.Size(96, 23);
			this.lblXMax.TabIndex = 8;
			this.lblXMax.Text = "X Max:";
			this.txtYMin.Location = new System.Drawing.Point(104, 48);
			this.txtYMin.Name = "txtYMin";
			this.txtYMin.Size = new System.Drawing.Size(128, 20);
			this.txtYMin.TabIndex = 7;
			this.txtYMin.Text = "";
			this.lblYMin.Location = new System.Drawing.Point(8, 48);
			this.lblYMin.Name = "lblYMin";
			this.lblYMin.Size = new System.Drawing.Size(96, 23);
			this.lblYMin.TabIndex = 6;
			this.lblYMin.Text = "Y Min:";
			this.txtXMin.Location = new System.Drawing.Point(104, 16);
			this.txtXMin.Name = "txtXMin";
			this.txtXMin.Size = new System.Drawing.Size(128, 20);
			this.txtXMin.TabIndex = 5;
			this.txtXMin.Text = "";
			this.lblXMin.Location = new System.Drawing.Point(8, 16);
			this.lblXMin.Name = "lblXMin";
			this.lblXMin.Size = new System.Drawing.Size(96, 23);
			this.lblXMin.TabIndex = 4;
			this.lblXMin.Text = "X Min:";
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(258, 200);
			this.Name = "frmZoom";
			this.ShowApply = false;
			this.Text = "Zoom Coordinates";
			this.pnlFooter.ResumeLayout(false);
			this.pnlBody.ResumeLayout(false);
			this.gbSettings.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		public BlockGraphCtls.GraphBounds ZoomBounds
		{
			get
			{
				return (_bounds);
			}
		}

		/// <summary>
		/// All four text boxes share this handler, so any edit is reported to the base form.
		/// </summary>
		private void txt_TextChanged(object sender, System.EventArgs e)
		{
			this.NotifySettingsChanged();
		}

		/// <summary>
		/// Values are shown using the current culture's number format, which is the same format
		/// parsing expects.
		/// </summary>
		protected override void OnLoadedSettings(EventArgs e)
		{
			this.txtXMin.Text = _bounds.XMin.ToString();
			this.txtYMin.Text = _bounds.YMin.ToString();
			this.txtXMax.Text = _bounds.XMax.ToString();
			this.txtYMax.Text = _bounds.YMax.ToString();
		}

		protected override void OnValidatingSettings(CancelEventArgs e)
		{
			try
			{
				// Fields are assigned one at a time, so if a later box fails to parse, the earlier
				// fields are already changed.
				_bounds.XMin = System.Convert.ToDouble(this.txtXMin.Text);
				_bounds.YMin = System.Convert.ToDouble(this.txtYMin.Text);
				_bounds.XMax = System.Convert.ToDouble(this.txtXMax.Text);
				_bounds.YMax = System.Convert.ToDouble(this.txtYMax.Text);

				// Equal values are rejected too; for example, X Min 5 and X Max 5 cancel.
				if (_bounds.XMin >= _bounds.XMax)
				{
					MessageBox.Show("Please enter a X Max value > X Min value.", "Zoom Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					e.Cancel = true;
				}
			}
			catch (Exception)
			{
				MessageBox.Show("Please enter valid numbers for all values.", "Zoom Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
			}
		}
	}
}
