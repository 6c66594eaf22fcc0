/*
 * Managed delegate matching IOEvent's short and byte parameters.
 */
using System.Runtime.InteropServices;

namespace CoreScanner
{
	[ComVisible(false)]
	public delegate void _ICoreScannerEvents_IOEventEventHandler([In] short type, [In] byte data);
}
