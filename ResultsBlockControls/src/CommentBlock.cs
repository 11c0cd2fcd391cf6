/*
 * Shows a user comment on the canvas in a label and swaps in a multiline text box for editing it.
 * The edit button copies the label text into the box and shows it; once the box passes validation
 * its text goes back to the label, edit mode ends and a data change is reported. SetMode handles
 * the z-order: outside edit mode the edit button and resizer come to the front only while the
 * block is selected. Any selection change leaves edit mode. The text is saved to and loaded from a
 * "comment" child element of the block's XML configuration.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;


namespace ResultsBlockControls
{
	/// <summary>
	/// Summary description for CommentBlock.
	/// </summary>
	[RALDAREN.DisplayInfo("Comment", "Inserts a customizable comment on the canvas.", "Miscellaneous")]
	public class CommentBlock : BaseBlockControls.BaseBlock
	{
		private System.ComponentModel.Container components = null;
		internal System.Windows.Forms.TextBox txtEdit;
		internal System.Windows.Forms.Label lblComment;
		internal CustomForms.FlatButton btnEdit;

		public CommentBlock()
		{
			InitializeComponent();
			
			// The designer gives the text box a small fixed size; filling the panel makes it cover
			// the whole block, as the label does.
			txtEdit.Dock = DockStyle.Fill;
			SetMode(false);
		}
		
        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);

		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CommentBlock));
			this.txtEdit = new System.Windows.Forms.TextBox();
			this.txtEdit.Validated += new System.EventHandler(this.txtEdit_Validated);
			this.lblComment = new System.Windows.Forms.Label();
			this.lblComment.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblComment_MouseDown);
			this.btnEdit = new CustomForms.FlatButton(this.components);
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			this.pnlOutline.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlResizer
			// 
			this.pnlResizer.AllowResize = true;
			this.pnlResizer.BackColor = System.Drawing.SystemColors.Window;
			this.pnlResizer.ForeColor = System.Drawing.SystemColors.Window;
			this.pnlResizer.Location = new System.Drawing.Point(-1, 56);
			this.pnlResizer.MinBlockHeight = 16;
			this.pnlResizer.MinBlockWidth = 32;
			this.pnlResizer.Name = "pnlResizer";
			this.pnlResizer.ResizeMode = BaseBlockControls.ResizeMode.Diagonal;
			this.pnlResizer.Size = new System.Drawing.Size(192, 9);
			// 
			// pnlOutline
			// 
			this.pnlOutline.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.pnlOutline.Controls.Add(this.btnEdit);
			this.pnlOutline.Controls.Add(this.txtEdit);
			this.pnlOutline.Controls.Add(this.lblComment);
			this.pnlOutline.ForeColor = System.Drawing.Color.White;
			this.pnlOutline.Name = "pnlOutline";
			this.pnlOutline.Size = new System.Drawing.Size(192, 64);
			this.pnlOutline.Controls.SetChildIndex(this.lblComment, 0);
			this.pnlOutline.Controls.SetChildIndex(this.pnlResizer, 0);
			this.pnlOutline.Controls.SetChildIndex(this.txtEdit, 0);
			this.pnlOutline.Controls.SetChildIndex(this.btnEdit, 0);
			// 
			// txtEdit
			// 
			this.txtEdit.ForeColor = System.Drawing.SystemColors.ControlText;
			this.txtEdit.Location = new System.Drawing.Point(8, 24);
			this.txtEdit.Multiline = true;
			this.txtEdit.Name = "txtEdit";
			this.txtEdit.Size = new System.Drawing.Size(72, 32);
			this.txtEdit.TabIndex = 16;
			this.txtEdit.Text = "";
			// 
			// lblComment
			// 
			this.lblComment.BackColor = System.Drawing.SystemColors.Window;
			this.lblComment.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblComment.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblComment.Location = new System.Drawing.Point(0, 0);
			this.lblComment.Name = "lblComment";
			this.lblComment.Size = new System.Drawing.Size(192, 64);
			this.lblComment.TabIndex = 17;
			this.lblComment.Text = "(user comment)";
			// 
			// btnEdit
			// 
			this.btnEdit.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnEdit.BackColor = System.Drawing.SystemColors.Window;
			this.btnEdit.ForeColor = System.Drawing.Color.White;
			this.btnEdit.Image = ((System.Drawing.Image)(resources.GetObject("btnEdit.Image")));
			this.btnEdit.Location = new System.Drawing.Point(152, 32);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(32, 24);
			this.btnEdit.TabIndex = 18;
			this.btnEdit.Text = "FlatButton1";
			// 
			// CommentBlock
			// 
			this.Name = "CommentBlock";
			this.Size = new System.Drawing.Size(192, 64);
			this.pnlOutline.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		protected override void OnSelectChanged(BaseBlockControls.SelectEventArgs e)
		{
			SetMode(false);
		}

		// The edit flag determines if we allow changing of the comment.
		protected void SetMode(bool edit)
		{
			if(edit == true)
			{
				txtEdit.Show();
				txtEdit.BringToFront();
			}
			else
			{
				txtEdit.Hide();
				lblComment.BringToFront();

				// Outside edit mode the fill-docked label sits in front, so the button and resizer
				// can only be reached while the block is selected.
				if(Selected == true)
				{
					pnlOutline.ForeColor = Color.Black;
					btnEdit.BringToFront();
					pnlResizer.BringToFront();
				}
				else
				{
					pnlOutline.ForeColor = Color.White;
					btnEdit.SendToBack();
					pnlResizer.SendToBack();
				}
			}
		}

		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			txtEdit.Text = lblComment.Text;
			txtEdit.SelectAll();
			SetMode(true);
		}

		private void txtEdit_Validated(object sender, System.EventArgs e)
		{
			lblComment.Text = txtEdit.Text;
			SetMode(false);
			NotifyDataChange();
		}

		private void lblComment_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The label fills the outline panel and takes its clicks, so the press is passed on as
			// if it had landed on the panel.
			PanelMouseDown(pnlOutline, e);
		}		
		
		#region Configuration Load / Save
		
		
		protected override bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			XmlElement subElement;

			subElement = xmlElem["comment"];
			// With no comment element the default text stays and loading still reports success.
			if(subElement != null)
			{
				lblComment.Text = subElement.InnerText;
				txtEdit.Text = lblComment.Text;
			}
					
			return true;
		}

		protected override bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			XmlElement xmlsubelem;

			// add the comment text
			xmlsubelem = xmlConfig.CreateElement("comment");
			xmlsubelem.AppendChild(xmlConfig.CreateTextNode(lblComment.Text));
			xmlElem.AppendChild(xmlsubelem);

			return true;
		}
		#endregion
		
		protected override void OnResize(EventArgs e)
		{
			// set the outline panel size to match that of the new block size

			pnlOutline.SetBounds(0, 0, Width, Height);
			
			base.OnResize(e);
			
			Invalidate();
		}
	}
}
