/*
 * Bridges the interface's eight events to the provider's add_ and remove_ methods and closes
 * everything in Finalize. Finalize works under the same lock as those methods, unadvises each
 * helper by its cookie, releases the shared connection point, and resets both fields so a later
 * subscription starts over through Init.
 */
using System.Runtime.InteropServices;

namespace BlockGraphCtls
{
	/// <summary>
	/// The rest of the event provider: the source interface's events, each routed to its add_/remove_
	/// method, and the Finalize that Dispose calls to unadvise every sink still connected.
	/// </summary>
	internal sealed partial class __RALDARENGraph_EventProvider
	{
		/// <summary>
		/// Each accessor forwards the handler unchanged, so += and -= through the interface follow
		/// the add_ and remove_ rules, such as one handler subscribed twice making two connections.
		/// </summary>
		event __RALDARENGraph_FrameClickEventHandler __RALDARENGraph_Event.FrameClick { add { add_FrameClick(value); } remove { remove_FrameClick(value); } }
		event __RALDARENGraph_FrameMouseDownEventHandler __RALDARENGraph_Event.FrameMouseDown { add { add_FrameMouseDown(value); } remove { remove_FrameMouseDown(value); } }
		event __RALDARENGraph_FrameMouseMoveEventHandler __RALDARENGraph_Event.FrameMouseMove { add { add_FrameMouseMove(value); } remove { remove_FrameMouseMove(value); } }
		event __RALDARENGraph_FrameMouseUpEventHandler __RALDARENGraph_Event.FrameMouseUp { add { add_FrameMouseUp(value); } remove { remove_FrameMouseUp(value); } }
		event __RALDARENGraph_InsideClickEventHandler __RALDARENGraph_Event.InsideClick { add { add_InsideClick(value); } remove { remove_InsideClick(value); } }
		event __RALDARENGraph_InsideMouseDownEventHandler __RALDARENGraph_Event.InsideMouseDown { add { add_InsideMouseDown(value); } remove { remove_InsideMouseDown(value); } }
		event __RALDARENGraph_InsideMouseMoveEventHandler __RALDARENGraph_Event.InsideMouseMove { add { add_InsideMouseMove(value); } remove { remove_InsideMouseMove(value); } }
		event __RALDARENGraph_InsideMouseUpEventHandler __RALDARENGraph_Event.InsideMouseUp { add { add_InsideMouseUp(value); } remove { remove_InsideMouseUp(value); } }

#pragma warning disable 465 // Dispose calls this Finalize by name, as in the generated provider
		public void Finalize()
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				// With no live subscription the connection point is null, so a second call does
				// nothing.
				if (m_ConnectionPoint != null)
				{
					foreach (__RALDARENGraph_SinkHelper helper in m_aEventSinkHelpers)
						m_ConnectionPoint.Unadvise(helper.m_dwCookie);
					// Release comes after the loop, because every Unadvise still needs the
					// connection point.
					Marshal.ReleaseComObject(m_ConnectionPoint);
					m_ConnectionPoint = null;
					m_aEventSinkHelpers = null;
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
	}
}
