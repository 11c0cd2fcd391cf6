using System;
using System.Text;
using System.Drawing;
using System.Runtime.InteropServices;

using CustomDrawing;

namespace BaseBlockControls
{
	/// <summary>
	/// Summary description for WeightGrid.
	/// </summary>
    internal class WeightGrid : GridBase
    {
        #region[Definitions]
        //Reference the AutoRoute dll to route the wires in the designer
        [DllImport("AutoRoute.dll", EntryPoint = "FindShortestPath")]
        private static extern void FindShortestPath(StringBuilder PointsPath, IntPtr Weights, int Columns, int Rows);
        #endregion[Definitions]

        #region[Internal Members]
        /// <summary>
        /// mGridSize is the pixel size of one cell; mSize is the whole area in pixels; mBlockMargin
        /// is the padding in pixels kept around each block.
        /// </summary>
        private Size mGridSize;		//Grid size in pixels
		private Size mSize;			//Grid size in pixels
		private Size mBlockMargin;	//The margin around blocks (stops autorouting of wires from getting too "close" to blocks (diagonally)
        #endregion[Internal Members]

        #region[Constructors]

        /// <summary>
        /// Initializes a new instance of the <see cref="WeightGrid"/> class.
        /// </summary>
        /// <param name="Size">The size.</param>
        /// <param name="GridSize">Size of the grid.</param>
        /// <param name="BlockMargin">The block margin.</param>
        internal WeightGrid(Size Size, Size GridSize, Size BlockMargin)
        {
            mSize = Size;
            mGridSize = GridSize;
            mBlockMargin = BlockMargin;
            // Must come after the fields are set, because the row and column counts are derived
            // from mSize and mGridSize.
            InitializeGrid();
        }
        #endregion[Constructors]

        #region[Properties]
        /// <summary>
        /// Gets the grid.
        /// </summary>
        /// <value>The grid.</value>
        internal override short[][] Grid
        {
            get
            { return mWeights; }
        }

        /// <summary>
        /// Gets the grid point.
        /// </summary>
        /// <param name="Row">The row.</param>
        /// <param name="Column">The column.</param>
        /// <returns></returns>
        internal override short GridPoint(int Row, int Column)
        {
            return mWeights[Row][Column];
        }

        /// <summary>
        /// Sets the grid point.
        /// </summary>
        /// <param name="Row">The row.</param>
        /// <param name="Column">The column.</param>
        /// <param name="Value">The value.</param>
        internal override void GridPoint(int Row, int Column, short Value)
        {
            mWeights[Row][Column] = Value;
        }

        /// <summary>
        /// Gets the rows.
        /// </summary>
        /// <value>The rows.</value>
        internal override int Rows
        {
            get
            {	return miRows;	}
        }

        /// <summary>
        /// Gets the columns.
        /// </summary>
        /// <value>The cols.</value>
        internal override int Columns
        {
            get
            { return miCols; }
        }

        /// <summary>
        /// Gets the size of the grid.
        /// </summary>
        /// <value>The size of the grid.</value>
        internal Size GridSize
        {
            get { return mGridSize; }
        }

        /// <summary>
        /// Gets the block margin.
        /// </summary>
        /// <value>The block margin.</value>
        internal Size BlockMargin
        {
            get { return mBlockMargin; }
        }

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>The height.</value>
        internal int Height
        {
            get
            {   return mSize.Height;    }
        }

        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <value>The width.</value>
        internal int Width
        {
            get
            {   return mSize.Width; }
        }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>The size.</value>
        internal Size Size
        {
            set
            {
                // The grid is resized whenever the new size changes the number of whole cells in
                // either direction. For example, with 10-pixel cells, going from 95 to 104 high
                // changes the row count from 9 to 10.
                if (!this.mSize.Equals(value))
                {
                    //Resize the grid only if it is crossing the boundary
                    if ((Convert.ToInt32(Math.Floor(value.Height / (double)mGridSize.Height)) != miRows) ||
                        (Convert.ToInt32(Math.Floor(value.Width / (double)mGridSize.Width)) != miCols)) 
                        ResizeGrid(value);
                    // mSize always takes the new value, even when the cell counts stay the same.
                    this.mSize = value;
                }
            }
            get
            {   return mSize;   }
        }
        #endregion[Properties]

