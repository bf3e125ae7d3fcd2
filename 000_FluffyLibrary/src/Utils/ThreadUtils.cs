using System;
using System.Threading;

namespace Fluffy.Library.Utils
{
	public static class ThreadUtils
	{
		/// <summary>
		/// Runs the action on a background thread, which does not keep the program open.
		/// </summary>
		public static void StartThread(Action action)
		{
			new Thread(() => action()) { IsBackground = true }.Start();
		}

		/// <summary>
		/// Blocks while the condition holds, checking it every given number of milliseconds.
		/// </summary>
		public static void SleepWhile(Func<bool> condition, int milliseconds)
		{
			while (condition())
				Thread.Sleep(milliseconds);
		}
	}
}
