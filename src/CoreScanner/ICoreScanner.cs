/*
 * Defines the dual COM interface of the scanner object, so calls can bind through the vtable or
 * through IDispatch. Its DispIds 1 to 5 match those on CCoreScannerClass. Each method reports its
 * outcome in the out status integer and returns void.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CoreScanner
{
	[ComImport]
	[Guid("2105896C-2B38-4031-BD0B-7A9C4A39FB93")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface ICoreScanner
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1)]
		void Open([In] int appHandle, [In] Array sfTypes, [In] short lengthOfTypes, out int status);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(2)]
		void Close([In] int appHandle, out int status);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(3)]
		void GetScanners(out short numberOfScanners, [In] [Out] Array sfScannerIDList, [MarshalAs(UnmanagedType.BStr)] [Out] out string outXML, out int status);

		/// <summary>
		/// inXML is passed by ref as a BSTR, and the command's result comes back in outXML.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(4)]
		void ExecCommand([In] int opcode, [In] [MarshalAs(UnmanagedType.BStr)] ref string inXML, [MarshalAs(UnmanagedType.BStr)] [Out] out string outXML, out int status);

		/// <summary>
		/// Unlike ExecCommand, this call yields only a status and no output XML.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(5)]
		void ExecCommandAsync([In] int opcode, [In] [MarshalAs(UnmanagedType.BStr)] ref string inXML, out int status);
	}
}
