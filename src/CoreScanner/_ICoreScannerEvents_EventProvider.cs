/*
 * Each explicit event of the event interface forwards its add and remove to the add_ or remove_
 * method of the same name. Finalize tears down the link to the driver: under a lock on the
 * instance, it unadvises each sink helper in m_aEventSinkHelpers by its cookie and releases the
 * connection point.
 */
namespace CoreScanner
{
	using System;
	using System.Runtime.InteropServices;

	internal sealed partial class _ICoreScannerEvents_EventProvider
	{
		/// <summary>
		/// Unadvises every sink helper and releases the connection point. Dispose calls it; it is a
		/// plain method, since C# lets no destructor be called directly.
		/// </summary>
#pragma warning disable CS0465
		private void Finalize()
#pragma warning restore CS0465
		{
			try
			{
				// The lock is taken on the instance itself, so this teardown cannot overlap other
				// code that locks the same object.
				System.Threading.Monitor.Enter(this);
				// finally sets the connection point to null, so a second call skips the whole
				// teardown.
				if (m_ConnectionPoint != null)
				{
					// The cookie each helper holds is the key under which the connection point
					// detaches it.
					foreach (_ICoreScannerEvents_SinkHelper pSinkHelper in m_aEventSinkHelpers)
						m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
					// The helper list is dropped only after every helper has been unadvised, and
					// the COM reference is released last.
					m_aEventSinkHelpers = null;
					Marshal.ReleaseComObject(m_ConnectionPoint);
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// It is cleared even when unadvising throws, so the instance counts as torn down
				// either way.
				m_ConnectionPoint = null;
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// These explicit implementations are reached only through the interface type, and each one
		/// routes to its add_ or remove_ method.
		/// </summary>
		event _ICoreScannerEvents_ImageEventEventHandler _ICoreScannerEvents_Event.ImageEvent
		{
			add { add_ImageEvent(value); }
			remove { remove_ImageEvent(value); }
		}

		event _ICoreScannerEvents_VideoEventEventHandler _ICoreScannerEvents_Event.VideoEvent
		{
			add { add_VideoEvent(value); }
			remove { remove_VideoEvent(value); }
		}

		event _ICoreScannerEvents_BarcodeEventEventHandler _ICoreScannerEvents_Event.BarcodeEvent
		{
			add { add_BarcodeEvent(value); }
			remove { remove_BarcodeEvent(value); }
		}

		event _ICoreScannerEvents_PNPEventEventHandler _ICoreScannerEvents_Event.PNPEvent
		{
			add { add_PNPEvent(value); }
			remove { remove_PNPEvent(value); }
		}

		event _ICoreScannerEvents_CommandResponseEventEventHandler _ICoreScannerEvents_Event.CommandResponseEvent
		{
			add { add_CommandResponseEvent(value); }
			remove { remove_CommandResponseEvent(value); }
		}

		event _ICoreScannerEvents_ScanRMDEventEventHandler _ICoreScannerEvents_Event.ScanRMDEvent
		{
			add { add_ScanRMDEvent(value); }
			remove { remove_ScanRMDEvent(value); }
		}

		event _ICoreScannerEvents_IOEventEventHandler _ICoreScannerEvents_Event.IOEvent
		{
			add { add_IOEvent(value); }
			remove { remove_IOEvent(value); }
		}

		event _ICoreScannerEvents_ScannerNotificationEventEventHandler _ICoreScannerEvents_Event.ScannerNotificationEvent
		{
			add { add_ScannerNotificationEvent(value); }
			remove { remove_ScannerNotificationEvent(value); }
		}

		event _ICoreScannerEvents_BinaryDataEventEventHandler _ICoreScannerEvents_Event.BinaryDataEvent
		{
			add { add_BinaryDataEvent(value); }
			remove { remove_BinaryDataEvent(value); }
		}

		event _ICoreScannerEvents_ParameterBarcodeEventHandler _ICoreScannerEvents_Event.ParameterBarcode
		{
			add { add_ParameterBarcode(value); }
			remove { remove_ParameterBarcode(value); }
		}
	}
}
