/*
 * Reads one numeric text file into columns when constructed and shows it as a docked row with its
 * display index, file name, sample rate box and Remove button. Vectors hands out one DataVector
 * per column, built from copies of the stored samples and optionally rounded to Resolution bits,
 * so the samples read from disk stay unchanged. Rate edits and Remove clicks are reported through
 * SampleRateChanged and RemoveClicked, and the owner decides what follows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace DortaTor.Vector.Common
{
    /// <summary>
    /// One loaded vector data file, as a row of the DataFileLoader: a text file with one sample per
    /// line, one column per vector (two columns give an I/Q pair), separated by blanks, tabs, commas
    /// or semicolons; lines starting with '#' are comments.
    /// </summary>
    public class VectorGeneratorControl : UserControl
    {
        private static readonly char[] _separators = new char[] { ' ', '\t', ',', ';' };
        private string _fileName;
        /// <summary>
        /// _columns[i][k] is column i of data line k. All columns have the same length, and there
        /// is at least one column.
        /// </summary>
        private double[][] _columns;
        private double _sampleRate;
        private int _displayIndex;
        private int _resolution;
        private Label lblFile;
        private Label lblRate;
        private TextBox txtRate;
        private Button btnRemove;

        public event EventHandler RemoveClicked;
        public event EventHandler SampleRateChanged;

        /// <summary>Reads the data file fileName (a full path).</summary>
        public VectorGeneratorControl(string fileName, double sampleRate, int displayIndex)
        {
            InitializeComponent();
            _fileName = fileName;
            _sampleRate = sampleRate;
            _displayIndex = displayIndex;
            // Read and format errors throw out of the constructor, so the caller gets no row for a
            // bad file. The labels already exist because InitializeComponent runs first.
            _columns = ReadDataFile(fileName);
            txtRate.Text = sampleRate.ToString(CultureInfo.InvariantCulture);
            // ReadDataFile never returns an empty array, so _columns[0] exists. A two-column file
            // of 1000 data lines shown at index 0 reads "0: tone.txt (2 x 1000 samples)".
            lblFile.Text = string.Format("{0}: {1} ({2} x {3} samples)", displayIndex, Path.GetFileName(fileName), _columns.Length, _columns[0].Length);
        }

        private void InitializeComponent()
        {
            this.lblFile = new Label();
            this.lblRate = new Label();
            this.txtRate = new TextBox();
            this.btnRemove = new Button();
            this.SuspendLayout();
            this.lblFile.Dock = DockStyle.Fill;
            this.lblFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblRate.Dock = DockStyle.Right;
            this.lblRate.Text = "Sample rate (Hz):";
            this.lblRate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblRate.Width = 110;
            this.txtRate.Dock = DockStyle.Right;
            this.txtRate.Width = 100;
            this.txtRate.Validated += new EventHandler(this.txtRate_Validated);
            this.btnRemove.Dock = DockStyle.Right;
            this.btnRemove.Text = "Remove";
            this.btnRemove.Width = 70;
            this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
            this.Controls.Add(this.lblFile);
            this.Controls.Add(this.lblRate);
            this.Controls.Add(this.txtRate);
            this.Controls.Add(this.btnRemove);
            this.Dock = DockStyle.Top;
            this.Height = 26;
            this.Padding = new Padding(2);
            this.ResumeLayout(false);
        }

        /// <summary>Position of this vector in the block's and settings form's lists.</summary>
        public int DisplayIndex { get { return _displayIndex; } }

        public string FileName { get { return _fileName; } }

        public double SampleRate { get { return _sampleRate; } }

        /// <summary>Bits the samples are rounded to (full scale +/-1); 0 leaves them as read.</summary>
        public int Resolution { get { return _resolution; } set { _resolution = value; } }

        /// <summary>One vector per column of the file.</summary>
        public DataVector[] Vectors
        {
            get
            {
                DataVector[] vectors = new DataVector[_columns.Length];
                string name = Path.GetFileName(_fileName);
                for (int i = 0; i < vectors.Length; i++)
                {
                    // The copy keeps rounding at one resolution from altering the stored samples
                    // used at another.
                    double[] data = (double[])_columns[i].Clone();
                    if (_resolution > 0)
                    {
                        // Full scale ±1 maps to ±2^(bits-1) steps. With 8 bits the scale is 128,
                        // and 0.3 becomes round(38.4) / 128 = 0.296875.
                        double scale = System.Math.Pow(2, _resolution - 1);
                        for (int k = 0; k < data.Length; k++)
                            data[k] = System.Math.Round(data[k] * scale) / scale;
                    }
                    vectors[i] = new DataVector(name, data, _sampleRate);
                }
                return vectors;
            }
        }

        private static double[][] ReadDataFile(string fileName)
        {
            List<double[]> rows = new List<double[]>();
            foreach (string line in File.ReadAllLines(fileName))
            {
                string text = line.Trim();
                // Blank lines and '#' lines are skipped and do not take part in the column check.
                if (text.Length == 0 || text.StartsWith("#"))
                    continue;
                // Empty fields are dropped, so a run of separators such as ", " counts as one.
                string[] fields = text.Split(_separators, StringSplitOptions.RemoveEmptyEntries);
                // The first data line fixes the column count; any later line with a different
                // count throws, quoting that line.
                if (rows.Count > 0 && fields.Length != rows[0].Length)
                    throw new FormatException(string.Format("{0}: line \"{1}\" has {2} columns, expected {3}.", fileName, text, fields.Length, rows[0].Length));
                double[] row = new double[fields.Length];
                for (int i = 0; i < fields.Length; i++)
                    row[i] = double.Parse(fields[i], NumberStyles.Float, CultureInfo.InvariantCulture);
                rows.Add(row);
            }
            if (rows.Count == 0)
                throw new FormatException(fileName + " holds no samples.");

            // Transposes rows into columns: the lines "1,2" and "3 4" give the columns {1, 3} and
            // {2, 4}.
            double[][] columns = new double[rows[0].Length][];
            for (int i = 0; i < columns.Length; i++)
            {
                columns[i] = new double[rows.Count];
                for (int k = 0; k < rows.Count; k++)
                    columns[i][k] = rows[k][i];
            }
            return columns;
        }

        private void txtRate_Validated(object sender, EventArgs e)
        {
            double rate;
            // Only a positive number parsed with the invariant culture is accepted; anything else
            // puts the current rate back into the box.
            if (double.TryParse(txtRate.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out rate) && rate > 0)
            {
                // Validating the same value again raises no event.
                if (rate != _sampleRate)
                {
                    _sampleRate = rate;
                    if (SampleRateChanged != null)
                        SampleRateChanged(this, EventArgs.Empty);
                }
            }
            else
                txtRate.Text = _sampleRate.ToString(CultureInfo.InvariantCulture);
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (RemoveClicked != null)
                RemoveClicked(this, EventArgs.Empty);
        }
    }
}
