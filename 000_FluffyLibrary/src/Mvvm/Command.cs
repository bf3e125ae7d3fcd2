using System;
using System.Windows.Input;

namespace Fluffy.Library.Mvvm
{
	public class Command : ICommand
	{
		private readonly Action _execute;
		private readonly Func<bool> _canExecute;

		public event EventHandler CanExecuteChanged;

		/// <summary>
		/// Without canExecute the command can always execute.
		/// </summary>
		public Command(Action execute)
			: this(execute, null)
		{
		}

		public Command(Action execute, Func<bool> canExecute)
		{
			_execute = execute;
			_canExecute = canExecute;
		}

		public bool CanExecute(object parameter)
		{
			return _canExecute == null || _canExecute();
		}

		public void Execute(object parameter)
		{
			_execute();
		}

		public void RaiseCanExecuteChanged()
		{
			if (CanExecuteChanged != null)
				CanExecuteChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Hands the command parameter, cast to T, to the action.
	/// </summary>
	public class Command<T> : ICommand
	{
		private readonly Action<T> _execute;

		public event EventHandler CanExecuteChanged
		{
			add { }
			remove { }
		}

		public Command(Action<T> execute)
		{
			_execute = execute;
		}

		public bool CanExecute(object parameter)
		{
			return true;
		}

		public void Execute(object parameter)
		{
			_execute((T)parameter);
		}
	}
}
