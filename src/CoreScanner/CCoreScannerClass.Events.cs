/*
 * Adds to CCoreScannerClass the ten events of its event interface, each declared virtual and
 * extern so that no delegate field or accessor body exists here.
 */
namespace CoreScanner
{
	/// <summary>
	/// The events CCoreScannerClass owes to _ICoreScannerEvents_Event; the runtime binds them to the
	/// driver's connection point.
	/// </summary>
	public partial class CCoreScannerClass
	{
		/// <summary>
		/// Because these events are extern, a handler added with += goes to accessors bound outside
		/// C#, and the delegate type fixes the arguments that handler receives.
		/// </summary>
		public virtual extern event _ICoreScannerEvents_ImageEventEventHandler ImageEvent;
		public virtual extern event _ICoreScannerEvents_VideoEventEventHandler VideoEvent;
		public virtual extern event _ICoreScannerEvents_BarcodeEventEventHandler BarcodeEvent;
		public virtual extern event _ICoreScannerEvents_PNPEventEventHandler PNPEvent;
		public virtual extern event _ICoreScannerEvents_CommandResponseEventEventHandler CommandResponseEvent;
		public virtual extern event _ICoreScannerEvents_ScanRMDEventEventHandler ScanRMDEvent;
		public virtual extern event _ICoreScannerEvents_IOEventEventHandler IOEvent;
		public virtual extern event _ICoreScannerEvents_ScannerNotificationEventEventHandler ScannerNotificationEvent;
		public virtual extern event _ICoreScannerEvents_BinaryDataEventEventHandler BinaryDataEvent;
		public virtual extern event _ICoreScannerEvents_ParameterBarcodeEventHandler ParameterBarcode;
	}
}
