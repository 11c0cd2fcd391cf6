/*
 * Stores a wire as a polyline of points that runs from its input node to its output node. It can
 * be built from points, a "(x,y)(x,y)" string or an XML config. Points can be inserted, removed or
 * shifted as a whole. Connect and Disconnect attach the two port nodes, and IsStranded and
 * ShiftToNodes check or restore the alignment of the end points with those nodes. Draw renders the
 * wire with a selection halo, a shadow and marks for the connection state. Contains and
 * IntersectsWith do hit tests for picking and rectangle selection.
 */
using System;
using System.Drawing;
using System.Xml;
using Microsoft.VisualBasic;
using System.Drawing.Drawing2D;
using PortNode = BaseBlockControls.PortNode;

namespace BaseBlockControls
{
	public class Wire : IConfigLoad, IConfigSave, ISelectableObject
	{
		/// <summary>
		/// Polyline vertices in order. mPt[0] is expected at the input node and the last entry at
		/// the output node. The array can be null after ClearPoints.
		/// </summary>
		protected Point[] mPt;
		protected Color mColor;
        /// <summary>
        /// Pen width of the wire. The selection halo is drawn 4 pixels wider.
        /// </summary>
        protected int mWidth = 1;
		protected bool mSelected;

		#region "Events"

		public event SelectChangedEventHandler SelectChanged;
		public event SelectChangingEventHandler SelectChanging;

		#endregion

		#region "Constructors"
        
		public Wire() : this(new Point[0], Color.Red)
		{
		}

		public Wire( Color Color ) : this( new Point[0], Color )
		{
		}

		public Wire( Point[] Pts )
			: this( Pts, Color.Red )
		{
			mPt = Pts;
		}

		public Wire( Point[] Pts, Color Color )
		{
			mPt = Pts;
			mColor = Color;
            mSelectColor = Color.LightBlue;
		}

		public Wire( string PtStr )
			: this( PtStr, Color.Red )
		{
		}

		public Wire( string PtStr, Color Color )
		{
			// Turns "(1,2)(3,4)" into "(1,2,3,4)", then "1,2,3,4", then splits it into pairs. A
			// trailing unpaired value is ignored by the loop bound.
			string[] s = PtStr.Replace( ")(", "," ).Replace( ")", "" ).Replace( "(", "" ).Split( Convert.ToChar( "," ) );

            for (long i = 0; i <= s.Length - 2; i += 2)
            {
                // Each pair is appended through AddPoint with -1, so mPt grows from null one point
                // at a time.
                AddPoint(new Point(Convert.ToInt32(s[Convert.ToInt32(i)].Trim()), Convert.ToInt32(s[Convert.ToInt32(i + 1)].Trim())), -1);
            }

			mColor = Color;
            mSelectColor = Color.LightBlue;
		}

		#endregion

		#region "Properties"

		public Point Point(long Index)
		{
			return mPt[Convert.ToInt32(Index)];
		}
		
		public void SetPoint( long Index, Point Value )
		{
			mPt[Convert.ToInt32(Index)] = Value;
		}

		public Point[] Points
		{
			get
			{
				return mPt;
			}
		}
		
		/// <summary>
		/// Returns 0 rather than throwing when the points were cleared.
		/// </summary>
		public long PointCount
		{
			get
			{
				if (mPt != null)
				{
					return mPt.Length;
				}
				return 0;
			}
		}
		
		public Color Color
		{
			get
			{
				return mColor;
			}
			set
			{
				mColor = value;
			}
		}

        public int Width
        {
            get
            {
                return mWidth;
            }
            set
            {
                mWidth = value;
            }
        }
		
		protected PortNode.NodeConnectState mConnected;
		public PortNode.NodeConnectState ConnectState
		{
			get
			{
				return mConnected;
			}
			set
			{
				mConnected = value;
			}
		}

        /// <summary>
        /// Returns the rounded bounding box of the polyline, or an empty rectangle when there are
        /// fewer than two points.
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                GraphicsPath gpBounds = new GraphicsPath();
                RectangleF rcfBounds = RectangleF.Empty;

