using System;

using DataTypes;
using CustomDrawing;

namespace BaseBlockControls
{
	/// <summary>
	/// Summary description for ObjectMove
	/// </summary>
	public class ObjectMove : UserAction
    {
        /// <summary>
        /// BlockView object
        /// </summary>
        private BlockView mBV;

        /// <summary>
        /// MoveList object
        /// </summary>
        private MoveList mMoveItems;

        /// <summary>
        /// Outline of the old array of clipped areas
        /// </summary>
        private OutlineBase[] mOldOutlines;

        /// <summary>
        /// Outline of the new array of clipped areas
        /// </summary>
        private OutlineBase[] mNewOutlines;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectMove"/> class.
        /// </summary>
        /// <param name="BlockView">The BlockView.</param>
        /// <param name="MoveItems">The move items.</param>
        /// <param name="OldOutlines">The old outlines.</param>
        /// <param name="NewOutlines">The new outlines.</param>
        public ObjectMove(BlockView BlockView, MoveList MoveItems, OutlineBase[] OldOutlines, OutlineBase[] NewOutlines)
        {
            // The same MoveList serves both directions; only the outline array changes between
            // undo and redo.
            this.mBV = BlockView;
            this.mMoveItems = MoveItems;
            this.mOldOutlines = OldOutlines;
            this.mNewOutlines = NewOutlines;
        }
        #region[Protected Functions]

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            return "Resize/Move";
        }

        /// <summary>
        /// Called when [redo].
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        protected override bool OnRedo(EventArgs e)
        {
            // Applies the new outlines; base.OnRedo is skipped when MoveObjects reports failure.
            return (this.mBV.MoveObjects(mMoveItems, mNewOutlines) && 
                base.OnRedo(e));
        }

        /// <summary>
        /// Called when [undo].
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        protected override bool OnUndo(EventArgs e)
        {
            // Applies the old outlines to the same items, so both arrays must line up with
            // mMoveItems in the same order.
            return (this.mBV.MoveObjects(mMoveItems, mOldOutlines) && 
                base.OnUndo(e));
        }
        #endregion[Protected Functions]
    }
}
