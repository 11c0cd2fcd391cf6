/*
 * Carries the index and node for each node event that BlockPort raises; both are fixed at
 * construction.
 */
using System;

namespace BaseBlockControls
{
	public class NodeEventArgs : EventArgs
	{
		private PortNode mNode;
		private int mIndex;

		public NodeEventArgs(int Index, PortNode Node)
		{
			mNode = Node;
			mIndex = Index;
		}
	
		public PortNode Node
		{
			get	{ return mNode; }
		}

		public int Index
		{
			get { return mIndex; }
		}
	}
}
