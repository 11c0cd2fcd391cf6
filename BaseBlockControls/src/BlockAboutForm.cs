/*
 * Fills an about dialog for a block from attributes on the block's runtime type: the
 * DisplayInfoAttribute gives the name, the ToolboxBitmapAttribute gives the icon, and the type's
 * assembly gives the name and version line. Both the constructor that takes a block and the Block
 * setter call RefreshInfo. RefreshInfo stores the icon in a field, and the bitmap panel's Paint
 * handler draws it from there.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CustomForms;
using RALDAREN;
namespace BaseBlockControls
{
	/// <summary>
	/// Summary description for BlockAboutForm.
	/// </summary>
	public class BlockAboutForm : CustomForms.AboutForm
	{
		private BaseBlock mBlock;
		/// <summary>
		/// Stays null until RefreshInfo finds a ToolboxBitmapAttribute; while null, the panel
		/// paints nothing.
		/// </summary>
		private Bitmap mBmp;

		private System.ComponentModel.Container components = null;
		protected internal System.Windows.Forms.Panel pnlBitmap;
		protected internal System.Windows.Forms.Label lblName;
		protected internal System.Windows.Forms.Label lblAssemblyVersion;

		/// <summary>
		/// Chains to the parameterless constructor so the labels and panel exist before RefreshInfo
		/// writes to them.
		/// </summary>
		public BlockAboutForm(BaseBlock Block) : this()
		{
			mBlock = Block;
			RefreshInfo();
		}

		public BlockAboutForm() : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region ntf_override
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.pnlBitmap = new System.Windows.Forms.Panel();
			this.pnlBitmap.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlBitmap_Paint);
			this.lblName = new System.Windows.Forms.Label();
			this.lblAssemblyVersion = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(88, 64);
			this.btnOK.Name = "btnOK";
			// 
			// pnlBitmap
			// 
			this.pnlBitmap.Location = new System.Drawing.Point(8, 8);
			this.pnlBitmap.Name = "pnlBitmap";
			this.pnlBitmap.Size = new System.Drawing.Size(16, 16);
			this.pnlBitmap.TabIndex = 1;
			// 
			// lblName
			// 
			this.lblName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblName.Location = new System.Drawing.Point(32, 8);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(208, 16);
			this.lblName.TabIndex = 2;
			// 
			// lblAssemblyVersion
			// 
			this.lblAssemblyVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblAssemblyVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAssemblyVersion.Location = new System.Drawing.Point(32, 32);
			this.lblAssemblyVersion.Name = "lblAssemblyVersion";
			this.lblAssemblyVersion.Size = new System.Drawing.Size(208, 16);
			this.lblAssemblyVersion.TabIndex = 3;
			// 
			// BlockAboutForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(250, 95);
			this.Controls.Add(this.lblAssemblyVersion);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.pnlBitmap);
			this.Name = "BlockAboutForm";
			this.Controls.SetChildIndex(this.pnlBitmap, 0);
			this.Controls.SetChildIndex(this.lblName, 0);
			this.Controls.SetChildIndex(this.btnOK, 0);
			this.Controls.SetChildIndex(this.lblAssemblyVersion, 0);
			this.ResumeLayout(false);

		}
		#endregion

		#region properties

		public BaseBlock Block
		{
			set
			{
				// Assigning the block that is already set does not refresh the dialog.
				if (mBlock != value)
				{
					mBlock = value;
					RefreshInfo();
				}
			}
			get
			{
				return mBlock;
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Returns false and leaves every control unchanged when there is no block or its type
		/// lacks DisplayInfoAttribute; the icon is set only if ToolboxBitmapAttribute is also
		/// present.
		/// </summary>
		protected virtual bool RefreshInfo()
		{
			if (mBlock != null && Attribute.IsDefined(mBlock.GetType(), typeof(DisplayInfoAttribute)))
			{
				DisplayInfoAttribute aDispAttr = (DisplayInfoAttribute)Attribute.GetCustomAttribute(mBlock.GetType(), typeof(DisplayInfoAttribute));
				#region Get embedded bitmap resource
				if (Attribute.IsDefined(mBlock.GetType(), typeof(ToolboxBitmapAttribute)))
				{
					ToolboxBitmapAttribute ToolboxAttr = (ToolboxBitmapAttribute)Attribute.GetCustomAttribute(mBlock.GetType(), typeof(ToolboxBitmapAttribute));

					mBmp = new Bitmap(ToolboxAttr.GetImage(mBlock.GetType(), true));
					// Takes the top-left pixel as the background colour and makes every pixel of
					// that colour transparent.
					mBmp.MakeTransparent(mBmp.GetPixel(0, 0));
					pnlBitmap.Refresh();
				}
				#endregion

				lblName.Text = aDispAttr.Name;
				#region Get assembly name & version from which the block was instantiated
				//	This gets the name of the assembly from which the block was instantiated
				Assembly Ass = Assembly.GetAssembly(mBlock.GetType());

				// If anything here throws, the label keeps whatever text was already written, such
				// as just the assembly name and " - ".
				try
				{
					lblAssemblyVersion.Text = Ass.GetName().Name + " - ";
					if (Ass.GetName().Version.Major < 1)
					{
						lblAssemblyVersion.ForeColor = Color.Red;
						lblAssemblyVersion.Text += " BETA ";
					}
					lblAssemblyVersion.Text += "Version " + Ass.GetName().Version.ToString();
				}
				catch (Exception)
				{
					//	In this case we just won't show anything.
				}
				#endregion
				return true;
			}
			return false;
		}
		#endregion

		#region ntf_handlers
		private void pnlBitmap_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (mBmp != null)
			{
				e.Graphics.DrawImage(mBmp, 0,0);
			}
		}
		#endregion
	}
}
