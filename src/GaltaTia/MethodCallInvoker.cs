/*
 * Delegate taking all its arguments as one object array and returning nothing.
 */
namespace GaltaTia
{
	public delegate void MethodCallInvoker(object[] o);
}