                if (mPt != null && mPt.Length > 1)
                {
                    gpBounds.AddLines(mPt);
                    rcfBounds = gpBounds.GetBounds();
                }
                gpBounds.Dispose();
                return Rectangle.Round(rcfBounds);
            }
        }

		protected OutputPortNode mOutNode;

		public InputPortNode InNode
		{
			get
			{
				return mInNode;
			}
		}

		protected InputPortNode mInNode;
		public OutputPortNode OutNode
		{
			get
			{
				return mOutNode;
			}
		}

		#endregion

		#region "Functions/Subroutines"
		
		/// <summary>
		/// Inserts Pt at Index and shifts later points right; -1 appends. For example, [A,B,C] with
		/// Index 1 becomes [A,P,B,C]: the array grows to 4, C moves to slot 3, B to slot 2, and P
		/// goes into slot 1.
		/// </summary>
		public void AddPoint( Point Pt, int Index )
		{
			long length;

			if ( mPt != null )
			{
				length = mPt.Length;
			}
			else
			{
				length = 0;
			}

            Array.Resize(ref mPt, Convert.ToInt32(length) + 1);

			if ( Index == -1 )
			{
				Index = Convert.ToInt32(length);
			}

            for (long i = length; i >= Index + 1; i--)
            {
                mPt[Convert.ToInt32(i)] = mPt[Convert.ToInt32(i - 1)];
            }

			mPt[Index] = Pt;
		}

		public void AddPoint( int X, int Y, int Index )
		{
			AddPoint( new Point( X, Y ), Index );
		}

		/// <summary>
		/// A wire is stranded when it is not connected, or when its first point is not at the input
		/// node's connect point, or its last point is not at the output node's. A node's position
		/// is its parent block's location plus the node's ConnectPoint offset.
		/// </summary>
		public bool IsStranded()
		{
			Point ptOut, ptIn;
			
			if ( mConnected != PortNode.NodeConnectState.NoConnect )
			{
				ptOut = new Point( mOutNode.ParentBlock.Location.X + mOutNode.ConnectPoint.X, mOutNode.ParentBlock.Location.Y + mOutNode.ConnectPoint.Y );
				ptIn = new Point( mInNode.ParentBlock.Location.X + mInNode.ConnectPoint.X, mInNode.ParentBlock.Location.Y + mInNode.ConnectPoint.Y );
				if ( !mPt[0].Equals( ptIn ) || ! mPt[mPt.Length - 1].Equals( ptOut ) )
				{
					return true;
				}
				else
					return false;
			}
			else
				return true;
		}

		/// <summary>
		/// Moves the whole polyline by the distance between mPt[0] and the input node, so the shape
		/// is kept. It returns true only if the last point then also lands on the output node. An
		/// unconnected wire is left unchanged and returns false.
		/// </summary>
		public bool ShiftToNodes()
		{
			if ( mConnected != PortNode.NodeConnectState.NoConnect )
			{
				Point ptIn = new Point( mInNode.ParentBlock.Location.X + mInNode.ConnectPoint.X, mInNode.ParentBlock.Location.Y + mInNode.ConnectPoint.Y );
				if ( !mPt[0].Equals( ptIn ) )
				{
					Offset( new Point( ptIn.X - mPt[0].X, ptIn.Y - mPt[0].Y ) );
				}
				return !IsStranded();
			}
			return false;
		}

		public void Offset( Point PtOffset )
		{
            Offset(PtOffset.X, PtOffset.Y);
		}

        /// <summary>
        /// Point is a struct, so the offset is applied through the array element itself, which
        /// changes the stored point.
        /// </summary>
        public void Offset(int dx, int dy)
        {
            if ( mPt != null )
            {
                for (int i = 0; i <= mPt.Length - 1; i++)
                {
                    mPt[i].Offset(dx, dy);
                }
            }
        }

		public void SetPoints( Point[] Pts )
		{
			mPt = Pts;
		}
		
		/// <summary>
		/// Stores the same array reference as w, so later changes to one wire's points through
		/// SetPoint or Offset also show in the other.
		/// </summary>
		public void SetPoints( Wire w )
		{
			mPt = w.Points;
		}
		
		/// <summary>
		/// Shifts the points after Index left by one, then shrinks the array by one.
		/// </summary>
		public void RemovePoint( int Index )
		{
		    if ( mPt != null )
            {
				long upperbound = mPt.Length - 1;
				for ( long i = Index; i <= upperbound - 1; i++ )
				{
					mPt[Convert.ToInt32(i)] = mPt[Convert.ToInt32(i + 1)];
				}
                Array.Resize(ref mPt, Convert.ToInt32(upperbound));
            }
        }

        public void ClearPoints()
        {
            mPt = null;
        }

		/// <summary>
		/// Draws in layers: the selection halo underneath, then the state marks, then a light grey
		/// shadow offset by (1,1), and finally the wire in its own colour.
		/// </summary>
		public void Draw( System.Drawing.Graphics GrObj )
		{
			Pen obPen;
			GraphicsPath gpWire = new GraphicsPath();
			
			if ( mPt != null && mPt.Length > 1 )
			{
				gpWire.AddLines( mPt );
                
                if (mSelected)
                {
                    obPen = new Pen(mSelectColor, mWidth + 4);
                    obPen.LineJoin = LineJoin.Bevel;
                    GrObj.DrawPath(obPen, gpWire);
                    obPen.Dispose();
                }

				// An invalid connection puts a red X of ±4 pixels on each interior vertex. A
				// two-point wire gets one X at the midpoint of its segment.
				if ( mConnected == PortNode.NodeConnectState.ConnectInvalid )
				{
					obPen = new Pen( Color.Red, 2 );
					obPen.Width = 2;

					if ( mPt.Length > 2 )
					{
						for ( long i = 1; i <= mPt.Length - 2; i++ )
						{
							GrObj.DrawLine( obPen, mPt[Convert.ToInt32(i)].X - 4, mPt[Convert.ToInt32(i)].Y - 4, mPt[Convert.ToInt32(i)].X + 4, mPt[Convert.ToInt32(i)].Y + 4 );
							GrObj.DrawLine( obPen, mPt[Convert.ToInt32(i)].X - 4, mPt[Convert.ToInt32(i)].Y + 4, mPt[Convert.ToInt32(i)].X + 4, mPt[Convert.ToInt32(i)].Y - 4 );
						}
					}
					else if ( mPt.Length == 2 )
					{
						Point ptIntersect = new Point(Convert.ToInt32((mPt[0].X + mPt[1].X) / 2), Convert.ToInt32((mPt[0].Y + mPt[1].Y) / 2));
						GrObj.DrawLine( obPen, ptIntersect.X - 4, ptIntersect.Y - 4, ptIntersect.X + 4, ptIntersect.Y + 4 );
						GrObj.DrawLine( obPen, ptIntersect.X - 4, ptIntersect.Y + 4, ptIntersect.X + 4, ptIntersect.Y - 4 );
						ptIntersect = System.Drawing.Point.Empty;
					}
					obPen.Dispose();
				}
				else if ( mConnected == PortNode.NodeConnectState.ConnectDataNotReady )
				{
					SolidBrush obBrush = new SolidBrush( mColor );
					Font obFont = new Font( "Arial", 8 );
					if ( mPt.Length > 2 )
					{
						for ( long i = 1; i <= mPt.Length - 2; i++ )
						{
							GrObj.DrawString( "?", obFont, obBrush, mPt[Convert.ToInt32(i)].X + 4, mPt[Convert.ToInt32(i)].Y - 16 );
						}
					}
					else if ( mPt.Length == 2 )
					{
						Point ptIntersect = new Point(Convert.ToInt32((mPt[0].X + mPt[1].X) / 2), Convert.ToInt32((mPt[0].Y + mPt[1].Y) / 2));
						GrObj.DrawString( "?", obFont, obBrush, ptIntersect.X, ptIntersect.Y - 16 );
						ptIntersect = System.Drawing.Point.Empty;
					}
					obBrush.Dispose();
					obFont.Dispose();
				}

				obPen = new Pen( Color.LightGray, mWidth );
				obPen.LineJoin = LineJoin.Bevel;
				// The same pen draws the shadow first and is then recoloured for the main stroke.
				// ResetTransform clears the whole transform of GrObj, not only this translation.
				GrObj.TranslateTransform( 1, 1 );
				GrObj.DrawPath( obPen, gpWire );
				obPen.Color = mColor;
				GrObj.ResetTransform();
				GrObj.DrawPath( obPen, gpWire );
                obPen.Dispose();
                gpWire.Dispose();
            }
        }

		public bool Contains( Point Pt )
		{
			return Contains( Pt.X, Pt.Y );
		}

		/// <summary>
		/// Each segment is tested against its bounding box grown by 4 pixels on every side. For
		/// (10,10)-(50,10) the box is (6,6,48,8), so (30,13) hits and (30,14) does not.
		/// </summary>
		public bool Contains( int X, int Y )
		{
			if ( mPt != null && mPt.Length > 1 )
			{
				Rectangle rcTest;
				int left, right, top, bottom;

				for ( long i = 0; i <= mPt.Length - 2; i++ )
				{

					left = Math.Min( mPt[Convert.ToInt32(i)].X, mPt[Convert.ToInt32(i + 1)].X );
					right = Math.Max( mPt[Convert.ToInt32(i)].X, mPt[Convert.ToInt32(i + 1)].X );
					top = Math.Min( mPt[Convert.ToInt32(i)].Y, mPt[Convert.ToInt32(i + 1)].Y );
					bottom = Math.Max( mPt[Convert.ToInt32(i)].Y, mPt[Convert.ToInt32(i + 1)].Y );

					rcTest = new Rectangle( left - 4, top - 4, right - left + 8, bottom - top + 8 );

					if ( rcTest.Contains( X, Y ) )
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Sets only the node references; ConnectState has to be set separately.
		/// </summary>
		internal void Connect( InputPortNode InNode, OutputPortNode OutNode )
		{
			mInNode = InNode;
			mOutNode = OutNode;
		}

		/// <summary>
		/// Clears both nodes and resets the state to NoConnect, which makes IsStranded return true.
		/// </summary>
		internal void Disconnect()
		{
			mInNode = null;
			mOutNode = null;
			mConnected = PortNode.NodeConnectState.NoConnect;
		}

		#endregion

		#region "Destructors"

		~Wire()
		{
			Disconnect();
			mPt = null;
		}

		#endregion

		/// <summary>
		/// Reads the Points/Count value, then elements Point_0 to Point_(Count-1), each with X and
		/// Y. Val takes the leading number of the text and Int floors it. The points are appended
		/// to any that already exist. On any exception it returns false, and points added before
		/// the failure stay.
		/// </summary>
		public bool LoadConfig( XmlDocument xmlConfig, XmlElement xmlElem )
		{
			XmlElement xmlPoints, xmlPt;
			long iPtCount;

			try
			{
				xmlPoints = ( XmlElement ) xmlElem["Points"];

				iPtCount = Convert.ToInt64( Microsoft.VisualBasic.Conversion.Int( Microsoft.VisualBasic.Conversion.Val( xmlPoints["Count"].FirstChild.Value ) ) );

				for ( int i = 0; i <= Convert.ToInt32( iPtCount - 1 ); i++ )
				{
					xmlPt = ( XmlElement ) xmlPoints["Point_" + i.ToString()];
				
					AddPoint( new Point( Convert.ToInt32( Microsoft.VisualBasic.Conversion.Int( Microsoft.VisualBasic.Conversion.Val( xmlPt["X"].FirstChild.Value ) ) ), 
						Convert.ToInt32( Microsoft.VisualBasic.Conversion.Int( Microsoft.VisualBasic.Conversion.Val( xmlPt["Y"].FirstChild.Value ) ) ) ),
						-1 );
				}
				return true;
			}
			catch ( Exception )
			{
				return false;
			}
		}

		/// <summary>
		/// Writes the same Points/Count/Point_i/X/Y layout that LoadConfig reads.
		/// </summary>
		public bool SaveConfig( XmlDocument xmlConfig, XmlElement xmlElem )
		{
			XmlElement xmlPoints, xmlPt;
			int iPtCount;

			xmlPoints = ( XmlElement ) xmlElem.AppendChild( xmlConfig.CreateElement( "Points" ) );
			iPtCount = mPt.Length;

			xmlPoints.AppendChild( xmlConfig.CreateElement( "Count" ) ).AppendChild( xmlConfig.CreateTextNode( mPt.Length.ToString() ) );
			for ( int i = 0; i <= iPtCount - 1; i++ )
			{
				xmlPt = ( XmlElement ) xmlPoints.AppendChild( xmlConfig.CreateElement( "Point_" + i.ToString() ) );
				xmlPt.AppendChild( xmlConfig.CreateElement( "X" ) ).AppendChild( xmlConfig.CreateTextNode( mPt[i].X.ToString() ) );
				xmlPt.AppendChild( xmlConfig.CreateElement( "Y" ) ).AppendChild( xmlConfig.CreateTextNode( mPt[i].Y.ToString() ) );
			}

			return true;
		}

        #region ISelectableObject Members

        public bool Selected
        {
            get { return mSelected; }
        }

        /// <summary>
        /// SelectChanging is raised first with cancellable arguments. If a handler sets Cancel, the
        /// state stays as it was and SelectChanged is not raised. Setting the current value again
        /// raises nothing.
        /// </summary>
        public void SetSelectState(bool Value)
        {
            SelectCancelEventArgs selectCancelEventArgs;

            if ( mSelected != Value )
            {
                selectCancelEventArgs = new SelectCancelEventArgs( Value, false );
			    OnSelectChanging( selectCancelEventArgs );
			    if ( ! selectCancelEventArgs.Cancel )
			    {
                    mSelected = Value;
                    OnSelectChanged(selectCancelEventArgs);
                }
            }
        }

		protected virtual void OnSelectChanged( SelectEventArgs e )
		{
			if ( SelectChanged != null )
			{
				SelectChanged( this, e );
			}
		}

		protected virtual void OnSelectChanging( SelectCancelEventArgs e )
		{
			if ( SelectChanging != null )
			{
				SelectChanging( this, e );
			}
		}

        private Color mSelectColor;
        public Color SelectColor
        {
            get
            {
                return mSelectColor;
            }
            set
            {
                mSelectColor = value;
            }
        }

        public bool DrawOutline(Graphics Gr)
        {
            return false;
        }

        public bool DrawsOutline
        {
            get
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// When ExcludeNodePoints is true, the first and last segments are skipped, so the parts
        /// next to the nodes are not tested. For a two-point wire this makes the loop empty.
        /// </summary>
        public bool IntersectsWith( Rectangle Rect, bool ExcludeNodePoints )
        {
            Point ptStart, ptEnd;
            double m, b;
            int x;
            int startidx, endidx;

            if ( ExcludeNodePoints )
            {
                startidx = 1;
                endidx = mPt.Length - 3;
            }
            else
            {
                startidx = 0;
                endidx = mPt.Length - 2;
            }

            for ( long i = startidx; i <= endidx; i++ )
            {
                ptStart = mPt[Convert.ToInt32( i )];
                ptEnd = mPt[Convert.ToInt32( i + 1 )];

                // Does the rectangle contain one of the wire's points
                if ( Rect.Contains( ptStart ) || Rect.Contains( ptEnd ) )
                {
                    return true;
                }

                // Segments that are neither horizontal nor vertical use y = mx + b. For
                // (0,0)-(10,10), m is 1 and b is 0, so a rectangle at (4,2,3,3) hits because y at
                // its left edge x=4 is 4, which lies between 2 and 5.
                if ( ptStart.X != ptEnd.X && ptStart.Y != ptEnd.Y )
                {
                    // Wire is diagonal - Calculate equation y = mx+b
                    m = ( double )( ptEnd.Y - ptStart.Y ) / ( ptEnd.X - ptStart.X );
                    b = ptStart.Y - m * ptStart.X;

                    // Does the line pass through the rectangle
                    // Check top and bottom
                    if ( Rect.Left >= Math.Min( ptStart.X, ptEnd.X ) && Rect.Left <= Math.Max( ptStart.X, ptEnd.X ) )
                    {
                        // x here holds the y value of the line where it crosses the rectangle's
                        // left edge, and it is compared with Top and Bottom.
                        x = Convert.ToInt32( Math.Round( m * Rect.Left + b ) );
                        if ( x >= Rect.Top && x <= Rect.Bottom )
                        {
                            return true;
                        }
                    }
                    // Check top and bottom
                    if ( Rect.Right >= Math.Min( ptStart.X, ptEnd.X ) && Rect.Right <= Math.Max( ptStart.X, ptEnd.X ) )
                    {
                        x = Convert.ToInt32( Math.Round( m * Rect.Right + b ) );
                        if ( x >= Rect.Top && x <= Rect.Bottom )
                        {
                            return true;
                        }
                    }
                    if ( Rect.Top >= Math.Min( ptStart.Y, ptEnd.Y ) && Rect.Top <= Math.Max( ptStart.Y, ptEnd.Y ) )
                    {
                        // Inverts the line equation to get the x value where it crosses the top
                        // edge. m is nonzero in this branch because the Y values differ.
                        x = Convert.ToInt32( Math.Round( ( Rect.Top - b ) / m ) );
                        if ( x >= Rect.Left && x <= Rect.Right )
                        {
                            return true;
                        }
                    }

                    if ( Rect.Bottom >= Math.Min( ptStart.Y, ptEnd.Y ) && Rect.Bottom <= Math.Max( ptStart.Y, ptEnd.Y ) )
                    {
                        x = Convert.ToInt32( Math.Round( ( Rect.Bottom - b ) / m ) );
                        if ( x >= Rect.Left && x <= Rect.Right )
                        {
                            return true;
                        }
                    }
                }
                else if ( ptStart.X != ptEnd.X && Rect.Top <= ptStart.Y && Rect.Bottom >= ptStart.Y )
                {
                    if ( Rect.Left >= Math.Min( ptStart.X, ptEnd.X ) && Rect.Left <= Math.Max( ptStart.X, ptEnd.X ) )
                    {
                        return true;
                    }
                    if ( Rect.Right >= Math.Min( ptStart.X, ptEnd.X ) && Rect.Right <= Math.Max( ptStart.X, ptEnd.X ) )
                    {
                        return true;
                    }
                }
                else if ( ptStart.Y != ptEnd.Y && Rect.Left <= ptStart.X && Rect.Right >= ptStart.X )
                {
                    if ( Rect.Top >= Math.Min( ptStart.Y, ptEnd.Y ) && Rect.Top <= Math.Max( ptStart.Y, ptEnd.Y ) )
                    {
                        return true;
                    }
                    if ( Rect.Bottom >= Math.Min( ptStart.Y, ptEnd.Y ) && Rect.Bottom <= Math.Max( ptStart.Y, ptEnd.Y ) )
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool IntersectsWith( Rectangle Rect )
        {
            return IntersectsWith( Rect, false );
        }
	}

	/// <summary>
	/// Event data that carries the Wire a wire event refers to.
	/// </summary>
	public class WireEventArgs : EventArgs
	{
		Wire mWire;

		public WireEventArgs( Wire value )
		{
			mWire = value;
		}

		public Wire Wire
		{
			get
			{
				return mWire;
			}
		}
	}
}