        #region[Internal Functions]

        /// <summary>
        /// Snaps to grid.
        /// </summary>
        /// <param name="Value">The value.</param>
        /// <returns></returns>
		internal Point SnapToGrid(Point Value)
		{
			// Math.Round uses banker's rounding, so halfway values go to the even cell; with
			// 10-pixel cells, 15 snaps to 20 but 25 snaps to 20.
			return new Point(Convert.ToInt32(Math.Round(Value.X/(double)this.mGridSize.Width)*this.mGridSize.Width),
							 Convert.ToInt32(Math.Round(Value.Y/(double)this.mGridSize.Height)*this.mGridSize.Height));
		}

        /// <summary>
        /// Snaps to grid.
        /// </summary>
        /// <param name="Value">The value.</param>
        /// <returns></returns>
		internal Size SnapToGrid(Size Value)
		{
			// Negative sizes are clamped to 0.
			return new Size(Convert.ToInt32(Math.Max(Math.Round(Value.Width/(double)this.mGridSize.Width)*this.mGridSize.Width,0)),
							Convert.ToInt32(Math.Max(Math.Round(Value.Height/(double)this.mGridSize.Height)*this.mGridSize.Height,0)));
		}

        /// <summary>
        /// Gets the new points.
        /// </summary>
        /// <param name="PtOut">The pt out.</param>
        /// <param name="PtIn">The pt in.</param>
        /// <returns></returns>
        internal Point[] GetNewPoints(Point PtOut, Point PtIn)
        {
            return GetNewWire(PtOut, PtIn).Points;
        }

