/*
 * Abstract base for a weight grid stored as mWeights[row][col], with its size in miRows and
 * miCols. Subclasses supply the Grid, GridPoint, Rows and Columns accessors. The shared helpers
 * print the stored matrix as text, each value right-aligned in four characters and each row ended
 * by CRLF.
 */
using System;
using System.IO;

namespace BaseBlockControls
{
    abstract class GridBase
    {
        protected Int16[][] mWeights;
        protected int miRows;
        protected int miCols;

        protected const Int16 MARGIN_WEIGHT = 9;
        protected const Int16 BLOCK_WEIGHT = 254;
        protected const Int16 WIRE_WEIGHT = 5;

        abstract internal Int16[][] Grid
        {
            get;
        }

        abstract internal Int16 GridPoint( int row, int col );

        abstract internal void GridPoint( int row, int col, Int16 value );

        abstract internal int Columns
        {
            get;
        }

        abstract internal int Rows
        {
            get;
        }

        /// <summary>
        /// Writes miRows by miCols values from mWeights. Both fields must be set by the subclass
        /// before this is called.
        /// </summary>
        protected internal void WriteToFile( String sFileName )
        {
            FileStream obFile;
            FileInfo dFile = new FileInfo( sFileName );

            if ( dFile.Exists )
            {
                // An existing file is opened with Truncate so that old content longer than the new
                // text does not remain at the end.
                obFile = new FileStream( sFileName, FileMode.Truncate, FileAccess.Write, FileShare.None );
            }
            else
            {
                obFile = new FileStream( sFileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None );
            }

            StreamWriter objWrite = new StreamWriter( obFile );
            for ( int row = 0; row <= miRows - 1; row++ )
            {
                for ( int col = 0; col <= miCols - 1; col++ )
                {
                    // PadLeft(4) keeps the columns aligned for values up to four characters, for
                    // example "  -5" or " 254".
                    objWrite.Write( mWeights[row][col].ToString().PadLeft( 4 ) );
                }
                objWrite.Write( "\r\n" );
            }
            objWrite.Flush();
            obFile.Flush();
            objWrite.Close();
            obFile.Close();
        }

        protected internal void WriteToConsole()
        {
            for ( int row = 0; row <= miRows - 1; row++ )
            {
                for ( int col = 0; col <= miCols - 1; col++ )
                {
                    Console.Write( mWeights[row][col].ToString().PadLeft( 4 ) );
                }
                Console.Write( "\r\n" );
            }
        }
    }
}
