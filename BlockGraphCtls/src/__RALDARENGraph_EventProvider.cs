/*
 * Bridges a COM connection point to .NET handlers for eight events, four Inside and four Frame
 * mouse and click events. The constructor stores a connection point container, and the first add_
 * call runs Init, which looks up one connection point by a fixed GUID and creates the helper list.
 * Each add_ call makes a new sink helper, advises it, stores its cookie and one delegate, and
 * appends it to the shared list. Each remove_ call unadvises the first helper holding an equal
 * delegate of its kind; when that was the last helper it releases the connection point and drops
 * the list, so a later add_ starts over. Every add_ and remove_ locks on the instance, so they
 * never interleave.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace BlockGraphCtls
{
	internal	sealed	partial class __RALDARENGraph_EventProvider: __RALDARENGraph_Event, System.IDisposable
	{
		/// <summary>
		/// Looks up the connection point through the container stored by the constructor, passing
		/// by ref a GUID built from the fixed 16-byte array. It also replaces the helper list with
		/// a new empty one, which is why callers run it only while m_ConnectionPoint is null.
		/// </summary>
		private void  Init()
		{
			UCOMIConnectionPoint tmp = null;
			System.Guid guid = new System.Guid(new byte[]{0x01, 0xbe, 0xf7, 0x47, 0x7b, 0x71, 0xba, 0x4d, 0xaa, 0x25, 0xb1, 0x29, 0x8a, 0x86, 0x81, 0x29});
			m_ConnectionPointContainer.FindConnectionPoint(ref guid, out tmp);
			// If the lookup throws, this assignment is skipped and m_ConnectionPoint stays null,
			// so the next add_ call tries Init again.
			m_ConnectionPoint = (UCOMIConnectionPoint) tmp;
			// The list exists only while a connection point is held; the remove_ methods treat a
			// null list as empty.
			m_aEventSinkHelpers = new ArrayList();
		}

		/// <summary>
		/// Each call gets its own sink helper and its own Advise cookie. Adding the same handler
		/// twice gives two advised helpers, and each one needs its own remove_ call.
		/// </summary>
		public void  add_InsideMouseUp(__RALDARENGraph_InsideMouseUpEventHandler handler)
		{
			// Enter comes before try so that the finally block calls Exit only when the lock is
			// held. All add_ and remove_ methods lock this same object.
			System.Threading.Monitor.Enter(this);
			try
			{
				// Null on the first subscription, and null again after the last remove_ released
				// the connection point.
				if (m_ConnectionPoint == null)
				{
					//Request an IconnectionPoint instance 
					Init() ;
				}
				__RALDARENGraph_SinkHelper helper = new __RALDARENGraph_SinkHelper() ;
				int cookie = 0 ;
				// Advise runs before the helper is stored, so if it throws the list is left
				// unchanged.
				m_ConnectionPoint.Advise(helper, out cookie) ;
				//keep the cookie so that we can unadvise later
				helper.m_dwCookie = cookie ;
				// A helper carries only this one delegate. Its other delegate fields stay null,
				// which is how the remove_ methods for other events skip it.
				helper.m_InsideMouseUpDelegate = handler ;
				m_aEventSinkHelpers.Add(helper) ;
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes at most one helper per call: the first whose InsideMouseUp delegate equals
		/// handler. A handler that was never added, or a call made with no helpers, does nothing.
		/// </summary>
		public void  remove_InsideMouseUp(__RALDARENGraph_InsideMouseUpEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				// The list is null before the first add_ and after the last remove_, so null
				// counts as zero helpers and the loop is skipped.
				int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				//loop through the SinkHelpers we have created
				int i = 0;
				if (0 < count)
					do 
					{
						__RALDARENGraph_SinkHelper helper = (__RALDARENGraph_SinkHelper) m_aEventSinkHelpers[i];
						// Delegate Equals compares target and method, so a new delegate for the
						// same method on the same object matches the stored one.
						if (helper.m_InsideMouseUpDelegate != null && (helper.m_InsideMouseUpDelegate.Equals(handler))!= false)
						{
							// Removing by index inside the loop is safe here only because break
							// ends the loop right after it, before any shifted index is read.
							m_aEventSinkHelpers.RemoveAt(i) ;
							// The cookie saved by add_ tells the source which sink to stop
							// calling.
							m_ConnectionPoint.Unadvise(helper.m_dwCookie) ;
							//if this is the last one then Close the connection
							if (System.Convert.ToBoolean(!System.Convert.ToBoolean(count - 1)))
							{
								// count is the size before RemoveAt, so this runs only when count
								// was 1. For count 1, count - 1 is 0, ToBoolean gives false, and
								// the negation gives true. For count 3, it gives 2, then true,
								// then false, so the connection stays open.
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								// Resetting both fields makes the next add_ run Init, which gets a
								// fresh connection point and list.
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i++;
					}
					while(i < count);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Same steps as add_InsideMouseUp, but the handler goes into the InsideMouseMove slot of a
		/// new helper.
		/// </summary>
		public void  add_InsideMouseMove(__RALDARENGraph_InsideMouseMoveEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					//Request an IconnectionPoint instance 
					Init() ;
				}
				__RALDARENGraph_SinkHelper helper = new __RALDARENGraph_SinkHelper() ;
				int cookie = 0 ;
				m_ConnectionPoint.Advise(helper, out cookie) ;
				//keep the cookie so that we can unadvise later
				helper.m_dwCookie = cookie ;
				helper.m_InsideMouseMoveDelegate = handler ;
				m_aEventSinkHelpers.Add(helper) ;
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Only the InsideMouseMove slot is compared, so a helper made for another event never
		/// matches here.
		/// </summary>
		public void  remove_InsideMouseMove(__RALDARENGraph_InsideMouseMoveEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				//loop through the SinkHelpers we have created
				int i = 0;
				if (0 < count)
					do 
					{
						__RALDARENGraph_SinkHelper helper = (__RALDARENGraph_SinkHelper) m_aEventSinkHelpers[i];
						if (helper.m_InsideMouseMoveDelegate != null && (helper.m_InsideMouseMoveDelegate.Equals(handler))!= false)
						{
							m_aEventSinkHelpers.RemoveAt(i) ;
							m_ConnectionPoint.Unadvise(helper.m_dwCookie) ;
							//if this is the last one then Close the connection
							if (System.Convert.ToBoolean(!System.Convert.ToBoolean(count - 1)))
							{
								// Reached only when this was the sole helper left, because count
								// covers helpers for all eight events in the shared list.
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i++;
					}
					while(i < count);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Like the other add_ methods, each call advises a separate sink. Here the handler goes
		/// into the InsideMouseDown slot.
		/// </summary>
		public void  add_InsideMouseDown(__RALDARENGraph_InsideMouseDownEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					//Request an IconnectionPoint instance 
					Init() ;
				}
				__RALDARENGraph_SinkHelper helper = new __RALDARENGraph_SinkHelper() ;
				int cookie = 0 ;
				m_ConnectionPoint.Advise(helper, out cookie) ;
				//keep the cookie so that we can unadvise later
				helper.m_dwCookie = cookie ;
				helper.m_InsideMouseDownDelegate = handler ;
				m_aEventSinkHelpers.Add(helper) ;
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Matches on the InsideMouseDown slot and unadvises only the first equal handler it finds.
		/// </summary>
		public void  remove_InsideMouseDown(__RALDARENGraph_InsideMouseDownEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				//loop through the SinkHelpers we have created
				int i = 0;
				if (0 < count)
					do 
					{
						__RALDARENGraph_SinkHelper helper = (__RALDARENGraph_SinkHelper) m_aEventSinkHelpers[i];
						if (helper.m_InsideMouseDownDelegate != null && (helper.m_InsideMouseDownDelegate.Equals(handler))!= false)
						{
							m_aEventSinkHelpers.RemoveAt(i) ;
							m_ConnectionPoint.Unadvise(helper.m_dwCookie) ;
							//if this is the last one then Close the connection
							if (System.Convert.ToBoolean(!System.Convert.ToBoolean(count - 1)))
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i++;
					}
					while(i < count);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Stores the handler in the InsideClick slot of a newly advised helper, creating the
		/// connection point first if none is held.
		/// </summary>
		public void  add_InsideClick(__RALDARENGraph_InsideClickEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					//Request an IconnectionPoint instance 
					Init() ;
				}
				__RALDARENGraph_SinkHelper helper = new __RALDARENGraph_SinkHelper() ;
				int cookie = 0 ;
				m_ConnectionPoint.Advise(helper, out cookie) ;
				//keep the cookie so that we can unadvise later
				helper.m_dwCookie = cookie ;
				helper.m_InsideClickDelegate = handler ;
				m_aEventSinkHelpers.Add(helper) ;
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Scans helpers in the order they were added, so duplicate InsideClick handlers are
		/// removed oldest first.
		/// </summary>
		public void  remove_InsideClick(__RALDARENGraph_InsideClickEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				//loop through the SinkHelpers we have created
				int i = 0;
				if (0 < count)
					do 
					{
						__RALDARENGraph_SinkHelper helper = (__RALDARENGraph_SinkHelper) m_aEventSinkHelpers[i];
						if (helper.m_InsideClickDelegate != null && (helper.m_InsideClickDelegate.Equals(handler))!= false)
						{
							m_aEventSinkHelpers.RemoveAt(i) ;
							m_ConnectionPoint.Unadvise(helper.m_dwCookie) ;
							//if this is the last one then Close the connection
							if (System.Convert.ToBoolean(!System.Convert.ToBoolean(count - 1)))
							{
								// The connection point closes only after the last helper of any
								// kind is gone, not after the last InsideClick helper.
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i++;
					}
					while(i < count);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// First of the Frame events. It uses the same connection point and list as the Inside
		/// events, with the handler placed in the FrameMouseUp slot.
		/// </summary>
		public void  add_FrameMouseUp(__RALDARENGraph_FrameMouseUpEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					//Request an IconnectionPoint instance 
					Init() ;
				}
				__RALDARENGraph_SinkHelper helper = new __RALDARENGraph_SinkHelper() ;
				int cookie = 0 ;
				m_ConnectionPoint.Advise(helper, out cookie) ;
				//keep the cookie so that we can unadvise later
				helper.m_dwCookie = cookie ;
				helper.m_FrameMouseUpDelegate = handler ;
				m_aEventSinkHelpers.Add(helper) ;
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Unadvises the first helper whose FrameMouseUp delegate equals handler; helpers for other
		/// events are left in place.
		/// </summary>
		public void  remove_FrameMouseUp(__RALDARENGraph_FrameMouseUpEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				//loop through the SinkHelpers we have created
				int i = 0;
				if (0 < count)
					do 
					{
						__RALDARENGraph_SinkHelper helper = (__RALDARENGraph_SinkHelper) m_aEventSinkHelpers[i];
						if (helper.m_FrameMouseUpDelegate != null && (helper.m_FrameMouseUpDelegate.Equals(handler))!= false)
						{
							m_aEventSinkHelpers.RemoveAt(i) ;
							m_ConnectionPoint.Unadvise(helper.m_dwCookie) ;
							//if this is the last one then Close the connection
							if (System.Convert.ToBoolean(!System.Convert.ToBoolean(count - 1)))
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i++;
					}
					while(i < count);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Advises a new helper that holds only a FrameMouseMove delegate, and keeps its cookie for
		/// the matching remove_.
		/// </summary>
		public void  add_FrameMouseMove(__RALDARENGraph_FrameMouseMoveEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					//Request an IconnectionPoint instance 
					Init() ;
				}
				__RALDARENGraph_SinkHelper helper = new __RALDARENGraph_SinkHelper() ;
				int cookie = 0 ;
				m_ConnectionPoint.Advise(helper, out cookie) ;
				//keep the cookie so that we can unadvise later
				helper.m_dwCookie = cookie ;
				helper.m_FrameMouseMoveDelegate = handler ;
				m_aEventSinkHelpers.Add(helper) ;
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// A null or empty list means no subscriptions exist, and nothing is unadvised.
		/// </summary>
		public void  remove_FrameMouseMove(__RALDARENGraph_FrameMouseMoveEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				//loop through the SinkHelpers we have created
				int i = 0;
				if (0 < count)
					do 
					{
						__RALDARENGraph_SinkHelper helper = (__RALDARENGraph_SinkHelper) m_aEventSinkHelpers[i];
						if (helper.m_FrameMouseMoveDelegate != null && (helper.m_FrameMouseMoveDelegate.Equals(handler))!= false)
						{
							m_aEventSinkHelpers.RemoveAt(i) ;
							m_ConnectionPoint.Unadvise(helper.m_dwCookie) ;
							//if this is the last one then Close the connection
							if (System.Convert.ToBoolean(!System.Convert.ToBoolean(count - 1)))
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i++;
					}
					while(i < count);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Creates and advises a helper for FrameMouseDown. If Advise throws, nothing is added to
		/// the list.
		/// </summary>
		public void  add_FrameMouseDown(__RALDARENGraph_FrameMouseDownEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					//Request an IconnectionPoint instance 
					Init() ;
				}
				__RALDARENGraph_SinkHelper helper = new __RALDARENGraph_SinkHelper() ;
				int cookie = 0 ;
				m_ConnectionPoint.Advise(helper, out cookie) ;
				//keep the cookie so that we can unadvise later
				helper.m_dwCookie = cookie ;
				helper.m_FrameMouseDownDelegate = handler ;
				m_aEventSinkHelpers.Add(helper) ;
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes one FrameMouseDown helper per call, comparing by delegate equality.
		/// </summary>
		public void  remove_FrameMouseDown(__RALDARENGraph_FrameMouseDownEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				//loop through the SinkHelpers we have created
				int i = 0;
				if (0 < count)
					do 
					{
						__RALDARENGraph_SinkHelper helper = (__RALDARENGraph_SinkHelper) m_aEventSinkHelpers[i];
						if (helper.m_FrameMouseDownDelegate != null && (helper.m_FrameMouseDownDelegate.Equals(handler))!= false)
						{
							m_aEventSinkHelpers.RemoveAt(i) ;
							m_ConnectionPoint.Unadvise(helper.m_dwCookie) ;
							//if this is the last one then Close the connection
							if (System.Convert.ToBoolean(!System.Convert.ToBoolean(count - 1)))
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i++;
					}
					while(i < count);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Last of the eight add_ methods. It stores the handler in the FrameClick slot of a new
		/// helper.
		/// </summary>
		public void  add_FrameClick(__RALDARENGraph_FrameClickEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					//Request an IconnectionPoint instance 
					Init() ;
				}
				__RALDARENGraph_SinkHelper helper = new __RALDARENGraph_SinkHelper() ;
				int cookie = 0 ;
				m_ConnectionPoint.Advise(helper, out cookie) ;
				//keep the cookie so that we can unadvise later
				helper.m_dwCookie = cookie ;
				helper.m_FrameClickDelegate = handler ;
				m_aEventSinkHelpers.Add(helper) ;
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// If this removes the only remaining helper, the connection point is released and both
		/// fields are cleared.
		/// </summary>
		public void  remove_FrameClick(__RALDARENGraph_FrameClickEventHandler handler)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				//loop through the SinkHelpers we have created
				int i = 0;
				if (0 < count)
					do 
					{
						__RALDARENGraph_SinkHelper helper = (__RALDARENGraph_SinkHelper) m_aEventSinkHelpers[i];
						if (helper.m_FrameClickDelegate != null && (helper.m_FrameClickDelegate.Equals(handler))!= false)
						{
							m_aEventSinkHelpers.RemoveAt(i) ;
							m_ConnectionPoint.Unadvise(helper.m_dwCookie) ;
							//if this is the last one then Close the connection
							if (System.Convert.ToBoolean(!System.Convert.ToBoolean(count - 1)))
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i++;
					}
					while(i < count);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		#region "Constructor and Destructor"
		/// <summary>
		/// Stores the container only; no COM call is made until the first add_. The cast throws if
		/// container does not expose UCOMIConnectionPointContainer.
		/// </summary>
		public __RALDARENGraph_EventProvider(object container) : base()
		{
			m_ConnectionPointContainer = (UCOMIConnectionPointContainer) container;
		}
		#endregion

		#region "IDisposable implementation	"
		
		/// <summary>
		/// Runs the finalization logic directly, then tells the garbage collector not to run it
		/// again, so that cleanup happens once here.
		/// </summary>
		public void  Dispose()
		{
			this.Finalize();
			System.GC.SuppressFinalize(this);
		}
		#endregion
		#region "Private implementation stuff"
		/// <summary>
		/// Set once by the constructor and used by Init every time a connection point is needed.
		/// </summary>
		private UCOMIConnectionPointContainer m_ConnectionPointContainer;
		/// <summary>
		/// Shared by all eight events. It holds one sink helper per add_ call, in the order the
		/// calls were made.
		/// </summary>
		private System.Collections.ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// Null until the first add_ call, and null again after the last helper has been removed
		/// and the connection point released.
		/// </summary>
		UCOMIConnectionPoint m_ConnectionPoint;
		#endregion
	}
}
