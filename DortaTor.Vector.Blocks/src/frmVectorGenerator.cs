/*
 * A settings window that docks the block's DataFileLoader in the top split panel and offers a
 * selector of loaded vectors in the bottom panel. When the loader's file set changes, the selector
 * is rebuilt in DisplayIndex order and the form raises its settings-changed event; picking a
 * vector does the same. The selection is remembered by DisplayIndex, not position, so it survives
 * a rebuild. DataFileLoaderControl must be assigned before settings load.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DortaTor.Vector.Common;
using RALDAREN.Forms;
using System.Linq;

namespace DortaTor.Vector.Blocks
{
    public partial class frmVectorGenerator : SettingsForm
    {
        /// <summary>
        /// DisplayIndex of the chosen vector, not its position in the combo box.
        /// </summary>
        int _selectedIndex;
        /// <summary>
        /// Control count at the last rebuild. _UpdateVectorComboBox rebuilds only when the count
        /// differs.
        /// </summary>
        int _count;
        DataFileLoader _dataFileLoader;

        public frmVectorGenerator()
        {
            InitializeComponent();
            this.splitContainer1.Panel2.Enabled = false;
            _count = 0;
            _selectedIndex = 0;
        }

        public DataFileLoader DataFileLoaderControl { get { return _dataFileLoader; } set { _dataFileLoader = value; } }

        public int SelectedDisplayIndex { get { return _selectedIndex; } }

        /// <summary>
        /// The setter ignores any value not below the item count.
        /// </summary>
        public int SelectedItemIndex { get { return vectorComboBox.SelectedIndex; } set { if (vectorComboBox.Items.Count > value) vectorComboBox.SelectedIndex = value; } }

        public int GeneratorCount { get { return _count; } }

        protected override void OnLoadingSettings(CancelEventArgs e)
        {
            base.OnLoadingSettings(e);
            _UpdateVectorComboBox();
            // Docks the block's loader here. OnClosed removes it with Controls.Clear, which
            // detaches without disposing, so the loader is not disposed along with the form.
            splitContainer1.Panel1.Controls.Add(_dataFileLoader);
            _dataFileLoader.Dock = DockStyle.Fill;
            // Removing before adding keeps exactly one subscription if settings load more than
            // once.
            _dataFileLoader.LoadedFilesChanged -= new DataFileLoader.dLoadedFilesChanged(_dataFileLoader_LoadedFilesChanged);
            _dataFileLoader.LoadedFilesChanged += new DataFileLoader.dLoadedFilesChanged(_dataFileLoader_LoadedFilesChanged);
        }

        protected override void OnClosed(EventArgs e)
        {
            if (_dataFileLoader != null)
                _dataFileLoader.LoadedFilesChanged -= new DataFileLoader.dLoadedFilesChanged(_dataFileLoader_LoadedFilesChanged);
            splitContainer1.Panel1.Controls.Clear();
            base.OnClosed(e);
        }

        private void _dataFileLoader_LoadedFilesChanged()
        {
            _UpdateVectorComboBox();
            base.OnSettingsChanged(new EventArgs());
        }

        public static int DisplayIndexComparison(VectorGeneratorControl x, VectorGeneratorControl y)
        {
            // The difference sorts in ascending DisplayIndex order.
            return x.DisplayIndex - y.DisplayIndex;
        }

        private void _UpdateVectorComboBox()
        {
            VectorGeneratorControl[] controls = _dataFileLoader.LoadedControls;
            if (_count != controls.Length)
            {
                Array.Sort(controls, frmVectorGenerator.DisplayIndexComparison);
                int previousIndex = this._selectedIndex;
                vectorComboBox.DataSource = null;
                if (controls.Length > 0)
                {
                    vectorComboBox.DataSource = controls;
                    vectorComboBox.DisplayMember = "DisplayIndex";

                    // Looks up the previously chosen vector by DisplayIndex. For example, with
                    // indices 1, 3 and 5 and a previous value of 3, the second item is selected;
                    // if 3 is gone, the first item is. SingleOrDefault throws if two controls
                    // share that DisplayIndex.
                    VectorGeneratorControl control = controls.Where(vgc => vgc.DisplayIndex == previousIndex).SingleOrDefault();
                    if (control != null)
                        vectorComboBox.SelectedItem = control;
                    else
                        vectorComboBox.SelectedIndex = 0;

                    this.splitContainer1.Panel2.Enabled = true;
                }
                else
                    this.splitContainer1.Panel2.Enabled = false;
                _count = controls.Length;
            }
        }

        private void vectorComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (vectorComboBox.SelectedItem != null)
            {
                // Records the chosen vector's DisplayIndex and signals a settings change.
                this._selectedIndex = (vectorComboBox.SelectedItem as VectorGeneratorControl).DisplayIndex;
                base.OnSettingsChanged(new EventArgs());
            }
        }
    }
}
