/*
 * Lists three USB bus kinds, numbered 0, 1 and 2 in order.
 */
namespace DMCSnapi
{
	public enum usbBus
	{
		HID,
		IMAGE,
		BULK
	}
}
