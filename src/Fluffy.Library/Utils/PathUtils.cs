using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Fluffy.Library.Utils
{
	public static class PathUtils
	{
		/// <summary>
		/// The user's application data folder for Fluffy, where its settings are kept.
		/// </summary>
		public static string AppDataPath
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Fluffy"); }
		}

		/// <summary>
		/// The folder the program runs from.
		/// </summary>
		public static string AppBinaryPath
		{
			get { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); }
		}

		/// <summary>
		/// Returns the chosen folder, or null when the dialog is cancelled.
		/// </summary>
		public static string SelectDirectory(string description)
		{
			using (var dialog = new FolderBrowserDialog { Description = description })
			{
				return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : null;
			}
		}

		/// <summary>
		/// Returns the chosen file path, or null when the dialog is cancelled.
		/// </summary>
		public static string SelectFileForSave(string title)
		{
			using (var dialog = new SaveFileDialog { Title = title })
			{
				return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
			}
		}
	}
}
