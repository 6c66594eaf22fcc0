/*
 * Declares the runtime-callable wrapper for a COM scanner class. Creating an instance creates the
 * COM object registered under this GUID. Each extern method has no managed body; the runtime
 * forwards the call to that object. Events raised through the _ICoreScannerEvents source interface
 * reach managed handlers via _ICoreScannerEvents_Event.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CoreScanner
{
	[ComImport]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[Guid("9F8D4F16-0F61-4A38-98B3-1F6F80F11C87")]
	[ComSourceInterfaces("CoreScanner._ICoreScannerEvents\0\0")]
	public partial class CCoreScannerClass : ICoreScanner, CCoreScanner, _ICoreScannerEvents_Event
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1)]
		public virtual extern void Open([In] int appHandle, [In] Array sfTypes, [In] short lengthOfTypes, out int status);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(2)]
		public virtual extern void Close([In] int appHandle, out int status);

		/// <summary>
		/// The caller supplies the ID array and the COM side writes into it (In/Out). The count
		/// comes back separately, and scanner details are returned as a BSTR string.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(3)]
		public virtual extern void GetScanners(out short numberOfScanners, [In] [Out] Array sfScannerIDList, [Out] [MarshalAs(UnmanagedType.BStr)] out string outXML, out int status);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(4)]
		public virtual extern void ExecCommand([In] int opcode, [In] [MarshalAs(UnmanagedType.BStr)] ref string inXML, [Out] [MarshalAs(UnmanagedType.BStr)] out string outXML, out int status);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(5)]
		public virtual extern void ExecCommandAsync([In] int opcode, [In] [MarshalAs(UnmanagedType.BStr)] ref string inXML, out int status);
	}
}
