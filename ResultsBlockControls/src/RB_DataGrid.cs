/*
 * Shows grid-shaped input from the connected upstream block in a Windows Forms DataGrid and lets
 * scripts read the bound values back. ProcessData reads the input node's IGridData and takes the
 * title from its type's DisplayInfoAttribute. _RefreshGrid then fetches the table source and
 * style, applying the chosen number base, and marshals RefreshBinder onto the UI thread to size
 * the columns and rebind. The fields mDataSource, mTableStyle and mGridTitle pass state from the
 * processing side to the UI side. A SecurityLevel other than ALTERNATE blanks them, and
 * _RefreshGrid does nothing at that level. The toolbar copies the grid to the clipboard as
 * tab-separated text or opens a settings form that changes the number format, which is saved as
 * the numFormat attribute.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Xml;

using RALDAREN;
using RALDAREN.Scripting;
using BaseBlockControls;
using CustomForms;
using CustomDrawing;
using Collections;
using DataTypes;

using System.Windows.Forms;

namespace ResultsBlockControls
{
	[RALDAREN.DisplayInfo("Data Grid", "Displays array or sample values in a grid.", "Results")]
	public class RB_DataGrid : ResultsBlock
	{
        /// <summary>
        /// DataGrid collection types
        /// </summary>        
        private enum DisplayDataType
        {
            /// <summary>
            /// GetResultsType returns these member names as strings and callers parse them back
            /// with Enum.Parse, so renaming a member breaks the scriptable getters.
            /// </summary>
            Unknown,
            Complex,
            Analysis,
            Real
        }

        /// <summary>
        /// DataGrid toolbar buttons
        /// </summary>        
        private enum _ToolButtons
		{
			/// <summary>
			/// Member order fixes both the index into _buttons and which 16-pixel slice of the
			/// button bitmap each button gets.
			/// </summary>
			Copy, 
			Settings
		}

        /// <summary>
        /// DataGrid viewing formats
        /// </summary>
        private enum NumberFormat
        {
            /// <summary>
            /// The ordinal is used directly as the settings combo box index in both directions, so
            /// the order must match the combo's item order.
            /// </summary>
            Decimal, 
            Hexadecimal, 
            Binary
        }

        /// <summary>
        /// Row count of the last bound source, used for the "n of m" label and to clamp a typed row
        /// number.
        /// </summary>
        private int mRowCount;
        /// <summary>
        /// Zero-based current row, kept across rebinds so the selection survives a refresh.
        /// </summary>
        private int mCurRow;
        private string mFileName;
        private NumberFormat _num_format = NumberFormat.Decimal;

        /// <summary>
        /// Delegates handed to Invoke so grid and button changes run on the UI thread even when
        /// called from data processing.
        /// </summary>
        private MethodInvoker mCallClearBinder;
        private MethodInvoker mCallRefreshBinder;

        /// <summary>
        /// Written by _RefreshGrid or the SecurityLevel setter and consumed by RefreshBinder; null
        /// means show nothing.
        /// </summary>
        private IList mDataSource;
        private DataGridTableStyle mTableStyle;
        private string mGridTitle = null;

        private FlatBarButton[] _buttons;
        private frmDataGridSettings _frm_settings;
		private RALDAREN.DataSecurityLevel _securityLevel;
        /// <summary>
        /// Last input received, kept so a number-format change can reformat without new data
        /// arriving.
        /// </summary>
        private IGridData _inData;

        private System.ComponentModel.Container components;
        internal CustomForms.FlatBar fbTop;
        internal System.Windows.Forms.GroupBox gbData;
        internal System.Windows.Forms.DataGrid dgData;
        internal System.Windows.Forms.Label lblIndex;
        internal System.Windows.Forms.TextBox txtIndex;
        internal System.Windows.Forms.SaveFileDialog sfdFile;
        internal System.Windows.Forms.ToolTip ttMain;
        
		public RB_DataGrid() : base()
		{
            mCallClearBinder = new MethodInvoker(ClearBinder);
            mCallRefreshBinder = new MethodInvoker(RefreshBinder);

            // The button array is sized from the enum, so adding a member adds a button and
            // expects another 16-pixel image in the bitmap.
            int tool_button_count = Enum.GetValues(typeof(_ToolButtons)).Length;

            InitializeComponent();
			
			_num_format = NumberFormat.Decimal;
            
            System.Reflection.Assembly MyAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            System.IO.Stream MyStream = MyAssembly.GetManifestResourceStream("ResultsBlockControls.DataGridButtons.bmp");

            Bitmap btn_images = (Bitmap)Image.FromStream(MyStream);

            _buttons = new FlatBarButton[tool_button_count];
            for (int i = 0; i < tool_button_count; i++)
            {
                _buttons[i] = new FlatBarButton();
            }
            _buttons[(int)_ToolButtons.Copy].Name = "fbCopy";
            _buttons[(int)_ToolButtons.Copy].ToolTipText = "Copy";
            _buttons[(int)_ToolButtons.Copy].Enabled = false;

            _buttons[(int)_ToolButtons.Settings].Name = "fbSettings";
            _buttons[(int)_ToolButtons.Settings].ToolTipText = "Settings...";

            for (int i = 0; i < _buttons.Length; i++)
            {
                // Button i takes the 16x16 tile starting at x = i*16; for example Settings (1)
                // takes pixels 16 to 31 of the strip.
                _buttons[i].Image = btn_images.Clone(new Rectangle(i * 16, 0, 16, 16),
                    System.Drawing.Imaging.PixelFormat.DontCare);
                _buttons[i].BackColor = this.fbTop.BackColor;
                _buttons[i].OutlineColor = this.pnlHeader.ForeColor;
                _buttons[i].SelectColor = this.pnlHeader.BackColor;
                _buttons[i].Size = new System.Drawing.Size(24, 24);
                // The Tag holds the enum ordinal, which ToolButton_Click casts back to
                // _ToolButtons.
                _buttons[i].Tag = i;
                _buttons[i].Text = "";

                _buttons[i].Click += new System.EventHandler(this.ToolButton_Click);
                fbTop.Items.Add(_buttons[i]);
            }

            // Default to lowest security level
            _securityLevel = DataSecurityLevel.ALTERNATE;

            mCallClearBinder = new MethodInvoker(ClearBinder);
            mCallRefreshBinder = new MethodInvoker(RefreshBinder);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer layout; it also wires the grid, index label, index text box and toolbar paint
        /// handlers that the rest of the class relies on.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.gbData = new System.Windows.Forms.GroupBox();
            this.txtIndex = new System.Windows.Forms.TextBox();
            this.txtIndex.Validated += new System.EventHandler(this.txtIndex_Validated);
            this.txtIndex.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtIndex_KeyUp);
            this.lblIndex = new System.Windows.Forms.Label();
            this.lblIndex.DoubleClick += new System.EventHandler(this.lblIndex_DoubleClick);
            this.dgData = new System.Windows.Forms.DataGrid();
            this.dgData.CurrentCellChanged += new System.EventHandler(this.dgData_CurrentCellChanged);
            this.dgData.DataSourceChanged += new System.EventHandler(this.dgData_DataSourceChanged);
            this.fbTop = new CustomForms.FlatBar();
            this.sfdFile = new System.Windows.Forms.SaveFileDialog();
            this.ttMain = new System.Windows.Forms.ToolTip(this.components);
            this.pnlClient.SuspendLayout();
            this.pnlOutline.SuspendLayout();
            this.gbData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgData)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlInput
            // 
            this.pnlInput.Location = new System.Drawing.Point(-1, 15);
            this.pnlInput.Name = "pnlInput";
            this.pnlInput.Size = new System.Drawing.Size(17, 224);
            // 
            // lblTitle
            // 
            this.pnlHeader.Caption = "Data Grid";
            this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
            this.pnlHeader.Name = "lblTitle";
            this.pnlHeader.Size = new System.Drawing.Size(256, 17);
            // 
            // pnlClient
            // 
            this.pnlClient.Controls.Add(this.gbData);
            this.pnlClient.Location = new System.Drawing.Point(15, 15);
            this.pnlClient.Name = "pnlClient";
            this.pnlClient.Size = new System.Drawing.Size(240, 216);
            // 
            // pnlResizer
            // 
            this.pnlResizer.AllowResize = true;
            this.pnlResizer.Cursor = System.Windows.Forms.Cursors.SizeNS;
            this.pnlResizer.Location = new System.Drawing.Point(15, 230);
            this.pnlResizer.MinBlockWidth = 192;
            this.pnlResizer.Name = "pnlResizer";
            this.pnlResizer.ResizeMode = ResizeMode.Vertical;
            this.pnlResizer.Size = new System.Drawing.Size(240, 9);
            // 
            // pnlOutline
            // 
            this.pnlOutline.Name = "pnlOutline";
            this.pnlOutline.Size = new System.Drawing.Size(256, 240);
            // 
            // gbData
            // 
            this.gbData.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right;
            this.gbData.Controls.Add(this.txtIndex);
            this.gbData.Controls.Add(this.lblIndex);
            this.gbData.Controls.Add(this.dgData);
            this.gbData.Controls.Add(this.fbTop);
            this.gbData.ForeColor = System.Drawing.Color.Black;
            this.gbData.Location = new System.Drawing.Point(8, 8);
            this.gbData.Name = "gbData";
            this.gbData.Size = new System.Drawing.Size(224, 201);
            this.gbData.TabIndex = 8;
            this.gbData.TabStop = false;
            this.gbData.Text = "Data";
            // 
            // txtIndex
            // 
            this.txtIndex.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.txtIndex.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtIndex.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtIndex.Location = new System.Drawing.Point(118, 172);
            this.txtIndex.Name = "txtIndex";
            this.txtIndex.Size = new System.Drawing.Size(96, 13);
            this.txtIndex.TabIndex = 10;
            this.txtIndex.Text = "";
            this.txtIndex.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtIndex.Visible = false;
            // 
            // lblIndex
            // 
            this.lblIndex.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.lblIndex.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblIndex.Location = new System.Drawing.Point(112, 168);
            this.lblIndex.Name = "lblIndex";
            this.lblIndex.Size = new System.Drawing.Size(104, 24);
            this.lblIndex.TabIndex = 9;
            this.lblIndex.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dgData
            // 
            this.dgData.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right;
            this.dgData.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            this.dgData.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgData.CaptionVisible = false;
            this.dgData.DataMember = "";
            this.dgData.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgData.Location = new System.Drawing.Point(8, 24);
            this.dgData.Name = "dgData";
            this.dgData.PreferredColumnWidth = 72;
            this.dgData.RowHeaderWidth = 24;
            this.dgData.Size = new System.Drawing.Size(208, 136);
            this.dgData.TabIndex = 8;
            // 
            // fbTop
            // 
            this.fbTop.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right;
            this.fbTop.ForeColor = System.Drawing.SystemColors.ControlText;
            this.fbTop.Location = new System.Drawing.Point(8, 168);
            this.fbTop.Name = "fbTop";
            this.fbTop.ShowToolTips = true;
            this.fbTop.ShowTopBorder = false;
            this.fbTop.Size = new System.Drawing.Size(98, 24);
            this.fbTop.TabIndex = 1;
            this.fbTop.Paint += new System.Windows.Forms.PaintEventHandler(this.fbTop_Paint);
            // 
            // sfdFile
            // 
            this.sfdFile.Filter = "Hex files|*.hex|Text files|*.txt|All files|*.*";
            // 
            // RB_DataGrid
            // 
            this.Name = "RB_DataGrid";
            this.Size = new System.Drawing.Size(256, 240);
            this.pnlClient.ResumeLayout(false);
            this.pnlOutline.ResumeLayout(false);
            this.gbData.ResumeLayout(false);
            this.gbData.PerformLayout();
            (this.dgData as System.ComponentModel.ISupportInitialize).EndInit();
            this.ResumeLayout(false);

        }

		#endregion Windows Form Designer generated code

        #region Scriptable Member

        [Scriptable(Description = "Returns the results from the datagrid as an array of strings. Key/Value pairs and I/Q data will be interleaved.")]
        public string[] GetResults()
        {            
            string[] results = null;
            DisplayDataType display = (DisplayDataType) Enum.Parse(typeof(DisplayDataType), GetResultsType());
            if (display == DisplayDataType.Unknown)
                throw new InvalidDataException("Invalid data type or data type not handled '" + display.ToString() + "'."); ;

            ArrayList data = (ArrayList) dgData.DataSource;
            if (data.Count > 0)
            {
                int size = data.Count;
               
				// Real rows give one value each; Complex and Analysis rows give two.
				int elements = display == DisplayDataType.Real ? 1 : 2;
                results = new string[size * elements];

                for (int i = 0; i < size; i++)
                {
                    switch (display)
                    {
                        case DisplayDataType.Analysis:
                            results[i * elements + 0] = ((Collections.KeyValuePair)data[i]).Key.ToString();
                            results[i * elements + 1] = ((Collections.KeyValuePair)data[i]).Value.ToString();
                            break;

                        case DisplayDataType.Complex:
                            results[i * elements + 0] = ((Complex)data[i]).IValue.ToString();
                            results[i * elements + 1] = ((Complex)data[i]).QValue.ToString();
                            break;

                        case DisplayDataType.Real:
                            results[i * elements + 0] = ((Complex)data[i]).IValue.ToString();
                            break;
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Parses every string from GetResults with double.Parse, so Complex data comes back as
        /// interleaved I,Q pairs. Analysis data is refused because its keys need not be numeric.
        /// </summary>
        [Scriptable(Description = "Returns the results from the datagrid as an array of doubles. This is only valid for Real and Complex data.")]
        public double[] GetResultsArray()
        {
            // Don't do this for Analysis data
            DisplayDataType display = (DisplayDataType) Enum.Parse(typeof(DisplayDataType), GetResultsType());
			if ( display == DisplayDataType.Analysis)
                throw new InvalidCastException("Cannot return Analysis data as a double array.");

            string[] stringResults = GetResults();
            double[] results = Array.ConvertAll<string, double>(stringResults, double.Parse);

            return results;
        }

        /// <summary>
        /// start and size count rows and are doubled for two-value types. For Complex data with 10
        /// rows, start=2 and size=-1 give size 8 rows, which becomes 16 doubles copied from index
        /// 4. Array.Copy throws if the range runs past the end.
        /// </summary>
        [Scriptable(Description = "Returns the subarray or slice of results from the datagrid as an array of doubles, indexed by start and size values. This is only valid for Real and Complex data.")]
        public double[] GetResultsArraySlice(int start = 0, int size = -1)
        {
            DisplayDataType display = (DisplayDataType)Enum.Parse(typeof(DisplayDataType), GetResultsType());
            if (size == -1)
                size = (int) (GetResultsCount() - start);

            size *= (display == DisplayDataType.Real ? 1 : 2);
            start *= (display == DisplayDataType.Real ? 1 : 2);
            double[] results = new double[size];
            Array.Copy(GetResultsArray(), start, results, 0, size);

            return results;
        }

        /// <summary>
        /// Returns -1 when nothing is bound, which callers can tell apart from an empty grid (0).
        /// </summary>
        [Scriptable(Description = "Returns the size (row count) of the datagrid.")]
        public double GetResultsCount()
        {
            ArrayList data = (ArrayList) dgData.DataSource;
            return data != null ? data.Count : -1;
        }

        /// <summary>
        /// The type is decided from the first element only. Complex elements count as Real unless
        /// any element's text ends in "j", found by scanning from the last row back. An empty or
        /// null source, or any other element type, gives Unknown.
        /// </summary>
        [Scriptable(Description = "Returns the results type as string.")]
        public string GetResultsType()
        {
            DisplayDataType display_data = DisplayDataType.Unknown;

            ArrayList data = (ArrayList)dgData.DataSource;
            if (data != null)
            {
                int size = data.Count;
                if (size > 0)
                {
                    Type dataType = data[0].GetType();
                    if (dataType == typeof(Collections.KeyValuePair))
                        display_data = DisplayDataType.Analysis;
                    else if (dataType == typeof(DataTypes.Complex))
                    {
                        // Need a way to distinguish zero Q as Real or 0 Magnitude Complex...
                        display_data = DisplayDataType.Real;
                        while (size > 0)
                        {
                            size--;
                            if (data[size].ToString().EndsWith("j"))
                            {
                                display_data = DisplayDataType.Complex;
                                break;
                            }
                        }
                    }
                }
            }
            return display_data.ToString();
        }
        #endregion Scriptable Member

        #region Block Methods

        /// <summary>
        /// Accepts any input type implementing IGridData on any port index.
        /// </summary>
        public override bool CheckInputDataType(int Index, Type DataType)
        {
            return typeof(IGridData).IsAssignableFrom(DataType);
        }

        /// <summary>
        /// Succeeds only when port 0 is validly connected and its data is ready. Otherwise the grid
        /// is cleared on the UI thread before returning false, so stale data is not left on screen.
        /// </summary>
        public override bool CheckInputData()
        {
            if (pnlInput.Node(0).ConnectState == PortNode.NodeConnectState.ConnectValid)
            {
                if (pnlInput.Node(0).DataReady)
                    return true;
            }
            
			this.Invoke(mCallClearBinder);
			
			return false;
        }

        /// <summary>
        /// A missing attribute falls back to Decimal, while an unrecognised name makes Enum.Parse
        /// throw.
        /// </summary>
        protected override bool OnLoadConfig(XmlDocument doc, XmlElement node)
        {
            // Load additional nodes
            if (node.HasAttribute("numFormat"))
                _num_format = (NumberFormat)Enum.Parse(typeof(NumberFormat), node.GetAttribute("numFormat"));
            else
                _num_format = NumberFormat.Decimal;
            return true;
        }

        protected override bool OnSaveConfig(XmlDocument doc, XmlElement node)
        {
            // Save additional nodes
            node.SetAttribute("numFormat", _num_format.ToString());
            return true;
        }

        /// <summary>
        /// Must run on the UI thread; it is reached through mCallClearBinder.
        /// </summary>
        private void ClearBinder()
        {
            dgData.DataSource = null;
            _buttons[(int)_ToolButtons.Copy].Enabled = false;
            dgData.Refresh();
        }

        /// <summary>
        /// Applies the staged title, style and source to the grid. When the columns together are
        /// narrower than the grid, each column gets an equal share of the free width, with a floor
        /// of 32. With a 208-pixel grid, 24-pixel row headers and 3 columns, that gives
        /// (208-24-18)/3 = 55.
        /// </summary>
        private void RefreshBinder()
        {
            DataGridColumnStyle colStyle;
            int i = 0;
            int widths = 0;

            gbData.Text = mGridTitle;

            if (mDataSource != null)
            {
                mRowCount = mDataSource.Count;

                mTableStyle.RowHeaderWidth = 24;
                mTableStyle.RowHeadersVisible = true;
                
				foreach (object col in mTableStyle.GridColumnStyles)
                {
                    colStyle = (DataGridColumnStyle)col;
                    // i counts the columns and is the divisor for the equal-width step below.
                    i++;
                    widths += colStyle.Width;
                }
                if (widths < dgData.Width)
                {
                    foreach (object col in mTableStyle.GridColumnStyles)
                    {
                        colStyle = (DataGridColumnStyle)col;
                        colStyle.Width = Convert.ToInt32(Math.Max((dgData.Width - mTableStyle.RowHeaderWidth - 18) / i, 32)); ;
                    }
                }
                gbData.Enabled = true;
                _buttons[(int)_ToolButtons.Copy].Enabled = true;
            }
            else
            {
                gbData.Enabled = false;
                _buttons[(int)_ToolButtons.Copy].Enabled = false;
            }

            // Old styles are removed first so only the current table style can match the new
            // source.
            dgData.TableStyles.Clear();
            if (mTableStyle != null)
                dgData.TableStyles.Add(mTableStyle);
            // Assigning null first makes the following assignment a change even when mDataSource
            // is the same list as before, so dgData_DataSourceChanged reruns its row restore.
            dgData.DataSource = null;
            dgData.DataSource = mDataSource;
            dgData.Refresh();
        }

        /// <summary>
        /// Posts a busy status, resolves the title, caches the input and refreshes, then restores
        /// the previous status message.
        /// </summary>
        public override bool ProcessData()
        {
            // Determine what type of data we're displaying & set the grid title accordingly
            Type dataType = pnlInput.Node(0).DataType;

            StatusMessage m = base.StatusNotify.SetMessage(new StatusMessage("Formatting data for grid display...", StatusConstants.Busy));
            // Check for DisplayInfo attribute
            try
            {
                // Any failure while reading the attribute leaves an empty title instead of
                // stopping processing.
                if (Attribute.IsDefined(dataType, typeof(DisplayInfoAttribute)))
                {
                    DisplayInfoAttribute attrib = (DisplayInfoAttribute)Attribute.GetCustomAttribute(dataType, typeof(DisplayInfoAttribute));
                    mGridTitle = attrib.Name;
                }
                else
                {
                    mGridTitle = "";
                }
            }
            catch (Exception) { mGridTitle = ""; }

            _inData = (IGridData)pnlInput.Node(0).Data;
            // The security level is applied before refreshing. A non-ALTERNATE level blanks the
            // grid in the setter, and _RefreshGrid then skips itself.
            this.SecurityLevel = pnlInput.Node(0).Data.SecurityLevel;

            _RefreshGrid();

            base.StatusNotify.SetMessage(m);
            return true;
        }

        /// <summary>
        /// Runs only at ALTERNATE. It maps the number format to a base string, Hexadecimal to "16",
        /// Binary to "2" and Decimal to "10". The base is passed to inputs that implement
        /// INumberColumnFormatter and is otherwise ignored.
        /// </summary>
        private void _RefreshGrid()
        {
            if (_securityLevel == DataSecurityLevel.ALTERNATE)
            {
                string num_base;

                INumberColumnFormatter target = _inData as INumberColumnFormatter;

                if (_num_format.ToString() == NumberFormat.Hexadecimal.ToString())
                    num_base = "16";
                else if (_num_format.ToString() == NumberFormat.Binary.ToString())
                    num_base = "2";
                else
                    num_base = "10";

                if (target != null)
                {
                    target.Format = num_base;
                    target.FormatInfo = new BaseFormatter();
                }

                // With no cached input, the previous source and style are left as they were and
                // rebound as is.
                if (_inData != null)
                {
                    mDataSource = _inData.GetTableSource();
                    mTableStyle = _inData.GetTableStyle();
                }

                // Invoke marshals the refresh onto the UI thread and blocks until it completes
                // (EndInvoke(BeginInvoke) never returns on Mono's UI thread).
                this.Invoke(mCallRefreshBinder);
            }
        }
        #endregion Block Methods

        #region Local Event Handler

        /// <summary>
        /// Shows the position one-based; row index 4 of 10 rows reads "5 of 10".
        /// </summary>
        private void dgData_CurrentCellChanged(object sender, EventArgs e)
        {
            mCurRow = dgData.CurrentRowIndex;
            lblIndex.Text = (mCurRow + 1).ToString() + " of " + mRowCount.ToString();
        }

        /// <summary>
        /// Restores the previous row, clamped to the last row of the new source. mCurRow 7 with 5
        /// new rows becomes 4; an empty source gives -1 and clears the label.
        /// </summary>
        private void dgData_DataSourceChanged(object sender, EventArgs e)
        {
            // Short circuit for datasource clears
            if (dgData.DataSource == null) return;

            mCurRow = Math.Min(mCurRow, mRowCount - 1);
            if (mCurRow > -1)
            {
                dgData.CurrentRowIndex = Convert.ToInt32(mCurRow);
                dgData.Select(Convert.ToInt32(mCurRow));
                lblIndex.Text = (mCurRow + 1).ToString() + " of " + mRowCount.ToString();
            }
            else
            {
                lblIndex.Text = "";
            }
        }

        /// <summary>
        /// Double-clicking the position label opens an inline editor over it, prefilled and fully
        /// selected with the one-based current row.
        /// </summary>
        private void lblIndex_DoubleClick(object sender, EventArgs e)
        {
            if (dgData.DataSource != null)
            {
                txtIndex.Text = (dgData.CurrentRowIndex + 1).ToString();
                txtIndex.SelectionStart = 0;
                txtIndex.SelectionLength = txtIndex.Text.Length;
                txtIndex.Show();
                txtIndex.Focus();
            }
        }

        /// <summary>
        /// Leaving the editor after validation commits the typed row, like pressing Enter.
        /// </summary>
        private void txtIndex_Validated(object sender, EventArgs e)
        {
            _HideText(true);
        }

        private void txtIndex_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter commits and Escape discards; other keys are left to the text box.
            if (e.KeyCode == Keys.Return)
                _HideText(true);
            else if (e.KeyCode == Keys.Escape)
                _HideText(false);
        }

        /// <summary>
        /// Validated is detached while hiding so that the focus change from hiding cannot re-enter
        /// this method through txtIndex_Validated.
        /// </summary>
        private void _HideText(bool commit_value)
        {
            txtIndex.Validated -= new System.EventHandler(this.txtIndex_Validated);
            txtIndex.Hide();
            txtIndex.Validated += new System.EventHandler(this.txtIndex_Validated);

            int row;
            if (commit_value && int.TryParse(txtIndex.Text, out row))
            {
                // Clamps the one-based entry into range. With 10 rows, 50 selects index 9 and 0 or
                // a negative number selects index 0. Text that is not an integer is ignored.
                dgData.CurrentRowIndex = Math.Max(Math.Min(row, mRowCount) - 1, 0);
                dgData.Select(dgData.CurrentRowIndex);
            }
        }

        /// <summary>
        /// Builds one line per row with tab-separated values in table-style column order, ending
        /// each line with a newline. Values are read through properties named by each column's
        /// MappingName on the first element's type. The status is set to Ready afterwards rather
        /// than restored.
        /// </summary>
        private void _btnCopy_Click()
        {
            IList _dg_source = (IList)dgData.DataSource;
            DataGridTableStyle _dg_table = dgData.TableStyles[0];

            StatusMessage m = base.StatusNotify.SetMessage(new StatusMessage("Copying grid data to clipboard.  Please wait...", StatusConstants.Busy));

            if (_dg_source.Count > 0 && _dg_table.GridColumnStyles.Count > 0)
	        {
                int i;
                int _column_count = _dg_table.GridColumnStyles.Count;
                Type _data_type = _dg_source[0].GetType();
                PropertyInfo[] _props = new PropertyInfo[_column_count];
                string[] _seperators = new string[_column_count];
                System.Text.StringBuilder _output = new System.Text.StringBuilder();
            
                // Get data from display buffer.
                i = 0;
                foreach (DataGridColumnStyle _column in _dg_table.GridColumnStyles)
                {
                    string _property_name = _column.MappingName;
                    _props[i] = _data_type.GetProperty(_property_name, new Type[] {});
                    _seperators[i] = "\t";
                    i++;
                }
                _seperators[_seperators.Length-1] = Environment.NewLine;
                
                foreach (object _data_point in _dg_source)
                {
                    for(i = 0; i <= _column_count-1; i++)
                        _output.Append(_props[i].GetValue(_data_point, null).ToString() + _seperators[i]);
                }
                // The true argument asks the clipboard to keep the text after the application
                // exits.
                Clipboard.SetDataObject(_output.ToString(), true);
    	    }
            base.StatusNotify.SetMessage(new StatusMessage("Ready", StatusConstants.Normal));
        }

        /// <summary>
        /// Draws a dark gray rounded border of radius 4 around the toolbar; the path is disposed
        /// after each paint.
        /// </summary>
        private void fbTop_Paint(object sender, PaintEventArgs e)
        {
            GraphicsPath _path = Routines.GetRoundedRectangle(new Rectangle(0, 0, fbTop.ClientSize.Width - 1, fbTop.ClientSize.Height - 1), 4);
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            e.Graphics.DrawPath(Pens.DarkGray, _path);
            _path.Dispose();
        }

        private void ToolButton_Click(object sender, EventArgs e)
        {
            // Tag holds the ordinal assigned in the constructor.
            _ToolButtons tb = (_ToolButtons)((FlatBarButton)sender).Tag;
            if (tb == _ToolButtons.Settings)
            {
                // Only one settings form exists at a time; a second click brings the open one to
                // the front.
                if (_frm_settings == null)
                {
                    _frm_settings = new frmDataGridSettings();
                    _frm_settings.Closed += new EventHandler(_frm_settings_Closed);
                    _frm_settings.LoadingSettings += new SettingsForm.LoadingSettingsEventHandler(_frm_settings_LoadingSettings);
                    _frm_settings.ValidatingSettings += new SettingsForm.ValidatingSettingsEventHandler(_frm_settings_ValidatingSettings);
                    _frm_settings.Show();
                }
                else
                {
                    _frm_settings.Activate();
                }
            }
            else if (tb == _ToolButtons.Copy)
            {
                _btnCopy_Click();
            }
        }

        private void _frm_settings_LoadingSettings(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Loads the combo box with the current format's ordinal when the form opens.
            _frm_settings.cmbNumberFormat.SelectedIndex = (int)_num_format;
        }

        private void _frm_settings_ValidatingSettings(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Applies the chosen format and reformats the cached input at once, without waiting
            // for new data.
            _num_format = (NumberFormat)_frm_settings.cmbNumberFormat.SelectedIndex;
            _RefreshGrid();
        }

        private void _frm_settings_Closed(object sender, EventArgs e)
        {
            // Nulling the field after disposal lets the next Settings click create a fresh form.
            _frm_settings.Dispose();
            _frm_settings = null;
        }

		/// <summary>
		/// Setting any level other than ALTERNATE clears the title, source and style and rebinds,
		/// which disables the data group. Setting ALTERNATE alone does not rebind; the next
		/// _RefreshGrid does.
		/// </summary>
		public RALDAREN.DataSecurityLevel SecurityLevel
		{
			get
			{
				return _securityLevel;
			}
			set
			{
				     
				_securityLevel = value;
					
				if (_securityLevel != RALDAREN.DataSecurityLevel.ALTERNATE)
				{
	                mGridTitle = "";
					mDataSource = null;
					mTableStyle = null;
					
					// The setter can be called from processing as well as the UI, so it marshals
					// only when needed.
					if(this.InvokeRequired)
						this.Invoke(mCallRefreshBinder);
					else
						this.RefreshBinder();
				}
			}
		}

        #endregion Event Handler
    }
}
