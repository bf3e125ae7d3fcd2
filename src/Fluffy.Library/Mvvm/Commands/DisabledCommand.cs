using System;
using System.Windows.Input;

namespace Fluffy.Library.Mvvm.Commands
{
	/// <summary>
	/// A command that can never execute, for actions a document does not offer.
	/// </summary>
	public class DisabledCommand : ICommand
	{
		public event EventHandler CanExecuteChanged
		{
			add { }
			remove { }
		}

		public bool CanExecute(object parameter)
		{
			return false;
		}

		public void Execute(object parameter)
		{
		}
	}
}
