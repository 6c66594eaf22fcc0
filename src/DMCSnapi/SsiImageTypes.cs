/*
 * Image format codes: Unknown 0, Jpeg 1, Bmp 3, Tiff 4; value 2 is unassigned.
 */
namespace DMCSnapi
{
	public enum SsiImageTypes
	{
		Unknown,
		Jpeg,
		Bmp = 3,
		Tiff
	}
}
