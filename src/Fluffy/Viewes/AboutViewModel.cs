using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Input;
using Fluffy;
using Fluffy.Library.Mvvm;

namespace Fluffy.Viewes
{
	public class AboutViewModel : ViewModelBase
	{
		public System.Version Version
		{
			// Taken from the executing assembly, which is this application's own.
			get { return Assembly.GetExecutingAssembly().GetName().Version; }
		}

		public string AssemblyCopyright
		{
			get
			{
				object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
				// Without an AssemblyCopyrightAttribute the text is empty; otherwise the first
				// attribute's value is used.
				if (attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
			}
		}

		public ICommand WebsiteCommand
		{
			get { return new Command(OnWebsite); }
		}

		/// <summary>
		/// Opens the address with the system's default handler.
		/// </summary>
		private static void OnWebsite()
		{
			Process.Start("http://fluffy.example/");
		}
	}
}
