/*
 * Declares one handler type per driver event. The first argument is a short event, status or
 * notification code. Text payloads come as a string by reference, and image, video and binary
 * payloads come as an object plus an int size.
 */
using System.Runtime.InteropServices;

namespace CoreScanner
{
	/// <summary>
	/// Managed handlers of the driver's events, with the signatures the sink helper calls them with.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICoreScannerEvents_ImageEventEventHandler([In] short eventType, [In] int size, [In] short imageFormat, [In] ref object sfImageData, [In] ref string pScannerData);

	/// <summary>
	/// ComVisible(false) keeps each of these delegate types out of what COM clients can see.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICoreScannerEvents_VideoEventEventHandler([In] short eventType, [In] int size, [In] ref object sfvideoData, [In] ref string pScannerData);

	/// <summary>
	/// frmMain passes pscanData to scanndata and forwards the resulting label bytes, so serial and
	/// SNAPI scans reach the same analysis.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICoreScannerEvents_BarcodeEventEventHandler([In] short eventType, [In] ref string pscanData);

	[ComVisible(false)]
	public delegate void _ICoreScannerEvents_PNPEventEventHandler([In] short eventType, [In] ref string ppnpData);

	/// <summary>
	/// Unlike its neighbours, this one starts with a status rather than an event type.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICoreScannerEvents_CommandResponseEventEventHandler([In] short status, [In] ref string prspData);

	[ComVisible(false)]
	public delegate void _ICoreScannerEvents_ScanRMDEventEventHandler([In] short eventType, [In] ref string prmdData);

	[ComVisible(false)]
	public delegate void _ICoreScannerEvents_ScannerNotificationEventEventHandler([In] short notificationType, [In] ref string pScannerData);

	/// <summary>
	/// frmMain's handler ignores size and sDataFormat and later casts sfBinaryData to a byte array.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICoreScannerEvents_BinaryDataEventEventHandler([In] short eventType, [In] int size, [In] short sDataFormat, [In] ref object sfBinaryData, [In] ref string pScannerData);

	[ComVisible(false)]
	public delegate void _ICoreScannerEvents_ParameterBarcodeEventHandler([In] short eventType, [In] int size, [In] short imageFormat, [In] ref object sfImageData, [In] ref string pData);
}
