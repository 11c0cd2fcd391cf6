/*
 * Shrinks a weight grid to a smaller grid that covers the region between two points. The region is
 * first widened outward to the nearest column and row whose values are all below 10. Runs of
 * neighbouring columns, then rows, whose values differ by at most 1 are merged into one
 * representative. The constructor builds the index maps and the compacted weights in one pass, so
 * it must finish before any accessor is used. RealColumn, RealRow and RealPoint turn compacted
 * indices back into coordinates of the source grid.
 */
using System;
using System.Drawing;

namespace BaseBlockControls
{
	internal class CompactGrid : GridBase
	{
        /// <summary>
        /// Compacted row index to source row index; the array is sized to the full row count at
        /// first and trimmed to miRows once compaction is done.
        /// </summary>
        private int[] miRowPtr;
        /// <summary>
        /// Compacted column index to source column index; the array is sized to the full column
        /// count at first and trimmed to miCols once compaction is done.
        /// </summary>
        private int[] miColPtr;

        /// <summary>
        /// Grid is read as Grid[row][col], and its values are copied into mWeights, so later writes
        /// through GridPoint change only the compacted copy.
        /// </summary>
        internal CompactGrid( ref Int16[][] Grid, int Columns, int Rows, Point PtOut, Point PtIn )
        {
            // The box spanned by the two points is clamped to the grid; for example, with X values
            // 12 and 3 and 10 columns, the range is columns 3 to 9.
            int iOutMinCol = Math.Max( Math.Min( PtOut.X, PtIn.X ), 0 ),
			    iOutMaxCol = Math.Min( Math.Max( PtOut.X, PtIn.X ), Columns - 1 ),
			    iOutMinRow = Math.Max( Math.Min( PtOut.Y, PtIn.Y ), 0 ),
			    iOutMaxRow = Math.Min( Math.Max( PtOut.Y, PtIn.Y ), Rows - 1 );
			int col;
			int row, i;

			miRowPtr = new int[Rows];
			miColPtr = new int[Columns];

			// Scans left for the first column whose cells are all below 10. With a minimum of
			// column 3 and only column 1 qualifying, the loop stops at 1.
			for ( col = iOutMinCol - 1; col >= 0; col-- )
			{
				if ( ColLess( Grid, Rows, col, System.Convert.ToInt16( 10 ) ) )
				{
					break;
				}
			}
			// If no column qualifies, the loop ends at -1, and Math.Max clamps the result to
			// column 0.
			iOutMinCol = Math.Max( col, 0 );

			// The mirror scan to the right ends at Columns when nothing qualifies, and Math.Min
			// clamps that back to the last column.
			for ( col = iOutMaxCol + 1; col <= Columns - 1; col++ )
			{
				if ( ColLess( Grid, Rows, col, System.Convert.ToInt16( 10 ) ) )
				{
					break;
				}
			}
			iOutMaxCol = Math.Min( col, Columns - 1 );

			for ( row = iOutMinRow - 1; row >= 0; row-- )
			{
				if ( RowLess( Grid, Columns, row, System.Convert.ToInt16( 10 ) ) )
				{
					break;
				}
			}
			iOutMinRow = Math.Max( row, 0 );

			for ( row = iOutMaxRow + 1; row <= Rows - 1; row++ )
			{
				if ( RowLess( Grid, Columns, row, System.Convert.ToInt16( 10 ) ) )
				{
					break;
				}
			}
			iOutMaxRow = Math.Min( row, Rows - 1 );

			// The first kept column is the left edge. A new entry is added only where a column
			// differs from its left neighbour by more than 1 in some row. For columns 1..5 where 2
			// matches 1 and 3 differs, the list starts [1, 3, ...].
			miColPtr[0] = iOutMinCol;
            i = 1;

			for ( col = iOutMinCol; col <= iOutMaxCol - 1; col++ )
			{
				if ( ! ColEquals( Grid, Rows, col, col + 1, System.Convert.ToInt16( 1 ) ) )
				{
					miColPtr[i] = col + 1;
					i++;
				}
			}
			// i now counts the kept columns, so miCols is set before the row pass needs it.
			miCols = i;

			miRowPtr[0] = iOutMinRow;
			i = 1;
			for ( row = iOutMinRow; row <= iOutMaxRow - 1; row++ )
			{
				// Rows are compared only at the kept columns, through miColPtr, so this pass
				// depends on the column pass having run first.
				if ( ! RowEquals( Grid, miCols, miColPtr, row, row + 1, System.Convert.ToInt16( 1 ) ) )
				{
					miRowPtr[i] = row + 1;
					i++;
				}
			}
			miRows = i;

			// Trims both maps so their lengths equal the compacted sizes.
			System.Array.Resize( ref miRowPtr, miRows );
			System.Array.Resize( ref miColPtr, miCols );

			mWeights = new Int16[miRows][];
			for ( row = 0; row <= miRows - 1; row++ )
			{
				mWeights[row] = new Int16[miCols];
			}
			for ( row = 0; row <= miRows - 1; row++ )
			{
				for ( col = 0; col <= miCols - 1; col++ )
				{
					// Each compacted cell takes the value of the first source row and column of
					// its merged run, not an average.
					mWeights[row][col] = Grid[miRowPtr[row]][miColPtr[col]];
				}
			}
		}

