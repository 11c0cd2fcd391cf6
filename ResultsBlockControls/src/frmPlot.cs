/*
 * Shows a floating graph window whose File menu saves a screenshot of the whole form to an image
 * file, or prints it. Save, print and the public SaveForm all first capture the form into the
 * shared _pic field, then use it, then dispose it, so _pic is valid only between those steps. The
 * capture puts the form on top and copies its window pixels through GDI calls into a bitmap.
 * Printing fits that bitmap within the page margins and centers it. The last file name chosen is
 * remembered and offered on the next save.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Threading;
using WindowsAPI = DotNETRoutines.WindowsAPI;

namespace ResultsBlockControls
{
    public class frmPlot : System.Windows.Forms.Form
    {
        /// <summary>
        /// Capture made just before a save or print and disposed right after, so it must not be
        /// read outside those steps.
        /// </summary>
        private Image _pic;
        /// <summary>
        /// Last path given to _SaveForm; empty until the first save.
        /// </summary>
        private string _pic_file = "";

        #region "Windows Form Designer generated code"

        public frmPlot()
        {

            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // No font scaling at Load (Mono's fonts are wider than the designer's): the graph block gives
            // this window the bounds it had when last floated and moves its own results panel into it.
            AutoScaleMode = AutoScaleMode.None;
            // The page setup and print dialogs share docPicture, so this default and any changes
            // made in Page Setup carry over to printing.
            docPicture.DefaultPageSettings.Landscape = true;

        }

        //Form overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if ((disposing))
            {
                if ((components != null))
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.Container components;

        internal Splitter splBar;
        internal MenuItem mnuFile;
        internal MenuItem mnuExit;
        internal MenuItem mnuFileSep0;
        internal MenuItem mnuPlotSaveAs;
        internal SaveFileDialog sfdPicture;
        internal MenuItem mnuFileSep1;
        internal MenuItem mnuPrint;
        internal PrintDialog pdPicture;
        internal PageSetupDialog psdPicture;
        internal System.Drawing.Printing.PrintDocument docPicture;
        internal MainMenu mnuMain;
        internal MenuItem mnuPageSetup;
        internal CustomForms.FlatBar fbTop;


        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmPlot));
            this.splBar = new System.Windows.Forms.Splitter();
            this.mnuMain = new System.Windows.Forms.MainMenu();
            this.mnuFile = new System.Windows.Forms.MenuItem();
            this.mnuPlotSaveAs = new System.Windows.Forms.MenuItem();
            this.mnuFileSep0 = new System.Windows.Forms.MenuItem();
            this.mnuPageSetup = new System.Windows.Forms.MenuItem();
            this.mnuPrint = new System.Windows.Forms.MenuItem();
            this.mnuFileSep1 = new System.Windows.Forms.MenuItem();
            this.mnuExit = new System.Windows.Forms.MenuItem();
            this.sfdPicture = new System.Windows.Forms.SaveFileDialog();
            this.pdPicture = new System.Windows.Forms.PrintDialog();
            this.docPicture = new System.Drawing.Printing.PrintDocument();
            this.psdPicture = new System.Windows.Forms.PageSetupDialog();
            this.fbTop = new CustomForms.FlatBar();
            this.SuspendLayout();
            // 
            // splBar
            // 
            this.splBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.splBar.Enabled = false;
            this.splBar.Location = new System.Drawing.Point(0, 28);
            this.splBar.Name = "splBar";
            this.splBar.Size = new System.Drawing.Size(760, 2);
            this.splBar.TabIndex = 1;
            this.splBar.TabStop = false;
            // 
            // mnuMain
            // 
            this.mnuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuFile});
            // 
            // mnuFile
            // 
            this.mnuFile.Index = 0;
            this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuPlotSaveAs,
            this.mnuFileSep0,
            this.mnuPageSetup,
            this.mnuPrint,
            this.mnuFileSep1,
            this.mnuExit});
            this.mnuFile.Text = "&File";
            // 
            // mnuPlotSaveAs
            // 
            this.mnuPlotSaveAs.Index = 0;
            this.mnuPlotSaveAs.Text = "Save Form &As...";
            this.mnuPlotSaveAs.Click += new System.EventHandler(this.mnuPlotSaveAs_Click);
            // 
            // mnuFileSep0
            // 
            this.mnuFileSep0.Index = 1;
            this.mnuFileSep0.Text = "-";
            // 
            // mnuPageSetup
            // 
            this.mnuPageSetup.Index = 2;
            this.mnuPageSetup.Text = "Page Set&up...";
            this.mnuPageSetup.Click += new System.EventHandler(this.mnuPageSetup_Click);
            // 
            // mnuPrint
            // 
            this.mnuPrint.Index = 3;
            this.mnuPrint.Text = "&Print...";
            this.mnuPrint.Click += new System.EventHandler(this.mnuPrint_Click);
            // 
            // mnuFileSep1
            // 
            this.mnuFileSep1.Index = 4;
            this.mnuFileSep1.Text = "-";
            // 
            // mnuExit
            // 
            this.mnuExit.Index = 5;
            this.mnuExit.Text = "E&xit";
            this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // sfdPicture
            // 
            this.sfdPicture.Filter = "TIFF (*.tif)|*.tif|PNG (*.png)|*.png|GIF(*.gif)|*.gif|Bitmap (*.bmp)|*.bmp|JPEG (*" +
                ".jpg)|*.jpg";
            this.sfdPicture.Title = "Save Form Image";
            this.sfdPicture.FileOk += new System.ComponentModel.CancelEventHandler(this.sfdPicture_FileOk);
            // 
            // pdPicture
            // 
            this.pdPicture.Document = this.docPicture;
            // 
            // docPicture
            // 
            this.docPicture.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.docPicture_PrintPage);
            // 
            // psdPicture
            // 
            this.psdPicture.Document = this.docPicture;
            // 
            // fbTop
            // 
            this.fbTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.fbTop.Location = new System.Drawing.Point(0, 0);
            this.fbTop.Name = "fbTop";
            this.fbTop.ShowToolTips = true;
            this.fbTop.ShowTopBorder = true;
            this.fbTop.Size = new System.Drawing.Size(760, 28);
            this.fbTop.TabIndex = 2;
            // 
            // frmPlot
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(760, 457);
            this.Controls.Add(this.splBar);
            this.Controls.Add(this.fbTop);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mnuMain;
            this.Name = "frmPlot";
            this.Text = "Graph";
            this.ResumeLayout(false);

        }
        #endregion

        #region "Public Interface"

        /// <summary>
        /// Errors from capture or from an unsupported extension are not caught here and reach the
        /// caller.
        /// </summary>
        public void SaveForm(string file_name)
        {
            this.Cursor = Cursors.WaitCursor;
            this._pic = this._CaptureForm();
            this._SaveForm(file_name);
            this._pic.Dispose();
            this.Cursor = Cursors.Default;
        }

        #endregion

        #region "Event Handling"

        private void mnuPlotSaveAs_Click(object sender, System.EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                Thread.Sleep(1000);
                this._pic = this._CaptureForm();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text + " - Save Form", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Cursor = Cursors.Default;
                return;
            }

            // The first save starts in the application folder; later saves prefill the last file
            // name, even one that failed.
            if (this._pic_file.Equals(""))
                sfdPicture.InitialDirectory = Application.StartupPath;
            else
                sfdPicture.FileName = this._pic_file;

            // The dialog is modal and sfdPicture_FileOk does the save while it is open, so _pic is
            // still valid there.
            this.sfdPicture.ShowDialog(this);
            this._pic.Dispose();
            this.Cursor = Cursors.Default;
        }

        private void mnuPageSetup_Click(object sender, System.EventArgs e)
        {
            psdPicture.ShowDialog(this);
        }

        private void mnuPrint_Click(object sender, System.EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                docPicture.DocumentName = this.Text;
                Thread.Sleep(1000);
                this._pic = this._CaptureForm();

            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text + " - Print", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Cursor = Cursors.Default;
                return;
            }

            // Print raises docPicture_PrintPage, which draws _pic, so the dispose has to follow
            // it.
            if (pdPicture.ShowDialog(this) == DialogResult.OK)
                pdPicture.Document.Print();
            this._pic.Dispose();
            this.Cursor = Cursors.Default;
        }

        private void docPicture_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Margin bounds are in hundredths of an inch and the image size in pixels; they are
            // compared as plain numbers, so one pixel counts as one hundredth of an inch.
            RectangleF printRect = (RectangleF)e.MarginBounds;
            RectangleF imageRect = new RectangleF(new PointF(0, 0), this._pic.PhysicalDimension);

            // Too big images shrink by the smaller of the two ratios, keeping the aspect. Example:
            // margins 1000x750, image 1600x900 gives min(0.625, 0.833) = 0.625, so 1000x562.5;
            // smaller images print at full size.
            if ((imageRect.Width > printRect.Width) || (imageRect.Height > printRect.Height))
            {
                float scaleFactor = (float)Math.Min(printRect.Width / imageRect.Width, printRect.Height / imageRect.Height);
                printRect = new RectangleF(printRect.Location, new SizeF(imageRect.Width * scaleFactor, imageRect.Height * scaleFactor));
            }
            else
            {
                printRect.Width = imageRect.Width;
                printRect.Height = imageRect.Height;
            }
            // Centers the result in the margins; in the example Y = top + (750 - 562.5) / 2 = top
            // + 93.75.
            printRect.X = e.MarginBounds.X + ((e.MarginBounds.Width - printRect.Width) / 2);
            printRect.Y = e.MarginBounds.Y + ((e.MarginBounds.Height - printRect.Height) / 2);
            e.Graphics.DrawImage(this._pic, printRect, imageRect, GraphicsUnit.Pixel);

            // The whole form always fits on one page.
            e.HasMorePages = false;
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void sfdPicture_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The dialog's Cancel flag is never set, so it closes even when the save fails and
                // the message is shown.
                this._SaveForm(this.sfdPicture.FileName);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text + " - Save Form", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        #endregion

        #region "Private Interface"

        private Image _CaptureForm()
        {
            // this takes a screen shot of the whole form
            bool initial_topmost = this.TopMost;
            // The finally restores TopMost even if the capture throws.
            try
            {
                this.TopMost = true;
                // Location is in screen coordinates, so converting it gives the window's outer
                // corner relative to the client area, usually negative by the border and caption
                // height, e.g. (-8, -50); with the full window size this covers the frame and menu
                // too.
                Rectangle form_rect = new Rectangle(this.PointToClient(this.Location), this.Size);
                return _CaptureControl(this, form_rect);

            }
            finally { this.TopMost = initial_topmost; }

        }

        private void _SaveForm(string file_name)
        {
            // Stored before the extension check, so a rejected name is still offered next time.
            this._pic_file = file_name;

            // Upper-casing makes the match case-insensitive; only these five exact extensions
            // work, so ".jpeg" or ".tiff" fall through to the exception.
            string ext = Path.GetExtension(this._pic_file).ToUpper();
            if (ext.Equals(".BMP"))
                this._pic.Save(this._pic_file, ImageFormat.Bmp);
            else if (ext.Equals(".TIF"))
                this._pic.Save(this._pic_file, ImageFormat.Tiff);
            else if (ext.Equals(".PNG"))
                this._pic.Save(this._pic_file, ImageFormat.Png);
            else if (ext.Equals(".JPG"))
                this._pic.Save(this._pic_file, ImageFormat.Jpeg);
            else if (ext.Equals(".GIF"))
                this._pic.Save(this._pic_file, ImageFormat.Gif);
            else
                throw new IOException(String.Format("File format {0} not supported.  Please try another format.", ext));
        }

        private static Image _CaptureControl(Control ctl, Rectangle rect)
        {
            // takes a screen shot of a control, modified from:
            //   http://www.codeproject.com/KB/dotnet/ripoff1.aspx  

            IntPtr HWND;
            // Handles to the window DC, memory DC, target bitmap and the object the bitmap
            // displaces in the memory DC.
            IntPtr HDC;
            IntPtr MemDC;
            IntPtr hBitmap;
            IntPtr hOld;

            HWND = ctl.Handle;
            HDC = WindowsAPI.Routines.GetDC(HWND);
            MemDC = WindowsAPI.Routines.CreateCompatibleDC(HDC);
            // The bitmap is compatible with the window DC and sized to rect, so rect.X and rect.Y
            // give only the source offset.
            hBitmap = WindowsAPI.Routines.CreateCompatibleBitmap(HDC, rect.Width, rect.Height);
            hOld = WindowsAPI.Routines.SelectObject(MemDC, hBitmap);

            WindowsAPI.Routines.BitBlt(MemDC, 0, 0, rect.Width, rect.Height, HDC, rect.X, rect.Y, 0x00CC0020);
            // Selecting the old object back takes the bitmap out of the memory DC before it is
            // turned into an Image and deleted.
            hBitmap = WindowsAPI.Routines.SelectObject(MemDC, hOld);

            WindowsAPI.Routines.DeleteDC(MemDC);
            WindowsAPI.Routines.ReleaseDC(HWND, HDC);

            // The Image is built before the GDI bitmap is deleted, and both DCs are already freed.
            Image image = Image.FromHbitmap(hBitmap);
            WindowsAPI.Routines.DeleteObject(hBitmap);
            return image;

        }
        #endregion
    }

}
