/*
 * Declares the dispatch-only outgoing interface through which the COM scanner object raises
 * events. CCoreScannerClass names it as its event source, and each method's DispId identifies one
 * event. Nine of the ten events carry a BSTR of accompanying data; IOEvent passes only a type and
 * a single byte. Image, video, binary-data and parameter-barcode events also deliver a byte count
 * and a VARIANT payload.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CoreScanner
{
	[ComImport]
	[Guid("981E3D8B-C756-4195-A702-F198965031C6")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	public interface _ICoreScannerEvents
	{
		/// <summary>
		/// sfImageData arrives as a VARIANT mapped to object, with size and the imageFormat code
		/// passed alongside it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1)]
		[TypeLibFunc(TypeLibFuncFlags.FSource)]
		void ImageEvent([In] short eventType, [In] int size, [In] short imageFormat, [In] [MarshalAs(UnmanagedType.Struct)] ref object sfImageData, [In] [MarshalAs(UnmanagedType.BStr)] ref string pScannerData);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[TypeLibFunc(TypeLibFuncFlags.FSource)]
		[DispId(2)]
		void VideoEvent([In] short eventType, [In] int size, [In] [MarshalAs(UnmanagedType.Struct)] ref object sfvideoData, [In] [MarshalAs(UnmanagedType.BStr)] ref string pScannerData);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[TypeLibFunc(TypeLibFuncFlags.FSource)]
		[DispId(3)]
		void BarcodeEvent([In] short eventType, [In] [MarshalAs(UnmanagedType.BStr)] ref string pscanData);

		[TypeLibFunc(TypeLibFuncFlags.FSource)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(4)]
		void PNPEvent([In] short eventType, [In] [MarshalAs(UnmanagedType.BStr)] ref string ppnpData);

		/// <summary>
		/// The first argument is a status, not an event type as in the other events.
		/// </summary>
		[TypeLibFunc(TypeLibFuncFlags.FSource)]
		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void CommandResponseEvent([In] short status, [In] [MarshalAs(UnmanagedType.BStr)] ref string prspData);

		[DispId(6)]
		[TypeLibFunc(TypeLibFuncFlags.FSource)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void ScanRMDEvent([In] short eventType, [In] [MarshalAs(UnmanagedType.BStr)] ref string prmdData);

		/// <summary>
		/// This is the only event without a string argument;
		/// _ICoreScannerEvents_IOEventEventHandler mirrors its signature.
		/// </summary>
		[DispId(7)]
		[TypeLibFunc(TypeLibFuncFlags.FSource)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void IOEvent([In] short type, [In] byte data);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(8)]
		[TypeLibFunc(TypeLibFuncFlags.FSource)]
		void ScannerNotificationEvent([In] short notificationType, [In] [MarshalAs(UnmanagedType.BStr)] ref string pScannerData);

		/// <summary>
		/// Its shape matches ImageEvent, with sDataFormat taking the place of the image format
		/// code.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(9)]
		[TypeLibFunc(TypeLibFuncFlags.FSource)]
		void BinaryDataEvent([In] short eventType, [In] int size, [In] short sDataFormat, [In] [MarshalAs(UnmanagedType.Struct)] ref object sfBinaryData, [In] [MarshalAs(UnmanagedType.BStr)] ref string pScannerData);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[TypeLibFunc(TypeLibFuncFlags.FSource)]
		[DispId(10)]
		void ParameterBarcode([In] short eventType, [In] int size, [In] short imageFormat, [MarshalAs(UnmanagedType.Struct)] [In] ref object sfImageData, [In] [MarshalAs(UnmanagedType.BStr)] ref string pData);
	}
}
