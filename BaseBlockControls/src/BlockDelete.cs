/*
 * Undoable action that does the reverse of BlockAdd: redo removes a list of blocks from a view,
 * and undo adds the same list back.
 */
using System;

namespace BaseBlockControls
{
	public class BlockDelete : DataTypes.RefreshAction
	{
		private BlockView mBV;
		private BlockList mBlockItems;
		private bool mRefresh;

		public BlockDelete(BlockView BlockView, BlockList BlockItems) : base (true)
		{
			this.mBV = BlockView;
			this.mBlockItems = BlockItems;
		}

		protected override string GetName()
		{
			return "Delete Block(s)";
		}

		protected override bool OnRedo(EventArgs e)
		{
			// This short-circuits, so a false from the view skips the base step and returns false.
			return mBV.RemoveBlocks(mBlockItems, base.Refresh) && base.OnRedo (e);
		}

		protected override bool OnUndo(EventArgs e)
		{
			return mBV.AddBlocks(mBlockItems, base.Refresh) && base.OnUndo(e);
		}

	}
}
