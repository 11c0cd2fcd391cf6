/*
 * Draws a rectangular frame by inverting pixels with a pattern brush, so the base class can erase
 * it by drawing again. When the outline is visible, the Rectangle, Location and Size setters erase
 * at the old value, store the new one and redraw. Draw shifts the rectangle by Offset and inverts
 * four strips that lie inside it and never overlap. GetBounds returns the shifted rectangle. The
 * default border width is 4.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using WindowsAPI = DotNETRoutines.WindowsAPI;

namespace CustomDrawing
{
    public class OutlineRectangle : OutlineBase
    {
        /// <summary>
        /// PATINVERT XORs the pattern with the destination; any pixel inverted twice in one draw
        /// would come out unchanged.
        /// </summary>
        private const int PATINVERT = 0x005A0049;

        // Fields
        private Rectangle mRect;

        // Constructors
        public OutlineRectangle(int x, int y, int width, int height)
            : this(new Rectangle(x, y, width, height))
        {
        }
        public OutlineRectangle(Rectangle Rect)
        {
            // Use the default draw target
            mRect = Rect;
            // The outline is still hidden here, so this only stores the width.
            BorderWidth = 4;
        }
        public OutlineRectangle(IntPtr hDC, int x, int y, int width, int height)
            : this(hDC, new Rectangle(x, y, width, height))
        {
        }
        /// <summary>
        /// Drawing goes to the caller's DC, which the base class will not release.
        /// </summary>
        public OutlineRectangle(IntPtr hDC, Rectangle Rect) : base(hDC)
        {
            mRect = Rect;
            BorderWidth = 4;
        }

        // Properties
        public Rectangle Rectangle
        {
            get
            {
                return mRect;
            }
            set
            {
                // Compares by value; an unchanged rectangle skips the erase-and-redraw pair.
                if (!object.Equals(value, mRect))
                {
                    if (Visible)
                    {
                        Draw();
                        mRect = value;
                        Draw();
                    }
                    else
                    {
                        mRect = value;
                    }
                }
            }
        }
        /// <summary>
        /// Moves the frame and keeps its size. Because mRect is a field, assigning its Location
        /// updates the stored rectangle in place.
        /// </summary>
        public Point Location
        {
            get
            {
                return mRect.Location;
            }
            set
            {
                if (!object.Equals(value, mRect.Location))
                {
                    if (Visible)
                    {
                        Draw();
                        mRect.Location = value;
                        Draw();
                    }
                    else
                    {
                        mRect.Location = value;
                    }
                }
            }
        }
        /// <summary>
        /// Resizes the frame and keeps its top-left corner fixed.
        /// </summary>
        public Size Size
        {
            get
            {
                return mRect.Size;
            }
            set
            {
                if (!object.Equals(value, mRect.Size))
                {
                    if (Visible)
                    {
                        Draw();
                        mRect.Size = value;
                        Draw();
                    }
                    else
                    {
                        mRect.Size = value;
                    }
                }
            }
        }
        /// <summary>
        /// Left through Bottom report the stored rectangle without Offset; use GetBounds for the
        /// drawn position.
        /// </summary>
        public int Left
        {
            get
            {
                return mRect.Left;
            }
        }
        public int Top
        {
            get
            {
                return mRect.Top;
            }
        }
        public int Width
        {
            get
            {
                return mRect.Width;
            }
        }
        public int Height
        {
            get
            {
                return mRect.Height;
            }
        }
        public int Right
        {
            get
            {
                return mRect.Right;
            }
        }
        public int Bottom
        {
            get
            {
                return mRect.Bottom;
            }
        }

        // Methods

        protected override void Draw(IntPtr hDC, int BorderWidth, Point Offset)
        {
            DrawXOrFrame(hDC, mRect, BorderWidth, Offset);

            return;
        }
        /// <summary>
        /// Inverts a frame BorderWidth pixels thick inside the shifted rectangle.
        /// </summary>
        private void DrawXOrFrame(IntPtr hDC, Rectangle Rect, int BorderWidth, Point Offset)
        {
            short[] bitPattern;
            Rectangle newRect = Rect;

            newRect.Offset(Offset);

            // A width at or below 1 is raised to 1 and uses the first pattern. Larger widths are
            // capped at 8 and use the second pattern.
            if (BorderWidth <= 1)
            {
                if (BorderWidth < 1)
                {
                    BorderWidth = 1;
                }

                bitPattern = new short[] { 187, 221, 238, 119, 187, 221, 238, 119 };
            }
            else
            {
                if (BorderWidth > 8)
                {
                    BorderWidth = 8; // Next pattern is same as solid fill ...
                }
                bitPattern = new short[] { 170, 85, 170, 85, 170, 85, 170, 85 };
            }
            // Pinning keeps the pattern array at a fixed address while CreateBitmap reads it; the
            // handle is freed at the end.
            GCHandle bitHandle = GCHandle.Alloc(bitPattern, GCHandleType.Pinned);
            IntPtr bitPtr = bitHandle.AddrOfPinnedObject();
            IntPtr strippedBMP = WindowsAPI.Routines.CreateBitmap(8, 8, 1, 1, bitPtr);
            IntPtr hBrush = WindowsAPI.Routines.CreatePatternBrush(strippedBMP);
            Point tempPt = Point.Empty;
            // Anchors the pattern at the frame's corner, so the pattern moves with the frame and a
            // repeat draw lines up with the first.
            WindowsAPI.Routines.SetBrushOrgEx(hDC, newRect.Left, newRect.Top, ref tempPt);
            hBrush = WindowsAPI.Routines.SelectObject(hDC, hBrush);
            // The four strips form a pinwheel, so each corner is inverted exactly once. For
            // Rect(0,0,20,10) with width 4: top (4,0,16,4), right (16,4,4,6), bottom (0,6,16,4),
            // left (0,0,4,6). None of these overlap.
            WindowsAPI.Routines.PatBlt(hDC, newRect.Left + BorderWidth, newRect.Top, newRect.Width - BorderWidth, BorderWidth, PATINVERT);
            WindowsAPI.Routines.PatBlt(hDC, newRect.Right - BorderWidth, newRect.Top + BorderWidth, BorderWidth, newRect.Height - BorderWidth, PATINVERT);
            WindowsAPI.Routines.PatBlt(hDC, newRect.Left, newRect.Top + newRect.Height - BorderWidth, newRect.Width - BorderWidth, BorderWidth, PATINVERT);
            WindowsAPI.Routines.PatBlt(hDC, newRect.Left, newRect.Top, BorderWidth, newRect.Height - BorderWidth, PATINVERT);
            // Restores the DC's previous brush; the returned handle is this call's brush, which is
            // then deleted.
            hBrush = WindowsAPI.Routines.SelectObject(hDC, hBrush);
            WindowsAPI.Routines.DeleteObject(hBrush);
            WindowsAPI.Routines.DeleteObject(strippedBMP);
            bitHandle.Free();

            return;
        }
        /// <summary>
        /// Ignores BorderWidth because the frame lies inside the rectangle.
        /// </summary>
        protected override Rectangle GetBounds(int BorderWidth, Point Offset)
        {
            Rectangle tempRect = mRect;

            tempRect.Offset(Offset);

            return tempRect;
        }
    }
}
