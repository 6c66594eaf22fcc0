/*
 * Trace levels are bit masks in groups, where each finer level adds one bit to the one before it;
 * for example, trcDbSteps 12288 = 4096 | 8192.
 */
namespace DMCTrace
{
	public enum enuTraceLev
	{
		trcErrors,
		trcBasic,
		trxBasicDetails = 3,
		trxBasicElements = 7,
		trcServerBasics = 16,
		trcServerDetails = 48,
		trcServerElements = 112,
		trcServerComDump = 240,
		trcDispatch = 256,
		trcDispatchSteps = 768,
		trcDispatchElements = 1792,
		trcDispatchPoolInfo = 3840,
		trcDb = 4096,
		trcDbSteps = 12288,
		trcDbElements = 28672,
		trcEMail = 65536,
		trceMailSteps = 196608
	}
}
