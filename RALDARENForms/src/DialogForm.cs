/*
 * Shows a message-box style dialog. The constructor turns a MessageBoxButtons value into an
 * ordered list of DialogResult values, builds one right-aligned footer button per result and picks
 * the icon image. OnLoad then resizes the form to fit the measured message. A button click finds
 * the button's position in _buttons and returns the result at the same position in _results, so
 * both lists must keep the same order. The message panel's Paint handler draws the message instead
 * of a label.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace RALDAREN.Forms
{
  public class DialogForm : System.Windows.Forms.Form
  {
    private System.Windows.Forms.ImageList imlIcons;
    private System.ComponentModel.IContainer components;
    protected System.Windows.Forms.Label lblImage;
    private ArrayList _icons = null;
    /// <summary>
    /// Parallel to _results: the button at each position returns the result at that position.
    /// </summary>
    private ArrayList _buttons = null;
    private ArrayList _results = null;
    protected System.Windows.Forms.Panel pnlFooter;
    protected System.Windows.Forms.Splitter splTop;
    protected System.Windows.Forms.Splitter splBottom;
    protected System.Windows.Forms.Panel pnlBody;
    protected System.Windows.Forms.Panel pnlHeader;
    private System.Windows.Forms.Panel pnlMessage;

    private string _message = string.Empty;

    /// <summary>
    /// Leaves _buttons and _results null and the message empty, so no footer buttons are created.
    /// </summary>
    protected internal DialogForm()
    {
      InitializeComponent();
    }
    public DialogForm(string message, string caption,
      MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      InitializeComponent();
      _icons = new ArrayList(Enum.GetValues(typeof(MessageBoxIcon)));
      // Enum.GetValues sorts by value, so None (0) is at position 0 and leaves the label without
      // an image. Position n shows image n−1, so the image list must follow that order.
      int ii = _icons.IndexOf(icon);
      switch (buttons)
      {
        case MessageBoxButtons.AbortRetryIgnore:
          _results = new ArrayList(new DialogResult[] {
                DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore });
          break;
        case MessageBoxButtons.OK:
          _results = new ArrayList(new DialogResult[] { DialogResult.OK });
          break;
        case MessageBoxButtons.OKCancel:
          _results = new ArrayList(new DialogResult[] {
                DialogResult.OK, DialogResult.Cancel });
          break;
        case MessageBoxButtons.RetryCancel:
          _results = new ArrayList(new DialogResult[] {
                DialogResult.Retry, DialogResult.Cancel });
          break;
        case MessageBoxButtons.YesNo:
          _results = new ArrayList(new DialogResult[] {
                DialogResult.Yes, DialogResult.No });
          break;
        // YesNoCancel and any other value get Yes, No, Cancel.
        default:
          _results = new ArrayList(new DialogResult[] {
                DialogResult.Yes, DialogResult.No, DialogResult.Cancel });
          break;
      }

      Button[] b_array = new Button[_results.Count];
      for (int i = 0; i < _results.Count; i++)
      {
        // The count from the right puts the first result leftmost: with three results the buttons
        // get 3, 2 and 1.
        b_array[i] = _GetButton((DialogResult)_results[i], _results.Count - i);
        pnlFooter.Controls.Add(b_array[i]);
      }
      // Enter picks the first button; with one button no cancel button is set, otherwise Escape
      // picks the last.
      this.AcceptButton = b_array[0];
      if (b_array.Length > 1)
        this.CancelButton = b_array[b_array.Length - 1];
      _buttons = new ArrayList(b_array);

      if (ii > 0)
        lblImage.ImageIndex = ii - 1;

      this.Text = caption;
      _message = message;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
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
    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DialogForm));
      this.imlIcons = new System.Windows.Forms.ImageList(this.components);
      this.lblImage = new System.Windows.Forms.Label();
      this.pnlHeader = new System.Windows.Forms.Panel();
      this.pnlFooter = new System.Windows.Forms.Panel();
      this.pnlBody = new System.Windows.Forms.Panel();
      this.splTop = new System.Windows.Forms.Splitter();
      this.splBottom = new System.Windows.Forms.Splitter();
      this.pnlMessage = new System.Windows.Forms.Panel();
      this.pnlHeader.SuspendLayout();
      this.SuspendLayout();
      // 
      // imlIcons
      // 
      this.imlIcons.ImageSize = new System.Drawing.Size(32, 32);
      this.imlIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlIcons.ImageStream")));
      this.imlIcons.TransparentColor = System.Drawing.Color.Magenta;
      // 
      // lblImage
      // 
      this.lblImage.ImageList = this.imlIcons;
      this.lblImage.Location = new System.Drawing.Point(0, 0);
      this.lblImage.Name = "lblImage";
      this.lblImage.Size = new System.Drawing.Size(32, 32);
      this.lblImage.TabIndex = 2;
      // 
      // pnlHeader
      // 
      this.pnlHeader.Controls.Add(this.pnlMessage);
      this.pnlHeader.Controls.Add(this.lblImage);
      this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlHeader.Location = new System.Drawing.Point(8, 8);
      this.pnlHeader.Name = "pnlHeader";
      this.pnlHeader.Size = new System.Drawing.Size(256, 40);
      this.pnlHeader.TabIndex = 3;
      // 
      // pnlFooter
      // 
      this.pnlFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.pnlFooter.Location = new System.Drawing.Point(8, 72);
      this.pnlFooter.Name = "pnlFooter";
      this.pnlFooter.Size = new System.Drawing.Size(256, 24);
      this.pnlFooter.TabIndex = 4;
      // 
      // pnlBody
      // 
      this.pnlBody.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnlBody.Location = new System.Drawing.Point(8, 48);
      this.pnlBody.Name = "pnlBody";
      this.pnlBody.Size = new System.Drawing.Size(256, 24);
      this.pnlBody.TabIndex = 5;
      // 
      // splTop
      // 
      this.splTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.splTop.Enabled = false;
      this.splTop.Location = new System.Drawing.Point(8, 48);
      this.splTop.Name = "splTop";
      this.splTop.Size = new System.Drawing.Size(256, 8);
      this.splTop.TabIndex = 6;
      this.splTop.TabStop = false;
      // 
      // splBottom
      // 
      this.splBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.splBottom.Enabled = false;
      this.splBottom.Location = new System.Drawing.Point(8, 64);
      this.splBottom.Name = "splBottom";
      this.splBottom.Size = new System.Drawing.Size(256, 8);
      this.splBottom.TabIndex = 7;
      this.splBottom.TabStop = false;
      // 
      // pnlMessage
      // 
      this.pnlMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnlMessage.Location = new System.Drawing.Point(40, 0);
      this.pnlMessage.Name = "pnlMessage";
      this.pnlMessage.Size = new System.Drawing.Size(216, 40);
      this.pnlMessage.TabIndex = 3;
      this.pnlMessage.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlMessage_Paint);
      // 
      // DialogForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(274, 104);
      this.ControlBox = false;
      this.Controls.Add(this.splBottom);
      this.Controls.Add(this.splTop);
      this.Controls.Add(this.pnlBody);
      this.Controls.Add(this.pnlFooter);
      this.Controls.Add(this.pnlHeader);
      this.DockPadding.Bottom = 8;
      this.DockPadding.Left = 8;
      this.DockPadding.Right = 10;
      this.DockPadding.Top = 8;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "DialogForm";
      this.Text = "DialogForm";
      this.pnlHeader.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    #region Method overrides

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Measured with wrapping inside a 512-pixel-wide layout area, see GetTextSize.
      SizeF message_size = this.GetTextSize(pnlMessage.CreateGraphics(), pnlMessage.Font, _message, true);
      Size message_size_i = message_size.ToSize();
      Size message_panel_size = this.pnlMessage.Size;
      Size header_panel_size = this.pnlHeader.Size;
      Size body_panel_size = this.pnlBody.Size;
      Size footer_panel_size = this.pnlFooter.Size;
      // Example with the designer sizes (header 256 by 40, body and footer 256 wide) and a message
      // measuring 300 by 60: ding_x = max(340, 256, 256) − 256 = 84 and ding_y = max(60, 40) − 40
      // = 20. The added 40 is the message panel's left offset past the icon.
      int ding_x = System.Math.Max(System.Math.Max(message_size_i.Width + 40, body_panel_size.Width), footer_panel_size.Width) - header_panel_size.Width;
      int ding_y = System.Math.Max(message_size_i.Height, 40) - header_panel_size.Height;
      this.Width += ding_x;
      this.Height += ding_y;
      // The top splitter is docked against the header, so raising its split position grows the
      // header by the same height.
      splTop.SplitPosition += ding_y;
    }
    #endregion

    #region Event handlers

    private void btn_Click(object sender, EventArgs e)
    {
      // Relies on the parallel order built in the constructor.
      int ii = _buttons.IndexOf(sender);
      this.DialogResult = (DialogResult)(_results[ii]);
      this.Close();
    }
    private void pnlMessage_Paint(object sender, PaintEventArgs e)
    {
      Brush b = new SolidBrush(pnlMessage.ForeColor);
      // Drawn within the panel's client area, wrapping at its width.
      e.Graphics.DrawString(_message, pnlMessage.Font, b, pnlMessage.ClientRectangle);
      b.Dispose();
    }

    #endregion

    #region Private methods

    private Button _GetButton(DialogResult result, int count_from_right)
    {
      Button b = new Button();
      b.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      // Point(int) puts the low 16 bits in X and the high 16 bits in Y. With the 256-pixel footer
      // the values 0, 88 and 176 give Y = 0 and 80-pixel buttons at 88-pixel steps, the rightmost
      // ending at 256. Top|Right anchoring keeps them at the right edge when OnLoad widens the
      // form.
      b.Bounds = new Rectangle(
        new Point(pnlFooter.Width - count_from_right*88 + 8),
        new Size(80, 24));
      b.Text = result.ToString();
      b.Click += new EventHandler(this.btn_Click);
      return b;
    }
    #endregion

    #region Protected methods

    /// <summary>
    /// Measure the size of the supplied string, using a maximum suggested size of 512x384
    /// </summary>
    /// <param name="gr">Graphics surface to measure on</param>
    /// <param name="font">Font to use</param>
    /// <param name="text">Text to measure</param>
    /// <param name="wrap">Whether the text wraps around to the following lines</param>
    protected SizeF GetTextSize(Graphics gr, Font font, string text, bool wrap)
    {
      SizeF sz;
      // Layout area for MeasureString; with wrap on, lines break at 512 pixels.
      SizeF suggested_size = new SizeF(512F, 384F);
      int c_fit;
      int l_height;

      StringFormat sf = new StringFormat();
      sf.Alignment = StringAlignment.Near;
      sf.LineAlignment = StringAlignment.Center;
      // MeasureTrailingSpaces makes trailing spaces count toward the measured width.
      sf.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoClip;
      if (!wrap)
      {
        sf.FormatFlags |= StringFormatFlags.NoWrap;
      }
      sz = gr.MeasureString(text, font, suggested_size, sf, out c_fit, out l_height);
      sz.Height += 2;
      return sz;
    }
    #endregion
  }
}
