using System.Windows.Input;
using System.Windows.Shell;
using Fluffy.Library.Mvvm;

namespace Fluffy.Library.DocumentContainer
{
	/// <summary>
	/// An open document as the main window shows it: its edit and save commands, its menus and
	/// the progress of its background work.
	/// </summary>
	public abstract class DocumentViewModelBase : ViewModelBase
	{
		private double _progressValue;
		private string _progressMessage;
		private TaskbarItemProgressState _progressState;

		public abstract ICommand CutCommand { get; }
		public abstract ICommand CopyCommand { get; }
		public abstract ICommand PasteCommand { get; }
		public abstract ICommand SaveCommand { get; }
		public abstract ICommand SaveAsCommand { get; }

		public abstract CommandsContainer Menu1 { get; }

		public virtual CommandsContainer Menu2
		{
			get { return new CommandsContainer(); }
		}

		public virtual CommandsContainer Menu3
		{
			get { return new CommandsContainer(); }
		}

		public abstract void Close();

		/// <summary>
		/// A fraction from 0 to 1.
		/// </summary>
		public double ProgressValue
		{
			get { return _progressValue; }
			set
			{
				_progressValue = value;
				OnPropertyChanged("ProgressValue");
			}
		}

		public string ProgressMessage
		{
			get { return _progressMessage; }
			set
			{
				_progressMessage = value;
				OnPropertyChanged("ProgressMessage");
			}
		}

		public TaskbarItemProgressState ProgressState
		{
			get { return _progressState; }
			set
			{
				_progressState = value;
				OnPropertyChanged("ProgressState");
			}
		}
	}
}