        /// <summary>
        /// Gets the new wire.
        /// </summary>
        /// <param name="PtOut">The pt out.</param>
        /// <param name="PtIn">The pt in.</param>
        /// <returns></returns>
		internal Wire GetNewWire(Point PtOut, Point PtIn)
		{
			// Output buffer that the native path finder writes the route into as text.
			StringBuilder sb = new StringBuilder(500);
			GCHandle gch = new GCHandle();
            System.IntPtr[] WeightsPtr = new System.IntPtr[this.miRows];
            System.IntPtr Weights;
			short WeightA;
            short WeightB;
            Wire NewWire;

			Point Pt1 = LimitGridPoint(RealToGrid(PtOut));
			Point Pt2 = LimitGridPoint(RealToGrid(PtIn));

			WeightA = this.mWeights[Pt1.Y][Pt1.X];
			WeightB = this.mWeights[Pt2.Y][Pt2.X];
			// Marks the start cell as -1 and the end cell as -2 for the native routine; both
			// original weights are put back before returning.
			this.mWeights[Pt1.Y][Pt1.X]= -1;
			this.mWeights[Pt2.Y][Pt2.X]= -2;

            // Builds the reduced grid that is actually handed to the path finder; its coordinates
            // map back through RealPoint.
            CompactGrid CG2 = new CompactGrid(ref this.mWeights, miCols, miRows, Pt1, Pt2);

            GCHandle[] RowHandles = new GCHandle[CG2.Rows];
            for (int i = 0; i <= CG2.Rows - 1; i++)
            {
                // Each row array is pinned so its address stays fixed while native code reads it
                // through WeightsPtr.
                RowHandles[i] = GCHandle.Alloc(CG2.Grid[i], GCHandleType.Pinned);
                WeightsPtr[i] = RowHandles[i].AddrOfPinnedObject();
            }

            // The array of row pointers is pinned too, giving the native side a jagged short**
            // layout.
            gch = GCHandle.Alloc(WeightsPtr, GCHandleType.Pinned);
			Weights = gch.AddrOfPinnedObject();

			FindShortestPath(sb,Weights,CG2.Columns,CG2.Rows);
			gch.Free();
			for (int i = 0; i <= CG2.Rows - 1; i++)
				RowHandles[i].Free();
            NewWire = new Wire(sb.ToString());
            // The returned path runs from the input point to the output point, so the exact pixel
            // endpoints replace the snapped ones.
            NewWire.SetPoint(0, PtIn);
            NewWire.SetPoint(NewWire.PointCount - 1, PtOut);

            if (NewWire.PointCount > 2)
            {
                for (int i = 1; i <= Convert.ToInt32(NewWire.PointCount - 2); i++)
                {
                    // Interior points come back in compact-grid coordinates and are converted to
                    // full-grid coordinates, then to pixels.
                    NewWire.SetPoint(i, GridToReal(CG2.RealPoint(NewWire.Point(i))));
                }
                // Puts the first and last bends level with their endpoints, so the wire leaves and
                // enters ports horizontally.
                NewWire.SetPoint(1, new Point(NewWire.Point(1).X, PtIn.Y));
                NewWire.SetPoint(NewWire.PointCount - 2, new Point(NewWire.Point(NewWire.PointCount - 2).X, PtOut.Y));
            }
            else if (NewWire.PointCount == 2)
            {
                // A straight two-point wire whose ends sit at different heights gets two bends.
                // For example, (0,0) to (10,20) becomes (0,0),(5,0),(5,20),(10,20).
                if (NewWire.Point(0).Y != NewWire.Point(1).Y)
                {
                    NewWire.AddPoint(new Point(Convert.ToInt32((NewWire.Point(0).X + NewWire.Point(1).X)/2), NewWire.Point(0).Y), 1);
                    NewWire.AddPoint(new Point(NewWire.Point(1).X,NewWire.Point(2).Y), 2);
                }
            }
			// Restores the start and end weights changed above, so the grid is as it was before
			// routing.
			this.mWeights[Pt1.Y][Pt1.X]= WeightA;
			this.mWeights[Pt2.Y][Pt2.X]= WeightB;
            return NewWire;
		}

        /// <summary>
        /// Adds the selectable.
        /// </summary>
        /// <param name="value">The value.</param>
        internal void AddSelectable(ISelectableObject value)
        {
            // Objects that are neither a BaseBlock nor a Wire are ignored.
            if (value is BaseBlock) AddBlock((BaseBlock)value);
            else if (value is Wire) AddWire((Wire)value);
        }

        /// <summary>
        /// Removes the selectable.
        /// </summary>
        /// <param name="value">The value.</param>
        internal void RemoveSelectable(ISelectableObject value)
        {
            if (value is BaseBlock) RemoveBlock((BaseBlock)value);
            else if (value is Wire) RemoveWire((Wire)value);
        }

        /// <summary>
        /// Adds the block.
        /// </summary>
        /// <param name="b">The b.</param>
        internal void AddBlock(BaseBlock b)
        {
            AddOrRemoveBlock(b, true);
        }

        /// <summary>
        /// Removes the block.
        /// </summary>
        /// <param name="b">The b.</param>
        internal void RemoveBlock(BaseBlock b)
        {
            AddOrRemoveBlock(b, false);
        }

        /// <summary>
        /// Adds the wire.
        /// </summary>
        /// <param name="w">The w.</param>
        internal void AddWire(Wire w)
        {
            AddOrRemoveWire(w, true);
        }

        /// <summary>
        /// Removes the wire.
        /// </summary>
        /// <param name="w">The w.</param>
        internal void RemoveWire(Wire w)
        {
            AddOrRemoveWire(w, false);
        }
        #endregion[Internal Functions]

