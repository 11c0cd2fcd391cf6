/*
 * Static drawing helpers. Border and divider lines are drawn with GDI+ onto a Graphics, and a
 * helper builds a rounded-rectangle path. An XOR frame can be inverted on a raw DC using the same
 * pinwheel strip layout as OutlineRectangle. Two helpers convert ContentAlignment into the local
 * alignment enums. The border and line helpers choose pens by style and return true after drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using DotNETRoutines;
using WindowsAPI = DotNETRoutines.WindowsAPI;

namespace CustomDrawing
{
    public class Routines
    {
        /// <summary>
        /// PATINVERT XORs the brush pattern with the destination, so drawing the same frame twice
        /// restores the pixels.
        /// </summary>
        private const int PATINVERT = 0x005A0049;

        /// <summary>
        /// Lines run to Right-1 and Bottom-1, so the border stays within Rect's pixels. Rect is a
        /// struct copy, so the Inflate call below does not change the caller's value. None draws
        /// nothing but still returns true. The shared Pens objects are not disposed.
        /// </summary>
        public static bool DrawBorder(Graphics Gr, Rectangle Rect, BorderStyle Style)
        {
            bool result = false;

            Pen pen;

            switch (Style)
            {
                case BorderStyle.None:

                    break;

                case BorderStyle.FixedSingle:
                    pen = Pens.Black;

                    // For Rect(0,0,10,5): the left edge is x=0, y 0..4; the top edge is y=0, x
                    // 0..9; the bottom edge is y=4, x 1..9; the right edge is x=9, y 1..4.
                    Gr.DrawLine(pen, Rect.X, Rect.Y, Rect.X, Rect.Bottom - 1);
                    Gr.DrawLine(pen, Rect.X, Rect.Y, Rect.Right - 1, Rect.Y);
                    Gr.DrawLine(pen, Rect.X + 1, Rect.Bottom - 1, Rect.Right - 1, Rect.Bottom - 1);
                    Gr.DrawLine(pen, Rect.Right - 1, Rect.Y + 1, Rect.Right - 1, Rect.Bottom - 1);
                    break;

                case BorderStyle.Fixed3DThinInset:
                case BorderStyle.Fixed3DThinRaised:
                    // Inset draws dark top-left and light bottom-right edges; Raised swaps the two
                    // colours.
                    pen = Style == BorderStyle.Fixed3DThinInset ? Pens.Black : Pens.White;

                    Gr.DrawLine(pen, Rect.X, Rect.Y, Rect.X, Rect.Bottom - 1);
                    Gr.DrawLine(pen, Rect.X, Rect.Y, Rect.Right - 1, Rect.Y);

                    pen = Style == BorderStyle.Fixed3DThinInset ? Pens.White : Pens.Black;

                    Gr.DrawLine(pen, Rect.X + 1, Rect.Bottom - 1, Rect.Right - 1, Rect.Bottom - 1);
                    Gr.DrawLine(pen, Rect.Right - 1, Rect.Y + 1, Rect.Right - 1, Rect.Bottom - 1);
                    break;

                case BorderStyle.Fixed3DWideInset:
                case BorderStyle.Fixed3DWideRaised:

                    // The outer ring has a gray top-left and, for Inset, a white bottom-right.
                    pen = Pens.Gray;

                    Gr.DrawLine(pen, Rect.X, Rect.Y, Rect.X, Rect.Bottom - 1);
                    Gr.DrawLine(pen, Rect.X, Rect.Y, Rect.Right - 1, Rect.Y);

                    pen = Style == BorderStyle.Fixed3DWideInset ? Pens.White : Pens.Black;

                    Gr.DrawLine(pen, Rect.X + 1, Rect.Bottom - 1, Rect.Right - 1, Rect.Bottom - 1);
                    Gr.DrawLine(pen, Rect.Right - 1, Rect.Y + 1, Rect.Right - 1, Rect.Bottom - 1);

                    // Moves each edge one pixel inward, for example (0,0,10,5) becomes (1,1,8,3),
                    // so the inner ring sits just inside the outer one.
                    Rect.Inflate(-1, -1);

                    pen = Style == BorderStyle.Fixed3DWideInset ? Pens.Black : Pens.White;

                    Gr.DrawLine(pen, Rect.X, Rect.Y, Rect.X, Rect.Bottom - 1);
                    Gr.DrawLine(pen, Rect.X, Rect.Y, Rect.Right - 1, Rect.Y);

                    pen = Pens.Gray;

                    Gr.DrawLine(pen, Rect.X + 1, Rect.Bottom - 1, Rect.Right - 1, Rect.Bottom - 1);
                    Gr.DrawLine(pen, Rect.Right - 1, Rect.Y + 1, Rect.Right - 1, Rect.Bottom - 1);
                    break;
            }

            result = true;

            return result;
        }
        /// <summary>
        /// Only the pen built from Color is created here, and it is disposed after drawing; the
        /// highlight line uses the shared white pen.
        /// </summary>
        public static bool DrawDividerLine(Graphics Gr, Point Pt1, Point Pt2, Color Color, LineStyle Style)
        {
            bool result = false;

            System.Drawing.Pen pen = new System.Drawing.Pen(Color);

            switch (Style)
            {
                case LineStyle.None:

                    break;

                case LineStyle.FixedSingle:
                    {
                        Gr.DrawLine(pen, Pt1.X, Pt1.Y, Pt2.X, Pt2.Y);
                        break;
                    }
                case LineStyle.Fixed3DThin:
                    {
                        Gr.DrawLine(pen, Pt1.X, Pt1.Y, Pt2.X, Pt2.Y);

                        // The white highlight is offset one pixel to the right for vertical lines,
                        // one down for horizontal lines, and diagonally for other lines.
                        if (Pt1.X == Pt2.X)
                        {
                            Gr.DrawLine(Pens.White, (Pt1.X + 1), Pt1.Y, (Pt2.X + 1), Pt2.Y);
                        }
                        else if (Pt1.Y == Pt2.Y)
                        {
                            Gr.DrawLine(Pens.White, Pt1.X, (Pt1.Y + 1), Pt2.X, (Pt2.Y + 1));
                        }
                        else
                        {
                            Gr.DrawLine(Pens.White, (Pt1.X + 1), (Pt1.Y + 1), (Pt2.X + 1), (Pt2.Y + 1));
                        }

                        break;
                    }
            }

            result = true;

            pen.Dispose();

            return result;
        }
        /// <summary>
        /// Traces the path clockwise from the top edge, with each corner arc in a square of side
        /// 2*CornerRadius. AddArc angles are in degrees, with 270 at the top. For Rect(0,0,100,50)
        /// with radius 10, the top line runs from x 10 to 90, then the arc uses (80,0,20,20). The
        /// caller owns and disposes the returned path.
        /// </summary>
        public static GraphicsPath GetRoundedRectangle(Rectangle Rect, int CornerRadius)
        {
            int diam = (CornerRadius * 2);
            GraphicsPath Path = new GraphicsPath();

            Path.AddLine(Rect.Left + CornerRadius, Rect.Top, Rect.Right - CornerRadius, Rect.Top);
            Path.AddArc(new Rectangle(Rect.Right - diam, Rect.Top, diam, diam), 270, 90);
            Path.AddLine(Rect.Right, Rect.Top + CornerRadius, Rect.Right, Rect.Bottom - CornerRadius);
            Path.AddArc(new Rectangle(Rect.Right - diam, Rect.Bottom - diam, diam, diam), 0, 90);
            Path.AddLine(Rect.Right - CornerRadius, Rect.Bottom, Rect.Left + CornerRadius, Rect.Bottom);
            Path.AddArc(new Rectangle(Rect.Left, Rect.Bottom - diam, diam, diam), 90, 90);
            Path.AddLine(Rect.Left, Rect.Bottom - CornerRadius, Rect.Left, Rect.Top + CornerRadius);
            Path.AddArc(new Rectangle(Rect.Left, Rect.Top, diam, diam), 180, 90);
            Path.CloseFigure();

            return Path;
        }
        /// <summary>
        /// Shifts a copy of the rectangle and delegates, leaving the caller's Rect unchanged.
        /// </summary>
        public static void DrawXOrFrame(IntPtr hDC, Rectangle Rect, int BorderWidth, Point Offset)
        {
            Rectangle newRect = Rect;

            newRect.Offset(Offset);

            DrawXOrFrame(hDC, newRect, BorderWidth);

            return;
        }
        public static void DrawXOrFrame(IntPtr hDC, Rectangle Rect, int BorderWidth)
        {
            short[] bitPattern;
            Rectangle newRect = Rect;
            // BorderWidth is clamped to the range 1 to 8, and each end of that range uses a
            // different pattern.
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
                    BorderWidth = 8; // next pattern is same as solid fill
                }

                bitPattern = new short[] { 170, 85, 170, 85, 170, 85, 170, 85 };
            }
            // Pinning keeps the array at a fixed address while CreateBitmap reads it; the handle
            // is freed at the end.
            GCHandle bitHandle = GCHandle.Alloc(bitPattern, GCHandleType.Pinned);
            IntPtr bitPtr = bitHandle.AddrOfPinnedObject();
            IntPtr strippedBMP = WindowsAPI.Routines.CreateBitmap(8, 8, 1, 1, bitPtr);
            IntPtr hBrush = WindowsAPI.Routines.CreatePatternBrush(strippedBMP);
            Point tempPt = Point.Empty;
            // Anchors the pattern at the frame's corner, so a repeat call at the same position
            // matches exactly.
            WindowsAPI.Routines.SetBrushOrgEx(hDC, newRect.Left, newRect.Top, ref tempPt);

            hBrush = WindowsAPI.Routines.SelectObject(hDC, hBrush);


            // Pinwheel strips inside newRect, so no pixel is inverted twice. For Rect(0,0,20,10)
            // with width 4: (4,0,16,4), (16,4,4,6), (0,6,16,4), (0,0,4,6).
            WindowsAPI.Routines.PatBlt(hDC, newRect.Left + BorderWidth, newRect.Top, newRect.Width - BorderWidth, BorderWidth, PATINVERT);
            WindowsAPI.Routines.PatBlt(hDC, newRect.Right - BorderWidth, newRect.Top + BorderWidth, BorderWidth, newRect.Height - BorderWidth, PATINVERT);
            WindowsAPI.Routines.PatBlt(hDC, newRect.Left, newRect.Top + newRect.Height - BorderWidth, newRect.Width - BorderWidth, BorderWidth, PATINVERT);
            WindowsAPI.Routines.PatBlt(hDC, newRect.Left, newRect.Top, BorderWidth, newRect.Height - BorderWidth, PATINVERT);

            // Restoring the previous brush returns the created one, which is then deleted along
            // with its bitmap.
            hBrush = WindowsAPI.Routines.SelectObject(hDC, hBrush);

            WindowsAPI.Routines.DeleteObject(hBrush);
            WindowsAPI.Routines.DeleteObject(strippedBMP);
            bitHandle.Free();

            return;
        }

        /// <summary>
        /// ContentAlignment uses one hex digit per row (top 0x00F, middle 0x0F0, bottom 0xF00) with
        /// 1, 2 or 4 for left, center or right. The masks bring every row down to that 1, 2 or 4,
        /// which is passed to Log2 and cast. For example, MiddleRight (0x40) becomes 4, giving
        /// Right (2).
        /// </summary>
        public static HorizontalAlignment GetHorizontalAlignment(ContentAlignment Align)
        {
            return (HorizontalAlignment)Convert.ToInt32(DotNETRoutines.Math.Log2((Convert.ToInt64(((int)Align & 0x700) / 0x100)) | (Convert.ToInt64(((int)Align & 0x70) / 0x10)) | ((int)Align & 0x07)));
        }
        public static VerticalAlignment GetVerticalAlignment(ContentAlignment Align)
        {
            int i;
            // Tests against 16^2 (0x100) and then 16^1 (0x10). The first threshold met leaves i at
            // 2 (Bottom) or 1 (Middle). If neither is met, the loop ends with i at 0 (Top). For
            // example, TopRight (4) gives Top, and MiddleLeft (0x10) gives Middle.
            for (i = 2; i >= 1; i--)
            {
                if ((int)Align >= System.Math.Pow(Convert.ToDouble(0x10), (double)Convert.ToDouble(i)))
                {
                    break;
                }
            }
            return (VerticalAlignment)i;
        }
    }
}