		internal override Int16[][] Grid
		{
			get
			{
				return mWeights;
			}
		}

		internal override Int16 GridPoint( int Row, int Column )
		{
			return mWeights[Row][Column];
		}

		internal override void GridPoint( int Row, int Column, Int16 Value )
		{
			mWeights[Row][Column] = Value;
		}

		internal override int Columns
		{
			get
			{
				return miCols;
			}
		}

		internal override int Rows
		{
			get
			{
				return miRows;
			}
		}

        /// <summary>
        /// Index must be a compacted column index below Columns; the result is the source column it
        /// was sampled from.
        /// </summary>
        internal int RealColumn( int Index )
        {
            return miColPtr[Index];
        }

        internal int RealRow( int Index )
        {
            return miRowPtr[Index];
        }

        internal Point RealPoint( Point Pt )
        {
            return new Point( RealColumn( Pt.X ), RealRow( Pt.Y ) );
        }

        /// <summary>
        /// Returns true only when every cell in the row is below Value. The constructor uses this
        /// with 10 to find where widening stops.
        /// </summary>
        private bool RowLess( short[][] Grid, int Columns, int Row, short Value )
        {
            for ( int col = 0; col <= Columns - 1; col++ )
            {
                if ( Grid[Row][col] >= Value )
                {
                    return false;
                }
            }
            return true;
        }

        private bool RowEquals( short[][] Grid, int Columns, int Row, short Value )
        {
            for ( int col = 0; col <= Columns - 1; col++ )
            {
                if ( Grid[Row][col] != Value )
                {
                    return false;
                }
            }
            return true;
        }

        private bool RowEquals( short[][] Grid, int Columns, int Row1, int Row2 )
        {
            for ( int col = 0; col <= Columns - 1; col++ )
            {
                if ( Grid[Row1][col] != Grid[Row2][col] )
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when the two rows differ by at most Range at every column from 0 to
        /// Columns-1.
        /// </summary>
        private bool RowEquals( short[][] Grid, int Columns, int Row1, int Row2, short Range )
        {
            for ( int col = 0; col <= Columns - 1; col++ )
            {
                if ( Math.Abs( Grid[Row1][col] - Grid[Row2][col] ) > Range )
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Like the Range overload, but it compares only the columns listed in the first Columns
        /// entries of ColPtr.
        /// </summary>
        private bool RowEquals( short[][] Grid, int Columns, int[] ColPtr, int Row1, int Row2, short Range )
        {
            for ( int col = 0; col <= Columns - 1; col++ )
            {
                if ( Math.Abs( Grid[Row1][ColPtr[col]] - Grid[Row2][ColPtr[col]] ) > Range )
                {
                    return false;
                }
            }
            return true;
        }

        private bool ColLess( short[][] Grid, int Rows, int Col, short Value )
        {
            for ( int row = 0; row <= Rows - 1; row++ )
            {
                if ( Grid[row][Col] >= Value )
                {
                    return false;
                }
            }
            return true;
        }

        private bool ColEquals( short[][] Grid, int Rows, int Col, short Value )
        {
            for ( int row = 0; row <= Rows - 1; row++ )
            {
                if ( Grid[row][Col] != Value )
                {
                    return false;
                }
            }
            return true;
        }

        private bool ColEquals( short[][] Grid, int Rows, int Col1, int Col2 )
        {
            for ( int row = 0; row <= Rows - 1; row++ )
            {
                if ( Grid[row][Col1] != Grid[row][Col2] )
                {
                    return false;
                }
            }
            return true;
        }

        private bool ColEquals( short[][] Grid, int Rows, int Col1, int Col2, short Range )
        {
            for ( int row = 0; row <= Rows - 1; row++ )
            {
                if ( Math.Abs( Grid[row][Col1] - Grid[row][Col2] ) > Range )
                {
                    return false;
                }
            }
            return true;
        }
    }
}