        #region[Private Functions]
        /// <summary>
        /// Initializes the grid.
        /// </summary>
		private void InitializeGrid()
		{
			// Partial cells at the right and bottom edges are dropped, and every cell starts at
			// weight 1.
			miRows = Convert.ToInt32(Math.Floor(this.mSize.Height/(double)this.mGridSize.Height));
			miCols = Convert.ToInt32(Math.Floor(this.mSize.Width/(double)this.mGridSize.Width));
            mWeights = new short[miRows][];
			for (int i = 0; i <= miRows-1; i++)
				mWeights[i]= new short[miCols];

			for (int i = 0; i <= miRows-1; i++)
			{
				for (int j = 0; j <= miCols-1; j++)
				{
					mWeights[i][j]= 1;
				}
			}
		}

        /// <summary>
        /// Resizes the grid.
        /// </summary>
        /// <param name="NewSize">The new size.</param>
		private void ResizeGrid(Size NewSize)
		{
			int Rows = Convert.ToInt32(Math.Floor(NewSize.Height/(double)this.mGridSize.Height));
			int Cols = Convert.ToInt32(Math.Floor(NewSize.Width/(double)this.mGridSize.Width));
			// Array.Resize keeps existing weights; new rows start as null and get arrays from the
			// loop below.
			Array.Resize<short[]>(ref mWeights, Rows);
			for (int i = 0; i <= Rows-1; i++)
				Array.Resize<short>(ref mWeights[i],Cols);
			// New rows are filled with the base weight 1, since the resized arrays are
			// zero-filled.
			if (Rows > miRows)
			{
				for (int i = miRows; i <= Rows-1; i++)
				{
					for (int j = 0; j <= Cols-1; j++)
					{
						mWeights[i][j]= 1;
					}
				}
			}
			// New columns in every row are also set to 1.
			if (Cols > miCols)
			{
				for (int j = miCols; j <= Cols-1; j++)
				{
					for (int i = 0; i <= Rows-1; i++)
					{
						mWeights[i][j]= 1;
					}
				}
			}
            miRows = Rows;
            miCols = Cols;
        }

        /// <summary>
        /// Adds the or remove block.
        /// </summary>
        /// <param name="b">The b.</param>
        /// <param name="add">if set to <c>true</c> [add].</param>
		private void AddOrRemoveBlock(BaseBlock b, bool add)
		{
			Point BlockLoc = RealToGrid(b.Location);
			Size BlockSize = RealToGrid(b.Size);
			Size Size = RealToGrid(mBlockMargin);
            // The footprint is the block plus a margin on each side, in cells. For example, a
            // 3x2-cell block with a 1-cell margin covers 5 columns by 4 rows.
            int bnr = BlockSize.Height + Size.Height * 2;
            int bnc = BlockSize.Width + Size.Width * 2;
			// The margin ring gets +9 and the block body +254. Removal subtracts the same amounts,
			// so a block must be removed with the same location and size it was added with.
			short AddValue = add?(short)9:(short)-9;
			short AddValue2 = add?(short)254:(short)-254;

			BlockLoc.Offset(-Size.Width,-Size.Height);
			// Only the top-left corner is clamped to the grid; the loops below still run over the
			// full footprint, and cells outside the grid are skipped.
			BlockLoc = LimitGridPoint(BlockLoc);			

			for (int i = 0; i < Size.Height; i++)
			{
                for (int j = 0; j <= bnc - 1; j++)
				{
					AddClipped(i+BlockLoc.Y, j+BlockLoc.X, AddValue);
				}
			}
            for (int i = Size.Height; i < bnr - Size.Height; i++)
			{
				for (int j = 0; j < Size.Width; j++)
				{
					AddClipped(i+BlockLoc.Y, j+BlockLoc.X, AddValue);
				}
                for (int j = Size.Width; j < bnc - Size.Width; j++)
				{
					AddClipped(i+BlockLoc.Y, j+BlockLoc.X, AddValue2);
				}
                for (int j = bnc - Size.Width; j < bnc; j++)
				{
					AddClipped(i+BlockLoc.Y, j+BlockLoc.X, AddValue);
				}
			}
            for (int i = bnr - Size.Height; i < bnr; i++)
			{
                for (int j = 0; j <= bnc - 1; j++)
				{
					AddClipped(i+BlockLoc.Y, j+BlockLoc.X, AddValue);
				}
			}
		}

