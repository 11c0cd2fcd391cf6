/*
 * Supplies the ordering for BlockTreeView.Sort: NodeComparer adapts a TreeNode comparison to the
 * non-generic IComparer, and NodeComparer_Alphabetic orders nodes by Text, optionally reversed.
 */
using System;
using System.Windows.Forms;
using System.Collections;
namespace BaseBlockControls
{
    public class NodeComparer_Alphabetic : NodeComparer
    {
        private bool mReverse;
        public NodeComparer_Alphabetic() : base()
        {
        }
        public NodeComparer_Alphabetic(bool Reverse) : this()
        {
            mReverse = Reverse;
        }
        public bool Reverse
        {
            get
            {
                return mReverse;
            }
            set
            {
                mReverse = value;
            }
        }
        /// <summary>
        /// string.Compare is culture-sensitive; the factor -1 flips the order when Reverse is set.
        /// </summary>
        protected override int Compare(TreeNode x, TreeNode y)
        {
            return Convert.ToInt32(mReverse ? -1 : 1) * string.Compare(x.Text, y.Text);
        }
    }
    
    public abstract class NodeComparer : IComparer
    {
        protected abstract int Compare(TreeNode x, TreeNode y);
        public NodeComparer()
        {
        }
        /// <summary>
        /// BlockTreeView.Sort reaches the subclass through this overload; a non-TreeNode argument
        /// or any exception from the subclass counts as equal (0).
        /// </summary>
        public int Compare(object x, object y)
        {
            try
            {
                return Compare((TreeNode)x, (TreeNode)y);
            }
            catch (System.Exception)
            {
                return 0;
            }
        }
    }
}
