/*
 * Toolbar control that hands all of its painting to user code, with double buffering, every paint
 * done in the WM_PAINT pass, and a full redraw on each resize. It declares the native PAINTSTRUCT
 * layout and the user32 BeginPaint, EndPaint and GetUpdateRect entry points. PaintToolBar fills
 * the paint event's clip area with the system control color.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RALDAREN.Forms
{
	public class FlatToolBar : ToolBar
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Sequential layout with 4-byte packing mirrors the native paint structure so it can be
        /// passed by reference to BeginPaint and EndPaint, and rgbReserved is marshalled as an
        /// inline array of exactly 32 bytes so the structure size matches.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
        public struct PAINTSTRUCT
        {
            public IntPtr hdc;
            public bool fErase;
            public RALDAREN.WinAPI.APIStructures.RECT rcPaint;
            public bool fRestore;
            public bool fIncUpdate;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] rgbReserved;
        }

        [System.Runtime.InteropServices.DllImport("user32")]
        private static extern IntPtr BeginPaint(IntPtr hwnd, ref PAINTSTRUCT lpPaint);

        [System.Runtime.InteropServices.DllImport("user32")]
        private static extern bool EndPaint(IntPtr hwnd, ref PAINTSTRUCT lpPaint);

        [System.Runtime.InteropServices.DllImport("user32")]
        private static extern bool GetUpdateRect(IntPtr hwnd, ref RALDAREN.WinAPI.APIStructures.RECT rect, bool bErase);

		public FlatToolBar() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            SetStyle( ControlStyles.SupportsTransparentBackColor, true);
            SetStyle( ControlStyles.ResizeRedraw, true);
            SetStyle( ControlStyles.UserPaint, true);
            // AllPaintingInWmPaint only takes effect together with UserPaint; background-erase
            // messages are then ignored, so a paint routine has to cover the whole area itself.
            SetStyle( ControlStyles.AllPaintingInWmPaint, true);
            SetStyle (ControlStyles.DoubleBuffer, true);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		protected void PaintToolBar (PaintEventArgs pe)
		{
            // Setting the clip first limits Clear to the invalidated area, because Graphics.Clear
            // fills whatever clip region is current.
            pe.Graphics.SetClip (pe.ClipRectangle);
            pe.Graphics.Clear (SystemColors.Control);
		}
	}
}
