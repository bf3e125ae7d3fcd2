using System;
using System.Windows.Input;

namespace Fluffy.Library.Mvvm
{
	public class Command : ICommand
	{
		private readonly Action _execute;
		private readonly Func<bool> _canExecute;

		/// <summary>
		/// WPF asks CanExecute again on every input, so a condition over a live list (such as
		/// a grid's selected items) stays current.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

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
			CommandManager.InvalidateRequerySuggested();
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
