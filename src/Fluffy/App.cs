/*
 * Logs exceptions that escape to the WPF dispatcher instead of letting them end the application.
 */
using System.Windows;
using Fluffy;
using Fluffy.Viewes;
using Fluffy.FileMenuCommands;
using Fluffy.Library.DocumentContainer;
using Fluffy.Library.FileSources;
using System.Windows.Threading;
using Fluffy.Library.Logging;

namespace Fluffy
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			LoggerView.Log(e.Exception);
			// Marking the exception handled stops WPF from shutting the application down.
			e.Handled = true;
		}
	}
}
