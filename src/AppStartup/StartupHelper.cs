/*
 * Empty Initialize and constructors, each marked NoInlining so the JIT keeps them as real calls.
 */
using System.Runtime.CompilerServices;

namespace AppStartup
{
	internal class StartupHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StartupHelper()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static StartupHelper()
		{
		}

		private static bool initialized;
	}
}
