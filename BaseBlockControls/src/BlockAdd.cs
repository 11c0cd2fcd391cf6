/*
 * Undoable action that adds a list of blocks to a view on redo and removes the same list on undo.
 */
using System;

namespace BaseBlockControls
{
	public class BlockAdd : DataTypes.RefreshAction
	{
		private BlockView mBV;
		private BlockList mBlockItems;
		private bool mRefresh;

		public BlockAdd(BlockView BlockView, BlockList BlockItems) : base (true)
		{
			mBV = BlockView;
			mBlockItems = BlockItems;
		}

		protected override string GetName()
		{
			return "Add Block(s)";
		}

		protected override bool OnRedo(EventArgs e)
		{
			// The base step runs only when the view call returns true.
			return mBV.AddBlocks(mBlockItems, base.Refresh) && base.OnRedo (e);
		}

		protected override bool OnUndo(EventArgs e)
		{
			return mBV.RemoveBlocks(mBlockItems, base.Refresh) && base.OnUndo(e);
		}
	}
}
