/*
 * Enumerates capture kinds; explicit values leave gaps, so 8 and 9 follow 7.
 */
namespace DMCSnapi
{
	public enum CaptureTypes
	{
		DocCap,
		SigCap_Type2 = 2,
		SigCap_Type5 = 5,
		SigCap_Type7 = 7,
		SigCap_Type8,
		SigCap_Type9
	}
}
