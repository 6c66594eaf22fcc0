namespace CoreScanner
{
	using System;
	using System.Collections;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Events of _ICoreScannerEvents as .NET events; the runtime serves them through
	/// _ICoreScannerEvents_EventProvider.
	/// </summary>
	[ComEventInterface(typeof(_ICoreScannerEvents), typeof(_ICoreScannerEvents_EventProvider))]
	[ComVisible(false)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public interface _ICoreScannerEvents_Event
	{
		event _ICoreScannerEvents_ImageEventEventHandler ImageEvent;
		event _ICoreScannerEvents_VideoEventEventHandler VideoEvent;
		event _ICoreScannerEvents_BarcodeEventEventHandler BarcodeEvent;
		event _ICoreScannerEvents_PNPEventEventHandler PNPEvent;
		event _ICoreScannerEvents_CommandResponseEventEventHandler CommandResponseEvent;
		event _ICoreScannerEvents_ScanRMDEventEventHandler ScanRMDEvent;
		event _ICoreScannerEvents_IOEventEventHandler IOEvent;
		event _ICoreScannerEvents_ScannerNotificationEventEventHandler ScannerNotificationEvent;
		event _ICoreScannerEvents_BinaryDataEventEventHandler BinaryDataEvent;
		event _ICoreScannerEvents_ParameterBarcodeEventHandler ParameterBarcode;
	}

	/// <summary>
	/// This is the COM sink object handed to Advise. The event source calls these methods, and each
	/// call is passed on to at most one managed delegate.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _ICoreScannerEvents_SinkHelper : _ICoreScannerEvents
	{
		/// <summary>
		/// Exactly one of these delegate fields is set per helper, by the matching add method. The
		/// others stay null, so calls for other event kinds are ignored.
		/// </summary>
		public _ICoreScannerEvents_ImageEventEventHandler m_ImageEventDelegate = null;
		public _ICoreScannerEvents_VideoEventEventHandler m_VideoEventDelegate = null;
		public _ICoreScannerEvents_BarcodeEventEventHandler m_BarcodeEventDelegate = null;
		public _ICoreScannerEvents_PNPEventEventHandler m_PNPEventDelegate = null;
		public _ICoreScannerEvents_CommandResponseEventEventHandler m_CommandResponseEventDelegate = null;
		public _ICoreScannerEvents_ScanRMDEventEventHandler m_ScanRMDEventDelegate = null;
		public _ICoreScannerEvents_IOEventEventHandler m_IOEventDelegate = null;
		public _ICoreScannerEvents_ScannerNotificationEventEventHandler m_ScannerNotificationEventDelegate = null;
		public _ICoreScannerEvents_BinaryDataEventEventHandler m_BinaryDataEventDelegate = null;
		public _ICoreScannerEvents_ParameterBarcodeEventHandler m_ParameterBarcodeDelegate = null;
		/// <summary>
		/// This is the cookie returned by Advise. Unadvise needs it to disconnect this helper
		/// alone.
		/// </summary>
		public int m_dwCookie = 0;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ImageEvent(short eventType, int scanData, short encType, ref object pImage, ref string scanDataLabel)
		{
			// With no delegate set, the event is dropped quietly and the ref arguments go back
			// unchanged.
			if (this.m_ImageEventDelegate != null)
				this.m_ImageEventDelegate(eventType,scanData,encType,ref pImage,ref scanDataLabel);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void VideoEvent(short eventType, int numFrames, ref object pVideo, ref string scanDataLabel)
		{
			// The ref arguments are passed straight through, so a handler that assigns them sends
			// the new values back to the caller.
			if (this.m_VideoEventDelegate != null)
				this.m_VideoEventDelegate(eventType,numFrames,ref pVideo,ref scanDataLabel);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BarcodeEvent(short eventType, ref string pscanData)
		{
			// The scan data string is passed by ref, so a handler's change to it reaches the
			// caller.
			if (this.m_BarcodeEventDelegate != null)
				this.m_BarcodeEventDelegate(eventType,ref pscanData);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PNPEvent(short eventType, ref string pPnpData)
		{
			// The delegate is null here when the helper was registered for a different event kind.
			if (this.m_PNPEventDelegate != null)
				this.m_PNPEventDelegate(eventType,ref pPnpData);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CommandResponseEvent(short status, ref string pResData)
		{
			// The status and the response text are forwarded unchanged to the handler.
			if (this.m_CommandResponseEventDelegate != null)
				this.m_CommandResponseEventDelegate(status,ref pResData);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ScanRMDEvent(short result, ref string scanData)
		{
			// A null delegate means this helper was not created by add_ScanRMDEvent, and the call
			// does nothing.
			if (this.m_ScanRMDEventDelegate != null)
				this.m_ScanRMDEventDelegate(result,ref scanData);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void IOEvent(short scannerID, byte msgType)
		{
			// These arguments are passed by value, so nothing a handler does reaches the caller.
			if (this.m_IOEventDelegate != null)
				this.m_IOEventDelegate(scannerID,msgType);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ScannerNotificationEvent(short scannerID, ref string pEventInfo)
		{
			// The scanner ID is forwarded as received, and pEventInfo by ref.
			if (this.m_ScannerNotificationEventDelegate != null)
				this.m_ScannerNotificationEventDelegate(scannerID,ref pEventInfo);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BinaryDataEvent(short eventType, int scanData, short encType, ref object pImage, ref string scanDataLabel)
		{
			// This has the same signature as ImageEvent but is routed to its own delegate field.
			if (this.m_BinaryDataEventDelegate != null)
				this.m_BinaryDataEventDelegate(eventType,scanData,encType,ref pImage,ref scanDataLabel);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ParameterBarcode(short eventType, int scanData, short encType, ref object pImage, ref string scanDataLabel)
		{
			// This has the same signature as ImageEvent but is routed to the ParameterBarcode
			// delegate field.
			if (this.m_ParameterBarcodeDelegate != null)
				this.m_ParameterBarcodeDelegate(eventType,scanData,encType,ref pImage,ref scanDataLabel);
		}

		/// <summary>
		/// The constructor is internal, so helpers are created only inside this assembly, by the
		/// add methods.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal _ICoreScannerEvents_SinkHelper()
		{
		}
	}

	internal sealed partial class _ICoreScannerEvents_EventProvider : _ICoreScannerEvents_Event, IDisposable
	{
		// IConnectionPointContainer interface of the control 
		private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
		// Collection of event sink helpers
		private ArrayList m_aEventSinkHelpers;
		// IConnectionPoint that is being used to add and remove event sinking methods
		private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

		// Function initializes m_ConnectionPointContainer and m_ConnectionPoint variables
		// The function queries for IConnectionPointContainer, finds the IConnectionPoint 
		// that works for the events this ActiveX control supports and remembers it.
		// This function is called by all event sinking methods in this class.
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Init()
		{
			// Find connection point for the events we support
			System.Runtime.InteropServices.ComTypes.IConnectionPoint cp = null;
			// This is the interface ID of the event interface whose connection point is looked up.
			// The bytes follow the layout expected by the Guid(byte[]) constructor.
			Guid IID__ICoreScannerEvents = new Guid(new byte[] { 0x8b, 0x3d, 0x1e, 0x98, 0x56, 0xc7, 0x95, 0x41, 0xa7, 0x02, 0xf1, 0x98, 0x96, 0x50, 0x31, 0xc6 });
			// If the container has no connection point for this ID, the call fails. No sink is
			// created, and m_ConnectionPoint stays null, so the next add calls Init again.
			m_ConnectionPointContainer.FindConnectionPoint(ref IID__ICoreScannerEvents, out cp);
			// Init runs only when m_ConnectionPoint is null. It also replaces the helper list, so
			// it must not run while helpers are still registered.
			m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)cp;
			// Create an arraylist for event delegates.
			m_aEventSinkHelpers = new ArrayList();
		}


		// Event sinking method.
		// Function initializes event callback delegate and sets up a sink to listen for events.
		// The client uses this method to set event callback function.
		// Note that this function can be called more than once in case there are more than one callbacks required.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void add_ImageEvent(_ICoreScannerEvents_ImageEventEventHandler eventSink)
		{
			// The same pattern applies to each add method. It finds the connection point if
			// needed, advises a fresh helper, stores the cookie and delegate, and records the
			// helper in the list.
			try
			{
				// All add and remove calls lock on this provider. The helper list and the
				// connection point therefore change under one lock, and the add, remove and reset
				// steps of different callers do not interleave.
				System.Threading.Monitor.Enter(this);
				// If necessary, do initialization
				if (m_ConnectionPoint == null)
				{
					// After the last sink is removed, this runs again and finds a new connection
					// point on the same container.
					Init();
				}
				// Create new sink helper
				_ICoreScannerEvents_SinkHelper pSinkHelper = new _ICoreScannerEvents_SinkHelper();

				// Advise object of our interest in it's events.
				// Client sink object wrapper (pSinkHelper) is doing real sinking.
				// We pass interface pointer IUnknown for unmanaged __ICoreScannerEvents (managed __ICoreScannerEvents_SinkHelper)
				// If the object supports this interface (it does) m_dwCookie will be non-zero
				int dwCookie = 0;
				// Every add, even of the same delegate, makes its own helper and its own Advise
				// cookie. The cookie links this helper to this one subscription.
				m_ConnectionPoint.Advise(pSinkHelper, out dwCookie);
				// Remember cookie and event delegate
				pSinkHelper.m_dwCookie = dwCookie;
				// Advise has already connected the helper, so an event that arrives before this
				// assignment finds the delegate null and is dropped.
				pSinkHelper.m_ImageEventDelegate = eventSink;

				// Remember sink helper
				m_aEventSinkHelpers.Add(pSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Helper function removes the sink we setup in Advise
		// Function searches through the list of event sinking objects to find the one 
		// that has the same address of event callback function as the unhook callback function does. 
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void remove_ImageEvent(_ICoreScannerEvents_ImageEventEventHandler eventSink)
		{
			// The same pattern applies to each remove method. It matches by delegate equality,
			// which means the same target and the same method, and undoes only that one
			// subscription.
			try
			{
				// This takes the same lock as the add methods. A remove cannot see a list that an
				// add is still filling, or a connection point that Init is still setting.
				System.Threading.Monitor.Enter(this);
				// This is null before the first add and again after the last remove. In both cases
				// the call does nothing and no exception is raised.
				if (m_aEventSinkHelpers != null)
				{
					int nSinkHelpers = m_aEventSinkHelpers.Count;
					// The count is read once before the loop. This is safe only because the loop
					// breaks right after RemoveAt, so the shifted indices and the stale count are
					// never used.
					for (int nIndex = 0; nIndex < nSinkHelpers; nIndex++)
					{
						_ICoreScannerEvents_SinkHelper pSinkHelper;

						pSinkHelper = ((_ICoreScannerEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]));
						// A helper carries exactly one delegate, so helpers made for other event
						// kinds have this field null and are skipped here.
						if (pSinkHelper.m_ImageEventDelegate != null)
							if (pSinkHelper.m_ImageEventDelegate.Equals(eventSink))
							{
								// Found matching delegate. Remove it from the arraylist.
								m_aEventSinkHelpers.RemoveAt(nIndex);
								// Unsink the connection that corresponds to this delegate
								m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
								// If there are no more sinks we have to dereference connection point
								// and release it to make sure the object on the other end isn't holding 
								// us too tightly.
								if (nSinkHelpers == 1)
								{
									// A count of 1 means the list is now empty. The connection
									// point is released and both fields are cleared together, so
									// the next add sees a null connection point and calls Init
									// again, which rebuilds both.
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									// Init creates the list only when it also sets the connection
									// point. Add relies on this, because it calls
									// m_aEventSinkHelpers.Add without its own null check.
									m_aEventSinkHelpers = null;
								}
								// Only the first matching helper is removed. A delegate added
								// twice has two helpers and two cookies, so it must be removed
								// twice to stop both callbacks.
								break;
							}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Event sinking method.
		// Function initializes event callback delegate and sets up a sink to listen for events.
		// The client uses this method to set event callback function.
		// Note that this function can be called more than once in case there are more than one callbacks required.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void add_VideoEvent(_ICoreScannerEvents_VideoEventEventHandler eventSink)
		{
			// Video subscriptions go through the same connection point as every other kind. A
			// single Init serves them all.
			try
			{
				System.Threading.Monitor.Enter(this);
				// If necessary, do initialization
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				// Create new sink helper
				_ICoreScannerEvents_SinkHelper pSinkHelper = new _ICoreScannerEvents_SinkHelper();

				// Advise object of our interest in it's events.
				// Client sink object wrapper (pSinkHelper) is doing real sinking.
				// We pass interface pointer IUnknown for unmanaged __ICoreScannerEvents (managed __ICoreScannerEvents_SinkHelper)
				// If the object supports this interface (it does) m_dwCookie will be non-zero
				int dwCookie = 0;
				m_ConnectionPoint.Advise(pSinkHelper, out dwCookie);
				// Remember cookie and event delegate
				pSinkHelper.m_dwCookie = dwCookie;
				pSinkHelper.m_VideoEventDelegate = eventSink;

				// Remember sink helper
				m_aEventSinkHelpers.Add(pSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Helper function removes the sink we setup in Advise
		// Function searches through the list of event sinking objects to find the one 
		// that has the same address of event callback function as the unhook callback function does. 
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void remove_VideoEvent(_ICoreScannerEvents_VideoEventEventHandler eventSink)
		{
			// Removing a video handler can release the shared connection point when it was the
			// last helper of any kind.
			try
			{
				System.Threading.Monitor.Enter(this);
				if (m_aEventSinkHelpers != null)
				{
					int nSinkHelpers = m_aEventSinkHelpers.Count;
					for (int nIndex = 0; nIndex < nSinkHelpers; nIndex++)
					{
						_ICoreScannerEvents_SinkHelper pSinkHelper;

						pSinkHelper = ((_ICoreScannerEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]));
						if (pSinkHelper.m_VideoEventDelegate != null)
							if (pSinkHelper.m_VideoEventDelegate.Equals(eventSink))
							{
								// Found matching delegate. Remove it from the arraylist.
								m_aEventSinkHelpers.RemoveAt(nIndex);
								// Unsink the connection that corresponds to this delegate
								m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
								// If there are no more sinks we have to dereference connection point
								// and release it to make sure the object on the other end isn't holding 
								// us too tightly.
								if (nSinkHelpers == 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Event sinking method.
		// Function initializes event callback delegate and sets up a sink to listen for events.
		// The client uses this method to set event callback function.
		// Note that this function can be called more than once in case there are more than one callbacks required.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void add_BarcodeEvent(_ICoreScannerEvents_BarcodeEventEventHandler eventSink)
		{
			// Each barcode handler gets its own helper and cookie, so handlers are called in
			// separate sink calls rather than as one combined delegate.
			try
			{
				System.Threading.Monitor.Enter(this);
				// If necessary, do initialization
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				// Create new sink helper
				_ICoreScannerEvents_SinkHelper pSinkHelper = new _ICoreScannerEvents_SinkHelper();

				// Advise object of our interest in it's events.
				// Client sink object wrapper (pSinkHelper) is doing real sinking.
				// We pass interface pointer IUnknown for unmanaged __ICoreScannerEvents (managed __ICoreScannerEvents_SinkHelper)
				// If the object supports this interface (it does) m_dwCookie will be non-zero
				int dwCookie = 0;
				m_ConnectionPoint.Advise(pSinkHelper, out dwCookie);
				// Remember cookie and event delegate
				pSinkHelper.m_dwCookie = dwCookie;
				pSinkHelper.m_BarcodeEventDelegate = eventSink;

				// Remember sink helper
				m_aEventSinkHelpers.Add(pSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Helper function removes the sink we setup in Advise
		// Function searches through the list of event sinking objects to find the one 
		// that has the same address of event callback function as the unhook callback function does. 
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void remove_BarcodeEvent(_ICoreScannerEvents_BarcodeEventEventHandler eventSink)
		{
			// A barcode handler that was never added, or was already removed, matches nothing and
			// leaves the state as it is.
			try
			{
				System.Threading.Monitor.Enter(this);
				if (m_aEventSinkHelpers != null)
				{
					int nSinkHelpers = m_aEventSinkHelpers.Count;
					for (int nIndex = 0; nIndex < nSinkHelpers; nIndex++)
					{
						_ICoreScannerEvents_SinkHelper pSinkHelper;

						pSinkHelper = ((_ICoreScannerEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]));
						if (pSinkHelper.m_BarcodeEventDelegate != null)
							if (pSinkHelper.m_BarcodeEventDelegate.Equals(eventSink))
							{
								// Found matching delegate. Remove it from the arraylist.
								m_aEventSinkHelpers.RemoveAt(nIndex);
								// Unsink the connection that corresponds to this delegate
								m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
								// If there are no more sinks we have to dereference connection point
								// and release it to make sure the object on the other end isn't holding 
								// us too tightly.
								if (nSinkHelpers == 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Event sinking method.
		// Function initializes event callback delegate and sets up a sink to listen for events.
		// The client uses this method to set event callback function.
		// Note that this function can be called more than once in case there are more than one callbacks required.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void add_PNPEvent(_ICoreScannerEvents_PNPEventEventHandler eventSink)
		{
			// Plug-and-play handlers share the lock, the list and the connection point with all
			// other event kinds.
			try
			{
				System.Threading.Monitor.Enter(this);
				// If necessary, do initialization
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				// Create new sink helper
				_ICoreScannerEvents_SinkHelper pSinkHelper = new _ICoreScannerEvents_SinkHelper();

				// Advise object of our interest in it's events.
				// Client sink object wrapper (pSinkHelper) is doing real sinking.
				// We pass interface pointer IUnknown for unmanaged __ICoreScannerEvents (managed __ICoreScannerEvents_SinkHelper)
				// If the object supports this interface (it does) m_dwCookie will be non-zero
				int dwCookie = 0;
				m_ConnectionPoint.Advise(pSinkHelper, out dwCookie);
				// Remember cookie and event delegate
				pSinkHelper.m_dwCookie = dwCookie;
				pSinkHelper.m_PNPEventDelegate = eventSink;

				// Remember sink helper
				m_aEventSinkHelpers.Add(pSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Helper function removes the sink we setup in Advise
		// Function searches through the list of event sinking objects to find the one 
		// that has the same address of event callback function as the unhook callback function does. 
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void remove_PNPEvent(_ICoreScannerEvents_PNPEventEventHandler eventSink)
		{
			// The final count check covers helpers of all kinds, not only plug-and-play ones.
			try
			{
				System.Threading.Monitor.Enter(this);
				if (m_aEventSinkHelpers != null)
				{
					int nSinkHelpers = m_aEventSinkHelpers.Count;
					for (int nIndex = 0; nIndex < nSinkHelpers; nIndex++)
					{
						_ICoreScannerEvents_SinkHelper pSinkHelper;

						pSinkHelper = ((_ICoreScannerEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]));
						if (pSinkHelper.m_PNPEventDelegate != null)
							if (pSinkHelper.m_PNPEventDelegate.Equals(eventSink))
							{
								// Found matching delegate. Remove it from the arraylist.
								m_aEventSinkHelpers.RemoveAt(nIndex);
								// Unsink the connection that corresponds to this delegate
								m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
								// If there are no more sinks we have to dereference connection point
								// and release it to make sure the object on the other end isn't holding 
								// us too tightly.
								if (nSinkHelpers == 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Event sinking method.
		// Function initializes event callback delegate and sets up a sink to listen for events.
		// The client uses this method to set event callback function.
		// Note that this function can be called more than once in case there are more than one callbacks required.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void add_CommandResponseEvent(_ICoreScannerEvents_CommandResponseEventEventHandler eventSink)
		{
			// Each command response handler is tied to a separate Advise cookie.
			try
			{
				System.Threading.Monitor.Enter(this);
				// If necessary, do initialization
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				// Create new sink helper
				_ICoreScannerEvents_SinkHelper pSinkHelper = new _ICoreScannerEvents_SinkHelper();

				// Advise object of our interest in it's events.
				// Client sink object wrapper (pSinkHelper) is doing real sinking.
				// We pass interface pointer IUnknown for unmanaged __ICoreScannerEvents (managed __ICoreScannerEvents_SinkHelper)
				// If the object supports this interface (it does) m_dwCookie will be non-zero
				int dwCookie = 0;
				m_ConnectionPoint.Advise(pSinkHelper, out dwCookie);
				// Remember cookie and event delegate
				pSinkHelper.m_dwCookie = dwCookie;
				pSinkHelper.m_CommandResponseEventDelegate = eventSink;

				// Remember sink helper
				m_aEventSinkHelpers.Add(pSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Helper function removes the sink we setup in Advise
		// Function searches through the list of event sinking objects to find the one 
		// that has the same address of event callback function as the unhook callback function does. 
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void remove_CommandResponseEvent(_ICoreScannerEvents_CommandResponseEventEventHandler eventSink)
		{
			// A match is found only for the delegate instance that equals the one added. A new
			// delegate for the same method on the same target also compares equal.
			try
			{
				System.Threading.Monitor.Enter(this);
				if (m_aEventSinkHelpers != null)
				{
					int nSinkHelpers = m_aEventSinkHelpers.Count;
					for (int nIndex = 0; nIndex < nSinkHelpers; nIndex++)
					{
						_ICoreScannerEvents_SinkHelper pSinkHelper;

						pSinkHelper = ((_ICoreScannerEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]));
						if (pSinkHelper.m_CommandResponseEventDelegate != null)
							if (pSinkHelper.m_CommandResponseEventDelegate.Equals(eventSink))
							{
								// Found matching delegate. Remove it from the arraylist.
								m_aEventSinkHelpers.RemoveAt(nIndex);
								// Unsink the connection that corresponds to this delegate
								m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
								// If there are no more sinks we have to dereference connection point
								// and release it to make sure the object on the other end isn't holding 
								// us too tightly.
								if (nSinkHelpers == 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Event sinking method.
		// Function initializes event callback delegate and sets up a sink to listen for events.
		// The client uses this method to set event callback function.
		// Note that this function can be called more than once in case there are more than one callbacks required.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void add_ScanRMDEvent(_ICoreScannerEvents_ScanRMDEventEventHandler eventSink)
		{
			// This follows the same pattern as the other add methods. Only the ScanRMD delegate
			// field is set.
			try
			{
				System.Threading.Monitor.Enter(this);
				// If necessary, do initialization
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				// Create new sink helper
				_ICoreScannerEvents_SinkHelper pSinkHelper = new _ICoreScannerEvents_SinkHelper();

				// Advise object of our interest in it's events.
				// Client sink object wrapper (pSinkHelper) is doing real sinking.
				// We pass interface pointer IUnknown for unmanaged __ICoreScannerEvents (managed __ICoreScannerEvents_SinkHelper)
				// If the object supports this interface (it does) m_dwCookie will be non-zero
				int dwCookie = 0;
				m_ConnectionPoint.Advise(pSinkHelper, out dwCookie);
				// Remember cookie and event delegate
				pSinkHelper.m_dwCookie = dwCookie;
				pSinkHelper.m_ScanRMDEventDelegate = eventSink;

				// Remember sink helper
				m_aEventSinkHelpers.Add(pSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Helper function removes the sink we setup in Advise
		// Function searches through the list of event sinking objects to find the one 
		// that has the same address of event callback function as the unhook callback function does. 
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void remove_ScanRMDEvent(_ICoreScannerEvents_ScanRMDEventEventHandler eventSink)
		{
			// This follows the same pattern as the other remove methods, matching on the ScanRMD
			// delegate field.
			try
			{
				System.Threading.Monitor.Enter(this);
				if (m_aEventSinkHelpers != null)
				{
					int nSinkHelpers = m_aEventSinkHelpers.Count;
					for (int nIndex = 0; nIndex < nSinkHelpers; nIndex++)
					{
						_ICoreScannerEvents_SinkHelper pSinkHelper;

						pSinkHelper = ((_ICoreScannerEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]));
						if (pSinkHelper.m_ScanRMDEventDelegate != null)
							if (pSinkHelper.m_ScanRMDEventDelegate.Equals(eventSink))
							{
								// Found matching delegate. Remove it from the arraylist.
								m_aEventSinkHelpers.RemoveAt(nIndex);
								// Unsink the connection that corresponds to this delegate
								m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
								// If there are no more sinks we have to dereference connection point
								// and release it to make sure the object on the other end isn't holding 
								// us too tightly.
								if (nSinkHelpers == 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Event sinking method.
		// Function initializes event callback delegate and sets up a sink to listen for events.
		// The client uses this method to set event callback function.
		// Note that this function can be called more than once in case there are more than one callbacks required.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void add_IOEvent(_ICoreScannerEvents_IOEventEventHandler eventSink)
		{
			// This follows the same pattern as the other add methods. Only the IO delegate field
			// is set.
			try
			{
				System.Threading.Monitor.Enter(this);
				// If necessary, do initialization
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				// Create new sink helper
				_ICoreScannerEvents_SinkHelper pSinkHelper = new _ICoreScannerEvents_SinkHelper();

				// Advise object of our interest in it's events.
				// Client sink object wrapper (pSinkHelper) is doing real sinking.
				// We pass interface pointer IUnknown for unmanaged __ICoreScannerEvents (managed __ICoreScannerEvents_SinkHelper)
				// If the object supports this interface (it does) m_dwCookie will be non-zero
				int dwCookie = 0;
				m_ConnectionPoint.Advise(pSinkHelper, out dwCookie);
				// Remember cookie and event delegate
				pSinkHelper.m_dwCookie = dwCookie;
				pSinkHelper.m_IOEventDelegate = eventSink;

				// Remember sink helper
				m_aEventSinkHelpers.Add(pSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Helper function removes the sink we setup in Advise
		// Function searches through the list of event sinking objects to find the one 
		// that has the same address of event callback function as the unhook callback function does. 
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void remove_IOEvent(_ICoreScannerEvents_IOEventEventHandler eventSink)
		{
			// This follows the same pattern as the other remove methods, matching on the IO
			// delegate field.
			try
			{
				System.Threading.Monitor.Enter(this);
				if (m_aEventSinkHelpers != null)
				{
					int nSinkHelpers = m_aEventSinkHelpers.Count;
					for (int nIndex = 0; nIndex < nSinkHelpers; nIndex++)
					{
						_ICoreScannerEvents_SinkHelper pSinkHelper;

						pSinkHelper = ((_ICoreScannerEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]));
						if (pSinkHelper.m_IOEventDelegate != null)
							if (pSinkHelper.m_IOEventDelegate.Equals(eventSink))
							{
								// Found matching delegate. Remove it from the arraylist.
								m_aEventSinkHelpers.RemoveAt(nIndex);
								// Unsink the connection that corresponds to this delegate
								m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
								// If there are no more sinks we have to dereference connection point
								// and release it to make sure the object on the other end isn't holding 
								// us too tightly.
								if (nSinkHelpers == 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Event sinking method.
		// Function initializes event callback delegate and sets up a sink to listen for events.
		// The client uses this method to set event callback function.
		// Note that this function can be called more than once in case there are more than one callbacks required.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void add_ScannerNotificationEvent(_ICoreScannerEvents_ScannerNotificationEventEventHandler eventSink)
		{
			// This follows the same pattern as the other add methods. Only the notification
			// delegate field is set.
			try
			{
				System.Threading.Monitor.Enter(this);
				// If necessary, do initialization
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				// Create new sink helper
				_ICoreScannerEvents_SinkHelper pSinkHelper = new _ICoreScannerEvents_SinkHelper();

				// Advise object of our interest in it's events.
				// Client sink object wrapper (pSinkHelper) is doing real sinking.
				// We pass interface pointer IUnknown for unmanaged __ICoreScannerEvents (managed __ICoreScannerEvents_SinkHelper)
				// If the object supports this interface (it does) m_dwCookie will be non-zero
				int dwCookie = 0;
				m_ConnectionPoint.Advise(pSinkHelper, out dwCookie);
				// Remember cookie and event delegate
				pSinkHelper.m_dwCookie = dwCookie;
				pSinkHelper.m_ScannerNotificationEventDelegate = eventSink;

				// Remember sink helper
				m_aEventSinkHelpers.Add(pSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Helper function removes the sink we setup in Advise
		// Function searches through the list of event sinking objects to find the one 
		// that has the same address of event callback function as the unhook callback function does. 
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void remove_ScannerNotificationEvent(_ICoreScannerEvents_ScannerNotificationEventEventHandler eventSink)
		{
			// This follows the same pattern as the other remove methods, matching on the
			// notification delegate field.
			try
			{
				System.Threading.Monitor.Enter(this);
				if (m_aEventSinkHelpers != null)
				{
					int nSinkHelpers = m_aEventSinkHelpers.Count;
					for (int nIndex = 0; nIndex < nSinkHelpers; nIndex++)
					{
						_ICoreScannerEvents_SinkHelper pSinkHelper;

						pSinkHelper = ((_ICoreScannerEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]));
						if (pSinkHelper.m_ScannerNotificationEventDelegate != null)
							if (pSinkHelper.m_ScannerNotificationEventDelegate.Equals(eventSink))
							{
								// Found matching delegate. Remove it from the arraylist.
								m_aEventSinkHelpers.RemoveAt(nIndex);
								// Unsink the connection that corresponds to this delegate
								m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
								// If there are no more sinks we have to dereference connection point
								// and release it to make sure the object on the other end isn't holding 
								// us too tightly.
								if (nSinkHelpers == 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Event sinking method.
		// Function initializes event callback delegate and sets up a sink to listen for events.
		// The client uses this method to set event callback function.
		// Note that this function can be called more than once in case there are more than one callbacks required.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void add_BinaryDataEvent(_ICoreScannerEvents_BinaryDataEventEventHandler eventSink)
		{
			// This follows the same pattern as the other add methods. Only the binary data
			// delegate field is set.
			try
			{
				System.Threading.Monitor.Enter(this);
				// If necessary, do initialization
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				// Create new sink helper
				_ICoreScannerEvents_SinkHelper pSinkHelper = new _ICoreScannerEvents_SinkHelper();

				// Advise object of our interest in it's events.
				// Client sink object wrapper (pSinkHelper) is doing real sinking.
				// We pass interface pointer IUnknown for unmanaged __ICoreScannerEvents (managed __ICoreScannerEvents_SinkHelper)
				// If the object supports this interface (it does) m_dwCookie will be non-zero
				int dwCookie = 0;
				m_ConnectionPoint.Advise(pSinkHelper, out dwCookie);
				// Remember cookie and event delegate
				pSinkHelper.m_dwCookie = dwCookie;
				pSinkHelper.m_BinaryDataEventDelegate = eventSink;

				// Remember sink helper
				m_aEventSinkHelpers.Add(pSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Helper function removes the sink we setup in Advise
		// Function searches through the list of event sinking objects to find the one 
		// that has the same address of event callback function as the unhook callback function does. 
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void remove_BinaryDataEvent(_ICoreScannerEvents_BinaryDataEventEventHandler eventSink)
		{
			// This follows the same pattern as the other remove methods, matching on the binary
			// data delegate field.
			try
			{
				System.Threading.Monitor.Enter(this);
				if (m_aEventSinkHelpers != null)
				{
					int nSinkHelpers = m_aEventSinkHelpers.Count;
					for (int nIndex = 0; nIndex < nSinkHelpers; nIndex++)
					{
						_ICoreScannerEvents_SinkHelper pSinkHelper;

						pSinkHelper = ((_ICoreScannerEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]));
						if (pSinkHelper.m_BinaryDataEventDelegate != null)
							if (pSinkHelper.m_BinaryDataEventDelegate.Equals(eventSink))
							{
								// Found matching delegate. Remove it from the arraylist.
								m_aEventSinkHelpers.RemoveAt(nIndex);
								// Unsink the connection that corresponds to this delegate
								m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
								// If there are no more sinks we have to dereference connection point
								// and release it to make sure the object on the other end isn't holding 
								// us too tightly.
								if (nSinkHelpers == 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Event sinking method.
		// Function initializes event callback delegate and sets up a sink to listen for events.
		// The client uses this method to set event callback function.
		// Note that this function can be called more than once in case there are more than one callbacks required.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void add_ParameterBarcode(_ICoreScannerEvents_ParameterBarcodeEventHandler eventSink)
		{
			// This follows the same pattern as the other add methods. Only the ParameterBarcode
			// delegate field is set.
			try
			{
				System.Threading.Monitor.Enter(this);
				// If necessary, do initialization
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				// Create new sink helper
				_ICoreScannerEvents_SinkHelper pSinkHelper = new _ICoreScannerEvents_SinkHelper();

				// Advise object of our interest in it's events.
				// Client sink object wrapper (pSinkHelper) is doing real sinking.
				// We pass interface pointer IUnknown for unmanaged __ICoreScannerEvents (managed __ICoreScannerEvents_SinkHelper)
				// If the object supports this interface (it does) m_dwCookie will be non-zero
				int dwCookie = 0;
				m_ConnectionPoint.Advise(pSinkHelper, out dwCookie);
				// Remember cookie and event delegate
				pSinkHelper.m_dwCookie = dwCookie;
				pSinkHelper.m_ParameterBarcodeDelegate = eventSink;

				// Remember sink helper
				m_aEventSinkHelpers.Add(pSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Helper function removes the sink we setup in Advise
		// Function searches through the list of event sinking objects to find the one 
		// that has the same address of event callback function as the unhook callback function does. 
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void remove_ParameterBarcode(_ICoreScannerEvents_ParameterBarcodeEventHandler eventSink)
		{
			// This follows the same pattern as the other remove methods, matching on the
			// ParameterBarcode delegate field.
			try
			{
				System.Threading.Monitor.Enter(this);
				if (m_aEventSinkHelpers != null)
				{
					int nSinkHelpers = m_aEventSinkHelpers.Count;
					for (int nIndex = 0; nIndex < nSinkHelpers; nIndex++)
					{
						_ICoreScannerEvents_SinkHelper pSinkHelper;

						pSinkHelper = ((_ICoreScannerEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]));
						if (pSinkHelper.m_ParameterBarcodeDelegate != null)
							if (pSinkHelper.m_ParameterBarcodeDelegate.Equals(eventSink))
							{
								// Found matching delegate. Remove it from the arraylist.
								m_aEventSinkHelpers.RemoveAt(nIndex);
								// Unsink the connection that corresponds to this delegate
								m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
								// If there are no more sinks we have to dereference connection point
								// and release it to make sure the object on the other end isn't holding 
								// us too tightly.
								if (nSinkHelpers == 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// This stores the container only. The connection point is looked up lazily by the first
		/// add, so building a provider does not contact the event source.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public _ICoreScannerEvents_EventProvider(System.Object connectionPointContainer)
		{
			// Remember the connection point container
			m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(connectionPointContainer);
		}

		/// <summary>
		/// Dispose runs the cleanup once: the sinks are unadvised and the connection point released.
		/// It then suppresses finalization of the provider.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Finalize is a plain cleanup method in another part of this partial class, since C#
			// lets no destructor be called directly.
			Finalize();
			GC.SuppressFinalize(this);
		}
	}
}
