/*
 * Relays events raised by the COM graph control to managed delegates. Each __RALDARENGraph method
 * checks its matching public delegate field and calls it only when one is assigned; otherwise the
 * event is dropped. The mouse events pass their four by-ref arguments straight through. The fields
 * are public so that outside code can assign handlers and keep m_dwCookie.
 */
namespace BlockGraphCtls
{
	using System.Runtime.InteropServices;
	/// <summary>
	/// Implements the event source interface so the COM control can call back into managed code;
	/// with no class interface generated, only the __RALDARENGraph methods are exposed to the control.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class __RALDARENGraph_SinkHelper : __RALDARENGraph
	{
		/// <summary>
		/// Every delegate starts null and the cookie starts at 0, so all events are ignored until a
		/// handler is assigned.
		/// </summary>
		internal __RALDARENGraph_SinkHelper() : base()
		{
			m_dwCookie = 0;
			m_InsideMouseUpDelegate = null;
			m_InsideMouseMoveDelegate = null;
			m_InsideMouseDownDelegate = null;
			m_InsideClickDelegate = null;
			m_FrameMouseUpDelegate = null;
			m_FrameMouseMoveDelegate = null;
			m_FrameMouseDownDelegate = null;
			m_FrameClickDelegate = null;
		}


		public __RALDARENGraph_InsideMouseUpEventHandler m_InsideMouseUpDelegate;
		public __RALDARENGraph_InsideMouseMoveEventHandler m_InsideMouseMoveDelegate;
		public __RALDARENGraph_InsideMouseDownEventHandler m_InsideMouseDownDelegate;
		public __RALDARENGraph_InsideClickEventHandler m_InsideClickDelegate;
		public __RALDARENGraph_FrameMouseUpEventHandler m_FrameMouseUpDelegate;
		public __RALDARENGraph_FrameMouseMoveEventHandler m_FrameMouseMoveDelegate;
		public __RALDARENGraph_FrameMouseDownEventHandler m_FrameMouseDownDelegate;
		public __RALDARENGraph_FrameClickEventHandler m_FrameClickDelegate;
		/// <summary>
		/// Starts at 0; nothing in this class reads or changes it.
		/// </summary>
		public int m_dwCookie;

		/// <summary>
		/// The arguments go on by ref, so values a handler writes land back in these parameters.
		/// </summary>
		public void InsideMouseUp(ref short a, ref short b, ref double c, ref double d)
		{
			// With no delegate assigned the event is skipped instead of throwing a null reference
			// error.
			if (m_InsideMouseUpDelegate != null)
				m_InsideMouseUpDelegate(ref a, ref b, ref c, ref d);
		}

		public void InsideMouseMove(ref short a, ref short b, ref double c, ref double d)
		{
			if (m_InsideMouseMoveDelegate != null)
				m_InsideMouseMoveDelegate(ref a, ref b, ref c, ref d);
		}

		public void InsideMouseDown(ref short a, ref short b, ref double c, ref double d)
		{
			if (m_InsideMouseDownDelegate != null)
				m_InsideMouseDownDelegate(ref a, ref b, ref c, ref d);
		}

		/// <summary>
		/// Click events carry no arguments, unlike the mouse up, move and down events.
		/// </summary>
		public void InsideClick()
		{
			if (m_InsideClickDelegate != null)
				m_InsideClickDelegate();
		}
		public void FrameMouseUp(ref short a, ref short b, ref double c, ref double d)
		{
			if (m_FrameMouseUpDelegate != null)
				m_FrameMouseUpDelegate(ref a, ref b, ref c, ref d);
		}

		public void FrameMouseMove(ref short a, ref short b, ref double c, ref double d)
		{
			if (m_FrameMouseMoveDelegate != null)
				m_FrameMouseMoveDelegate(ref a, ref b, ref c, ref d);
		}

		public void FrameMouseDown(ref short a, ref short b, ref double c, ref double d)
		{
			if (m_FrameMouseDownDelegate != null)
				m_FrameMouseDownDelegate(ref a, ref b, ref c, ref d);
		}

		public void FrameClick()
		{
			if (m_FrameClickDelegate != null)
				m_FrameClickDelegate();
		}

	}
}
