/*
 * Base type for the data carried along a wire, which subclasses extend. It keeps a data-ready flag
 * and raises DataReadyChanged only when that flag really changes. DataChanged can be muted with
 * ThrowDataChangedEvent, and DataReset clears the ready flag before its handlers run. Cloning and
 * the Python object accessors go through protected virtual hooks that return empty defaults here,
 * and the security level starts as Unclassified.
 */
using System;
using System.Drawing;
using DataTypes;
using RALDAREN;

namespace BaseBlockControls
{
    public class WireData : ICloneable, IPythonObjectProvider, IToolTipable, ISecurityLevelUser
	{

		protected bool mbDataReady;

		protected Color mColor;

		public WireData()
		{
			mColor = Color.Black;
            _securityLevel = DataSecurityLevel.Unclassified;
		}

		public delegate void DataChangedEventHandler( object Sender, EventArgs e );

		public delegate void DataReadyChangedEventHandler( object Sender, EventArgs e );

		public delegate void DataResetEventHandler( object Sender, EventArgs e );

		public event DataChangedEventHandler DataChanged;

		public event DataReadyChangedEventHandler DataReadyChanged;

		public event DataResetEventHandler DataReset;

		#region "Properties"

		public bool DataReady
		{
			get
			{
				return mbDataReady;
			}
		}

		/// <summary>
		/// While false, OnDataChanged raises nothing, so NotifyDataChange and ForceDataChangedEvent
		/// are both muted.
		/// </summary>
		private bool mbThrowDataChangedEvent = true;
		public virtual bool ThrowDataChangedEvent
		{
			get
			{
				return mbThrowDataChangedEvent;
			}
			set
			{
				mbThrowDataChangedEvent = value;
			}
		}
		
		public Color WireColor
		{
			get
			{
				return mColor;
			}
		}

		#endregion

        #region IToolTipable Members

        public virtual string getToolTip()
        {
            return null;
        }

        #endregion

        #region "Functions/Subroutines"

		protected void NotifyDataChange()
		{
			OnDataChanged( new EventArgs() );
		}

		public void ForceDataChangedEvent()
		{
			OnDataChanged( new EventArgs() );
		}

		public void Reset()
		{
			OnDataReset( new EventArgs() );
		}

		/// <summary>
		/// Raises DataReadyChanged only on a real change, so setting the same value twice raises it
		/// once.
		/// </summary>
		public void SetDataReady( bool Value )
		{
			if ( mbDataReady != Value )
			{
				mbDataReady = Value;
				OnDataReadyChanged( new EventArgs() );
			}
		}

		protected virtual void OnDataChanged( EventArgs e )
		{
			if ( mbThrowDataChangedEvent && DataChanged != null )
			{
				DataChanged( this, e );
			}
		}

		protected virtual void OnDataReadyChanged( EventArgs e )
		{
			if ( DataReadyChanged != null )
			{
				DataReadyChanged( this, e );
			}
		}

		/// <summary>
		/// Sets the ready flag to false directly, without going through SetDataReady, so
		/// DataReadyChanged is not raised on a reset.
		/// </summary>
		protected virtual void OnDataReset( EventArgs e )
		{
			mbDataReady = false;
			if ( DataReset != null )
			{
				DataReset( this, e );
			}
		}

		#endregion

        #region ICloneable Members

        /// <summary>
        /// The parameterless Clone asks for a non-shallow copy.
        /// </summary>
        public object Clone()
        {
            return CreateNewCopy(false);
        }

        public object Clone(bool shallow)
        {
            return CreateNewCopy(shallow);
        }

        /// <summary>
        /// Subclasses override this to create their own type and copy their state.
        /// </summary>
        protected virtual WireData CreateNewCopy( bool shallow )
		{
			return new WireData();
		}

		/// <summary>
		/// Copies only the ready flag; subclasses add their own fields.
		/// </summary>
		protected virtual void CopyTo( WireData Value, bool shallow )
		{
			Value.mbDataReady = mbDataReady;
		}
        #endregion

        #region IPythonObjectProvider Members

        /// <summary>
        /// The public accessors pass through to the virtual hooks, which by default report no
        /// objects, return null and ignore writes.
        /// </summary>
        public int ObjectCount
        {
            get
            {
                return GetPythonObjectCount();
            }
        }

        public IPythonObject PythonObject(int Index)
        {
            return GetPythonObject(Index);
        }

        public void PythonObject(int Index, IPythonObject Value)
        {
            SetPythonObject(Index, Value);
        }

        #endregion

        #region Virtual IPythonObjectProvider Members

        protected virtual int GetPythonObjectCount()
        {
            return 0;
        }

        protected virtual IPythonObject GetPythonObject(int Index)
        {
            return null;
        }

        protected virtual void SetPythonObject(int Index, IPythonObject obj)
        { 
        }

        #endregion

        # region ISecurityLevelUser Members


        private DataSecurityLevel _securityLevel;
        public DataSecurityLevel SecurityLevel
        {
            get
            {
                return _securityLevel;
            }
            set
            {
                _securityLevel = value;
            }
        }

        #endregion
    }
}
