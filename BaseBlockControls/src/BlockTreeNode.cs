/*
 * Holds the assembly and type name of a block class in a tree node. GetBlock creates a new
 * instance from them and casts it to BaseBlock, throwing if the type cannot be created or is not a
 * BaseBlock.
 */
using System;
using System.Windows.Forms;

namespace BaseBlockControls
{
	public class BlockTreeNode : TreeNode
	{
		private string mAssemblyName;
		private string mTypeName;
		private string mToolTipText;
	
		public BlockTreeNode(string ToolTipText, string AssemblyName, string TypeName)
		{
			mAssemblyName = AssemblyName;
			mTypeName = TypeName;
			mToolTipText = ToolTipText;
		}

		public BlockTreeNode()
		{
		}

		public string AssemblyName
		{
			get { return mAssemblyName; }
			set	{ mAssemblyName = value; }
		}

		public string TypeName
		{
			get	{ return mTypeName; }
			set {  mTypeName = value; }
		}

		public BaseBlock GetBlock()
		{
			return (BaseBlock)(Activator.CreateInstance(mAssemblyName, mTypeName).Unwrap());
		}
	}
}