        private void AddClipped(int Row, int Column, short Value)
        {
            if (Row >= 0 && Row < miRows && Column >= 0 && Column < miCols)
                mWeights[Row][Column] += Value;
        }

        /// <summary>
        /// Adds the or remove wire.
        /// </summary>
        /// <param name="w">The w.</param>
        /// <param name="add">if set to <c>true</c> [add].</param>
		private void AddOrRemoveWire(Wire w, bool add)
		{
            int max;
            Point P1,P2;
            // Each wire cell gets +5, so routes can cross existing wires but are steered away from
            // them.
            short AddValue = add ? (short)5 : (short)-5;

            for (int i = 0; i <= Convert.ToInt32(w.PointCount - 2); i++)
            {
                P1 = LimitGridPoint(RealToGrid(w.Point(i)));
                P2 = LimitGridPoint(RealToGrid(w.Point(i + 1)));

                // Even-numbered segments are treated as horizontal and odd ones as vertical, which
                // matches wires that start with a horizontal run, like those built by GetNewWire.
                if (i % 2 == 0)
                {
                    int min = Math.Min(P1.X, P2.X); 
                    max = Math.Max(P1.X, P2.X);
                    for (int j = min; j <= max; j++)
                    {
                        this.mWeights[P1.Y][j] += AddValue;
                    }
                }
                else
                {
                    int min = Math.Min(P1.Y, P2.Y); 
                    max = Math.Max(P1.Y, P2.Y);
                    for (int j = min; j <= max; j++)
                    {
                        this.mWeights[j][P1.X] += AddValue;
                    }
                }
            }
        }


        /// <summary>
        /// Reals to grid.
        /// </summary>
        /// <param name="Pt">The pt.</param>
        /// <returns></returns>
		private Point RealToGrid(Point Pt)
		{
			// Pixel coordinates are rounded to the nearest cell using banker's rounding.
			return new Point(Convert.ToInt32(Math.Round(Pt.X /(double)this.mGridSize.Width)),
							 Convert.ToInt32(Math.Round(Pt.Y /(double)this.mGridSize.Height)));
		}

        /// <summary>
        /// Reals to grid.
        /// </summary>
        /// <param name="Sz">The sz.</param>
        /// <returns></returns>
		private Size RealToGrid(Size Sz)
		{
			return new Size(Convert.ToInt32(Math.Round(Sz.Width /(double)this.mGridSize.Width)),
							Convert.ToInt32(Math.Round(Sz.Height /(double)this.mGridSize.Height)));
		}

        /// <summary>
        /// Grids to real.
        /// </summary>
        /// <param name="Pt">The pt.</param>
        /// <returns></returns>
		private Point GridToReal(Point Pt)
		{
			return new Point(Convert.ToInt32(Math.Round(Pt.X *(double)this.mGridSize.Width)),
							 Convert.ToInt32(Math.Round(Pt.Y *(double)this.mGridSize.Height)));
		}

        /// <summary>
        /// Grids to real.
        /// </summary>
        /// <param name="Sz">The sz.</param>
        /// <returns></returns>
		private Size GridToReal(Size Sz)
		{
			return new Size(Convert.ToInt32(Math.Round(Sz.Width *(double)this.mGridSize.Width)),
							Convert.ToInt32(Math.Round(Sz.Height *(double)this.mGridSize.Height)));
		}

        /// <summary>
        /// Limits the grid point.
        /// </summary>
        /// <param name="Pt">The pt.</param>
        /// <returns></returns>
		private Point LimitGridPoint(Point Pt)
		{
			// Clamps to the last valid row and column so grid indexing stays in range.
			Point p = Pt;
			return new Point(Math.Min(Math.Max(p.X,0),miCols-1),
							 Math.Min(Math.Max(p.Y,0),miRows-1));
        }
        #endregion[Private Functions]
    }
}
