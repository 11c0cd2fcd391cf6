/*
 * Draws a polyline of horizontal and vertical segments as a patterned outline by inverting pixels,
 * so the base class can erase it by drawing again. The base class's Show, Hide and setters call
 * Draw. Draw builds an 8x8 monochrome pattern brush, anchors it at the top-left of the shifted
 * points, and inverts one strip of BorderWidth pixels per axis-aligned segment with PatBlt.
 * GetBounds returns the bounding box of the points, shifted by the offset.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using WindowsAPI = DotNETRoutines.WindowsAPI;

namespace CustomDrawing
{
    public class OutlineHVLines : OutlineBase
    {
        /// <summary>
        /// PATINVERT XORs the brush pattern with the destination, so two identical calls cancel
        /// out.
        /// </summary>
        private const int PATINVERT = 0x005A0049;

        // Fields
        private Point[] mPoints;

        // Constructors
        public OutlineHVLines(Point[] Points)
        {
            // Use the default draw target
            mPoints = Points;
            // The outline is still hidden at this point, so the base setter only stores the width
            // and draws nothing.
            BorderWidth = 1;
        }
        public OutlineHVLines(IntPtr hDC, Point[] Points) : base(hDC)
        {
            // The caller's array is kept by reference, so change its elements only while the
            // outline is hidden, or the erase draw will not match the painted pixels.
            mPoints = Points;
            BorderWidth = 1;
        }

        // Properties
        public Point[] Points
        {
            get
            {
                return mPoints;
            }
        }

        // Methods
        protected override void Draw(IntPtr hDC, int BorderWidth, Point Offset)
        {
            DrawXOrLines(hDC, mPoints, BorderWidth, Offset);

            return;
        }
        private void DrawXOrLines(IntPtr hDC, Point[] Points, int BorderWidth, Point Offset)
        {
            // An empty array draws nothing and creates no GDI objects.
            if (Points.Length > 0)
            {
                short[] bitPattern;
                // A width at or below 1 is raised to 1 and uses the first pattern. Larger widths
                // are capped at 8 and use the second pattern. PatBlt receives the clamped width.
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
                // Pinning keeps the array fixed in memory while its address is passed to
                // CreateBitmap; the handle is freed after the GDI objects are deleted.
                GCHandle bitHandle = GCHandle.Alloc(bitPattern, GCHandleType.Pinned);
                IntPtr bitPtr = bitHandle.AddrOfPinnedObject();
                // Builds an 8x8 bitmap with one plane and one bit per pixel. Each short supplies
                // one row.
                IntPtr strippedBMP = WindowsAPI.Routines.CreateBitmap(8, 8, 1, 1, bitPtr);
                IntPtr hBrush = WindowsAPI.Routines.CreatePatternBrush(strippedBMP);
                // Finds the top-left corner of the shifted points to use as the brush origin, so
                // the pattern stays aligned to the shape and the erase draw matches the paint
                // draw. For example, points (10,5), (10,20), (30,20) with offset (2,3) give origin
                // (12,8).
                int minX = Points[0].X + Offset.X, minY = Points[0].Y + Offset.Y, maxX, maxY;
                for (int i = 1, loopTo = Points.Length - 1; i <= loopTo; i++)
                {
                    var point = Points[i];
                    if (point.X + Offset.X < minX)
                    {
                        minX = point.X + Offset.X;
                    }
                    if (point.Y + Offset.Y < minY)
                    {
                        minY = point.Y + Offset.Y;
                    }
                }
                Point tempPt = Point.Empty;
                WindowsAPI.Routines.SetBrushOrgEx(hDC, minX, minY, ref tempPt);
                // SelectObject returns the brush that was selected before; it is kept so it can be
                // swapped back afterwards.
                hBrush = WindowsAPI.Routines.SelectObject(hDC, hBrush);

                for (int i = 1, loopTo1 = Points.Length - 1; i <= loopTo1; i++)
                {
                    var pt = Points[i];
                    // A vertical segment has equal X values and different Y values. The strip
                    // extends BorderWidth pixels to the right of the line. For example, (10,5) to
                    // (10,20) with offset (2,3) inverts the strip at (12,8), BorderWidth wide and
                    // 15 high.
                    if (pt.X == Points[i - 1].X && pt.Y != Points[i - 1].Y)
                    {
                        minY = Math.Min(pt.Y, Points[i - 1].Y) + Offset.Y;
                        maxY = Math.Max(pt.Y, Points[i - 1].Y) + Offset.Y;
                        minX = pt.X + Offset.X;
                        WindowsAPI.Routines.PatBlt(hDC, minX, minY, BorderWidth, maxY - minY, PATINVERT);
                    }
                    else if (pt.Y == Points[i - 1].Y && pt.X != Points[i - 1].X)
                    {
                        minX = Math.Min(pt.X, Points[i - 1].X) + Offset.X;
                        maxX = Math.Max(pt.X, Points[i - 1].X) + Offset.X;
                        minY = pt.Y + Offset.Y;
                        // A horizontal strip extends BorderWidth pixels downward from the line.
                        // Segments that are diagonal or of zero length match neither branch and
                        // are skipped.
                        WindowsAPI.Routines.PatBlt(hDC, minX, minY, maxX - minX, BorderWidth, PATINVERT);
                    }
                }
                // Swapping the brushes back restores the DC's original brush and returns the
                // created one, so DeleteObject frees this call's brush and not the DC's.
                hBrush = WindowsAPI.Routines.SelectObject(hDC, hBrush);
                WindowsAPI.Routines.DeleteObject(hBrush);
                WindowsAPI.Routines.DeleteObject(strippedBMP);
                bitHandle.Free();
            }

            return;
        }
        /// <summary>
        /// Ignores BorderWidth, so the box spans the point coordinates only. For example, points
        /// (10,5) and (30,20) with offset (2,3) give Rectangle(12,8,20,15). A null or empty array
        /// yields an empty rectangle.
        /// </summary>
        protected override Rectangle GetBounds(int BorderWidth, Point Offset)
        {
            Rectangle bounds = default;

            if (mPoints != null && mPoints.Length > 0)
            {
                Point minPt = mPoints[0];
                Point maxPt = minPt;

                for (int i = 1, loopTo = mPoints.Length - 1; i <= loopTo; i++)
                {
                    if (mPoints[i].X < minPt.X)
                    {
                        minPt.X = mPoints[i].X;
                    }

                    if (mPoints[i].Y < minPt.Y)
                    {
                        minPt.Y = mPoints[i].Y;
                    }

                    if (mPoints[i].X > maxPt.X)
                    {
                        maxPt.X = mPoints[i].X;
                    }

                    if (mPoints[i].Y > maxPt.Y)
                    {
                        maxPt.Y = mPoints[i].Y;
                    }
                }

                bounds = new Rectangle(minPt.X, minPt.Y, (maxPt.X - minPt.X), (maxPt.Y - minPt.Y));

                bounds.Offset(Offset);
            }

            return bounds;
        }
    }
}
