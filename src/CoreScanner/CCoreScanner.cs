using System.Runtime.InteropServices;

namespace CoreScanner
{
	/// <summary>
	/// The driver's coclass interface: its methods and events; new CCoreScanner() creates
	/// CCoreScannerClass.
	/// </summary>
	[ComImport]
	[Guid("2105896C-2B38-4031-BD0B-7A9C4A39FB93")]
	[CoClass(typeof(CCoreScannerClass))]
	public interface CCoreScanner : ICoreScanner, _ICoreScannerEvents_Event
	{
	}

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
}
