/*
 * Keeps a list of VectorGeneratorControl rows, one per loaded data file, stacked in a scrolling
 * panel, and turns the whole set into and out of a configuration XML string. Files arrive from a
 * configuration (LoadVectorConfig or the Open button) or one at a time from the Add button. They
 * leave through each row's Remove button or a reload. Any change to the set, to the shared
 * resolution or to a row's sample rate raises LoadedFilesChanged, after which LoadedControls
 * reflects the new state. The resolution spin box applies to all rows: its value is copied into
 * each row when the row is added and again whenever it changes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace DortaTor.Vector.Common
{
    /// <summary>
    /// Loads vector data files (see VectorGeneratorControl) and lists them. The loaded set is kept as a
    /// vector configuration, an XML element of this form, which is also the file format opened by
    /// "Open Configuration...":
    /// &lt;VectorConfigurationFile resolution="0"&gt;&lt;DataFile path="tone.txt" sampleRate="1e6" displayIndex="0"/&gt;...
    /// Relative paths are taken from the folder of the opened configuration file, or from FindPluginsPath.
    /// </summary>
    public class DataFileLoader : UserControl
    {
        public delegate void dLoadedFilesChanged();
        public event dLoadedFilesChanged LoadedFilesChanged;

        private const string ConfigElement = "VectorConfigurationFile";
        private const string FileElement = "DataFile";
        /// <summary>
        /// Empty by default, in which case Path.Combine returns the stored path unchanged and a
        /// relative path is opened against the process's current folder.
        /// </summary>
        private string _findPluginsPath = "";
        private bool _showAddDataFileButton = true;
        private bool _showResolutionControl = true;
        private PropertyCollection _extendedProperties = new PropertyCollection();
        /// <summary>
        /// Rows owned by this loader, in load order. The same objects sit in pnlFiles and are
        /// disposed when removed.
        /// </summary>
        private List<VectorGeneratorControl> _controls = new List<VectorGeneratorControl>();
        private FlowLayoutPanel pnlButtons;
        private Button btnOpen;
        private Button btnAdd;
        private Label lblResolution;
        private NumericUpDown nudResolution;
        private Panel pnlFiles;

        public DataFileLoader()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.pnlButtons = new FlowLayoutPanel();
            this.btnOpen = new Button();
            this.btnAdd = new Button();
            this.lblResolution = new Label();
            this.nudResolution = new NumericUpDown();
            this.pnlFiles = new Panel();
            this.SuspendLayout();
            this.btnOpen.AutoSize = true;
            this.btnOpen.Text = "Open Configuration...";
            this.btnOpen.Click += new EventHandler(this.btnOpen_Click);
            this.btnAdd.AutoSize = true;
            this.btnAdd.Text = "Add Data File...";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.lblResolution.AutoSize = true;
            this.lblResolution.Margin = new Padding(12, 8, 0, 0);
            this.lblResolution.Text = "Resolution (bits, 0 = full):";
            this.nudResolution.Maximum = 32;
            this.nudResolution.Width = 50;
            this.nudResolution.ValueChanged += new EventHandler(this.nudResolution_ValueChanged);
            this.pnlButtons.AutoSize = true;
            this.pnlButtons.Dock = DockStyle.Top;
            this.pnlButtons.Controls.AddRange(new Control[] { this.btnOpen, this.btnAdd, this.lblResolution, this.nudResolution });
            this.pnlFiles.AutoScroll = true;
            this.pnlFiles.Dock = DockStyle.Fill;
            this.Controls.Add(this.pnlFiles);
            this.Controls.Add(this.pnlButtons);
            this.Size = new System.Drawing.Size(600, 300);
            this.ResumeLayout(false);
        }

        public bool ShowAddDataFileButton
        {
            get { return _showAddDataFileButton; }
            set { _showAddDataFileButton = value; btnAdd.Visible = value; }
        }

        public bool ShowResolutionControl
        {
            get { return _showResolutionControl; }
            set { _showResolutionControl = value; lblResolution.Visible = value; nudResolution.Visible = value; }
        }

        /// <summary>Folder where the files of a configuration are found when their paths are relative.</summary>
        public string FindPluginsPath { get { return _findPluginsPath; } set { _findPluginsPath = value; } }

        /// <summary>Settings the host passes to the loader by name.</summary>
        public PropertyCollection ExtendedProperties { get { return _extendedProperties; } }

        /// <summary>The loaded files, in load order (a new array each time).</summary>
        public VectorGeneratorControl[] LoadedControls { get { return _controls.ToArray(); } }

        /// <summary>Replaces the loaded files by those of a configuration from SaveVectorConfig.</summary>
        public void LoadVectorConfig(string config)
        {
            _LoadConfig(config, _findPluginsPath);
        }

        public string SaveVectorConfig()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(ConfigElement);
            // The resolution and every sample rate are written with the invariant culture, and the
            // rate in round-trip "R" form, so _LoadConfig parses back the same numbers under any
            // system locale.
            root.SetAttribute("resolution", nudResolution.Value.ToString(CultureInfo.InvariantCulture));
            foreach (VectorGeneratorControl control in _controls)
            {
                XmlElement elem = doc.CreateElement(FileElement);
                // FileName is the path the row was opened with, already combined with its folder.
                // On reload, Path.Combine leaves a rooted path unchanged.
                elem.SetAttribute("path", control.FileName);
                elem.SetAttribute("sampleRate", control.SampleRate.ToString("R", CultureInfo.InvariantCulture));
                elem.SetAttribute("displayIndex", control.DisplayIndex.ToString(CultureInfo.InvariantCulture));
                root.AppendChild(elem);
            }
            return root.OuterXml;
        }

        private void _LoadConfig(string config, string folder)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(config);
            // Any other root element is rejected before the loaded rows are touched.
            if (doc.DocumentElement.Name != ConfigElement)
                throw new FormatException("Not a vector configuration: " + doc.DocumentElement.Name);

            // All new rows are built, reading their files, before the old ones are removed. A file
            // that fails to read therefore throws out of this method with the current set still in
            // place.
            List<VectorGeneratorControl> controls = new List<VectorGeneratorControl>();
            foreach (XmlElement elem in doc.DocumentElement.GetElementsByTagName(FileElement))
            {
                // A missing displayIndex falls back to the row's position, so the third DataFile
                // gets 2.
                string index = elem.GetAttribute("displayIndex");
                controls.Add(new VectorGeneratorControl(Path.Combine(folder, elem.GetAttribute("path")),
                    double.Parse(elem.GetAttribute("sampleRate"), NumberStyles.Float, CultureInfo.InvariantCulture),
                    index == "" ? controls.Count : int.Parse(index, CultureInfo.InvariantCulture)));
            }

            // Iterates a copy because _Remove changes _controls.
            foreach (VectorGeneratorControl control in _controls.ToArray())
                _Remove(control);
            string resolution = doc.DocumentElement.GetAttribute("resolution");
            // A missing resolution attribute means 0, full resolution. It is set before the rows
            // are added because _Add copies the spin box value into each row.
            nudResolution.Value = resolution == "" ? 0 : decimal.Parse(resolution, CultureInfo.InvariantCulture);
            foreach (VectorGeneratorControl control in controls)
                _Add(control);
            // A whole reload raises a single LoadedFilesChanged.
            _OnLoadedFilesChanged();
        }

        private void _Add(VectorGeneratorControl control)
        {
            control.Resolution = (int)nudResolution.Value;
            control.RemoveClicked += new EventHandler(this.control_RemoveClicked);
            control.SampleRateChanged += new EventHandler(this.control_SampleRateChanged);
            _controls.Add(control);
            pnlFiles.Controls.Add(control);
            control.BringToFront();   // docked last, so listed below the ones before it
        }

        private void _Remove(VectorGeneratorControl control)
        {
            _controls.Remove(control);
            pnlFiles.Controls.Remove(control);
            // The loader owns the row, so it disposes the row once it leaves the panel.
            control.Dispose();
        }

        private void _OnLoadedFilesChanged()
        {
            if (LoadedFilesChanged != null)
                LoadedFilesChanged();
        }

        /// <summary>
        /// Relative paths in the chosen file are resolved against that file's own folder, not
        /// FindPluginsPath. Read and parse errors appear in a message box instead of propagating.
        /// </summary>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = "Vector configuration (*.xml)|*.xml|All files (*.*)|*.*";
                ofd.InitialDirectory = _findPluginsPath;
                if (ofd.ShowDialog(this) != DialogResult.OK)
                    return;
                try
                {
                    _LoadConfig(File.ReadAllText(ofd.FileName), Path.GetDirectoryName(ofd.FileName));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, "Open Configuration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = "Vector data files (*.txt;*.csv)|*.txt;*.csv|All files (*.*)|*.*";
                ofd.InitialDirectory = _findPluginsPath;
                if (ofd.ShowDialog(this) != DialogResult.OK)
                    return;
                // The new row gets one past the highest DisplayIndex in use: indexes 0 and 3 give
                // 4, and an empty set gives 0. Its sample rate starts at 1e6 and can be edited in
                // the row.
                int index = 0;
                foreach (VectorGeneratorControl control in _controls)
                    index = System.Math.Max(index, control.DisplayIndex + 1);
                try
                {
                    _Add(new VectorGeneratorControl(ofd.FileName, 1e6, index));
                    _OnLoadedFilesChanged();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, "Add Data File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Pushes the new bit count to every row; a row applies it the next time its Vectors are
        /// read.
        /// </summary>
        private void nudResolution_ValueChanged(object sender, EventArgs e)
        {
            foreach (VectorGeneratorControl control in _controls)
                control.Resolution = (int)nudResolution.Value;
            _OnLoadedFilesChanged();
        }

        private void control_RemoveClicked(object sender, EventArgs e)
        {
            // sender is the row whose Remove button was clicked, because the row raises
            // RemoveClicked with itself as sender.
            _Remove((VectorGeneratorControl)sender);
            _OnLoadedFilesChanged();
        }

        private void control_SampleRateChanged(object sender, EventArgs e)
        {
            // A row raises this only when a valid, different rate was entered.
            _OnLoadedFilesChanged();
        }
    }
}
