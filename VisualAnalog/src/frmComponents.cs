/*
 * Lists blocks by category and asks for a block to be added when the user double-clicks or presses
 * Enter on one, or lets them drag it. The constructor loads block assemblies from the program
 * folder, reports each assembly to the given status target while loading, and then sorts the tree
 * alphabetically. Additions are only requested through BlockAddRequest, and creation errors go to
 * the current status target.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BaseBlockControls;
using CustomForms;

namespace VisualAnalog
{
    /// <summary>
    /// Tool window listing, by category, the blocks of every block assembly in the program
    /// folder (the one holding VisualAnalog.exe). A block is added to the active canvas by double-click or Enter (BlockAddRequest)
    /// or by dragging it onto a canvas.
    /// </summary>
    public class frmComponents : MDIToolForm, IStatusNotifier
    {
        /// <summary>
        /// Receives loading progress at first and error messages later. SetNotify can point it
        /// elsewhere once loading is done.
        /// </summary>
        private IStatusNotify _status_notify;
        internal BlockTreeView tvComponents;
        internal ImageList imlComponents;

        public delegate void BlockAddRequestEventHandler(object sender, BlockEventArgs e);
        public event BlockAddRequestEventHandler BlockAddRequest;

        public frmComponents(IStatusNotify loading_notify)
        {
            InitializeComponent();
            _status_notify = loading_notify;
            // The loading handler is attached only around LoadFromPath, so later assembly loads no
            // longer report to the loading target.
            tvComponents.AssemblyLoading += new BlockTreeView.AssemblyLoadingEventHandler(tvComponents_AssemblyLoading);
            // Blocks are looked up beside the assembly that contains this form, not in the current
            // directory.
            tvComponents.LoadFromPath(Path.GetDirectoryName(typeof(frmComponents).Assembly.Location));
            tvComponents.AssemblyLoading -= new BlockTreeView.AssemblyLoadingEventHandler(tvComponents_AssemblyLoading);
            tvComponents.Sort(new NodeComparer_Alphabetic());
        }

        private void InitializeComponent()
        {
            tvComponents = new BlockTreeView();
            imlComponents = new ImageList();
            SuspendLayout();
            //
            // imlComponents
            //
            imlComponents.ColorDepth = ColorDepth.Depth32Bit;
            imlComponents.ImageSize = new Size(16, 16);
            //
            // tvComponents
            //
            tvComponents.Dock = DockStyle.Fill;
            tvComponents.HideSelection = false;
            tvComponents.ImageList = imlComponents;
            tvComponents.Name = "tvComponents";
            tvComponents.PathSeparator = "\\";
            tvComponents.ShowNodeToolTips = true;
            tvComponents.DoubleClick += new EventHandler(tvComponents_DoubleClick);
            tvComponents.KeyDown += new KeyEventHandler(tvComponents_KeyDown);
            tvComponents.ItemDrag += new ItemDragEventHandler(tvComponents_ItemDrag);
            //
            // frmComponents
            //
            ClientSize = new Size(200, 400);
            Controls.Add(tvComponents);
            Name = "frmComponents";
            Text = "Components";
            ResumeLayout(false);
        }

        public IStatusNotify StatusNotify
        {
            get
            {
                return _status_notify;
            }
        }

        /// <summary>
        /// Replaces the status target, for example to send later errors somewhere other than the
        /// window that showed loading.
        /// </summary>
        public void SetNotify(IStatusNotify obj)
        {
            _status_notify = obj;
        }

        protected virtual void OnBlockAddRequest(BlockEventArgs e)
        {
            // With no subscriber, a request is silently dropped.
            if (BlockAddRequest != null)
            {
                BlockAddRequest(this, e);
            }
        }

        private void _RequestSelected()
        {
            // Category nodes are not BlockTreeNode, so double-clicking or pressing Enter on them
            // requests nothing.
            BlockTreeNode node = tvComponents.SelectedNode as BlockTreeNode;
            if (node != null)
            {
                try
                {
                    // Building the block can throw, and the error becomes a status message rather
                    // than an exception in the UI event.
                    OnBlockAddRequest(new BlockEventArgs(node.GetBlock()));
                }
                catch (Exception ex)
                {
                    _status_notify.SetMessage(new StatusMessage(string.Format("Error creating {0}: {1}", node.Text, ex.Message), StatusConstants.Error));
                }
            }
        }

        private void tvComponents_AssemblyLoading(object sender, BaseBlockControls.StringEventArgs e)
        {
            _status_notify.SetMessage(new StatusMessage("Loading " + e.@string + "...", StatusConstants.Busy));
        }

        private void tvComponents_DoubleClick(object sender, EventArgs e)
        {
            _RequestSelected();
        }

        private void tvComponents_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                _RequestSelected();
            }
        }

        private void tvComponents_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (e.Item is BlockTreeNode)
            {
                // Only block nodes can be dragged, and either Move or Copy is allowed so the drop
                // target can choose.
                tvComponents.DoDragDrop(e.Item, DragDropEffects.Move | DragDropEffects.Copy);
            }
        }
    }
}
