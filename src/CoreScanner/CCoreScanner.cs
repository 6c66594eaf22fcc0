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
}
