/*
 * Event argument types for blocks: one carries the block, one carries a proposed size, a
 * cancelable variant of that lets handlers veto a resize, and one adds a resize mode to standard
 * mouse data.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace BaseBlockControls
{
	//	Define the base class for BaseBlock events.
	public class BlockEventArgs : EventArgs
	{
		private BaseBlock mBlock;

		public BlockEventArgs(BaseBlock value)
		{
			mBlock = value;
		}

		public BaseBlock Block
		{
			get
			{
				return mBlock;
			}
		}
	}

	public class BlockResizeEventArgs : EventArgs
	{
		private Size mSize;

		public BlockResizeEventArgs(Size Value)
		{
			mSize = Value;
		}

		public Size Size
		{
			get
			{
				return mSize;
			}
		}
	}

	public class BlockResizeCancelEventArgs : BlockResizeEventArgs
	{
		private bool mbCancel;

		/// <summary>
		/// Cancel starts false; BaseBlock.ApplyOutline reads it after the Resizing handlers run and
		/// skips SetBounds if any handler set it.
		/// </summary>
		public BlockResizeCancelEventArgs(Size Value) : base(Value) {}

		public bool Cancel
		{
			get
			{
				return mbCancel;
			}
			set
			{
				mbCancel = value;
			}
		}
	}

	public class ResizeMouseEventArgs : MouseEventArgs
	{
		private ResizeMode mResizeMode;
		
		/// <summary>
		/// Copies the button, clicks, position and delta from an existing mouse event without
		/// changing its coordinates.
		/// </summary>
		public ResizeMouseEventArgs(ResizeMode ResizeMode, MouseEventArgs e) : this(ResizeMode, e.Button, e.Clicks, e.X, e.Y, e.Delta)
		{
		}

		public ResizeMouseEventArgs(ResizeMode ResizeMode, MouseButtons button, int clicks, int x, int y, int delta) : base(button, clicks, x, y, delta)
		{
			mResizeMode = ResizeMode;
		}

		public ResizeMode ResizeMode
		{
			get
			{
				return mResizeMode;
			}
		}
	}
}
