using System;
using System.Threading;
using Fluffy.Library.Logging;

namespace Fluffy.Library.Utils
{
	public static class ThreadUtils
	{
		/// <summary>
		/// Runs the action on a background thread, which does not keep the program open. An
		/// exception that ends the action is logged and shown, and the program runs on.
		/// </summary>
		public static void StartThread(Action action)
		{
			new Thread(() =>
			{
				try
				{
					action();
				}
				catch (Exception exception)
				{
					LoggerView.Log(exception);
				}
			}) { IsBackground = true }.Start();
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
