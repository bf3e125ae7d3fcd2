using System;
using System.IO;
using System.Windows;
using Fluffy.Library.Utils;

namespace Fluffy.Library.Logging
{
	public static class LoggerView
	{
		/// <summary>
		/// Appends the time and the exception to Fluffy.log in the application data folder, then
		/// shows the message to the user.
		/// </summary>
		public static void Log(Exception exception)
		{
			Directory.CreateDirectory(PathUtils.AppDataPath);
			File.AppendAllText(Path.Combine(PathUtils.AppDataPath, "Fluffy.log"),
				string.Format("{0}{1}{2}{1}{1}", DateTime.Now, Environment.NewLine, exception));

			MessageBox.Show(exception.Message, "Fluffy", MessageBoxButton.OK, MessageBoxImage.Error);
		}
	}
}
