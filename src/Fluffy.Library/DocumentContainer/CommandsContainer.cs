using System.Collections.Generic;
using System.Windows.Input;

namespace Fluffy.Library.DocumentContainer
{
	/// <summary>
	/// A document's menu: its Title heads it, and a null Title hides it.
	/// </summary>
	public class CommandsContainer
	{
		private readonly string _title;
		private readonly List<object> _children = new List<object>();

		public CommandsContainer()
		{
		}

		public CommandsContainer(string title)
		{
			_title = title;
		}

		public string Title
		{
			get { return _title; }
		}

		/// <summary>
		/// CommandItem and SeparatorItem entries, in menu order.
		/// </summary>
		public List<object> Children
		{
			get { return _children; }
		}
	}

	public class CommandItem
	{
		private readonly string _title;
		private readonly ICommand _command;

		public CommandItem(string title, ICommand command)
		{
			_title = title;
			_command = command;
		}

		public string Title
		{
			get { return _title; }
		}

		public ICommand Command
		{
			get { return _command; }
		}
	}

	public class SeparatorItem
	{
	}
}
