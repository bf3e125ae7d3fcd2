/*
 * Exposes the open-file model to WPF bindings through three commands and a list. The commands open
 * a file from a dialog, open a given path, or open a link. The list shows recent documents,
 * filtered to files that still exist. Changes to the model's list are forwarded as a
 * RecentDocuments property change, so the bound list is rebuilt.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;
using Fluffy.Library.Mvvm;
using Microsoft.Win32;
using Fluffy.FileMenuCommands;
using Fluffy.Library.Utils;

namespace Fluffy.FileMenuCommands
{
	internal class OpenCommandViewModel : ViewModelBase
	{
		private readonly OpenCommandModel _model;

		internal OpenCommandViewModel(OpenCommandModel model)
		{
			if (model == null)
				throw new ArgumentNullException("model");

			_model = model;
			_model.RecentDocumentsListChanged += () => OnPropertyChanged("RecentDocuments");
		}

		public IList RecentDocuments
		{
			get
			{
				// The list is built fresh on each read, so paths deleted since they were stored
				// are skipped without being removed from the saved list.
				return _model.RecentDocuments
					.Where(File.Exists)
					.Select(x => new FilePathViewModel(x))
					.ToArray();
			}
		}

		public ICommand OpenDocumentCommand
		{
			get { return new Command(OnOpenDocument); }
		}

		public ICommand OpenSpecifiedDocumentCommand
		{
			get { return new Command<string>(OnOpenSpecifiedDocument); }
		}

		/// <summary>
		/// Opens a link, such as a magnet link, without adding it to the recent list.
		/// </summary>
		public ICommand OpenLinkCommand
		{
			get { return new Command<string>(_model.OpenLink); }
		}

		private void OnOpenDocument()
		{
			var dialog = new OpenFileDialog{CheckFileExists = true };
			var result = dialog.ShowDialog(Application.Current.MainWindow);

			// Only a true result, a confirmed choice, opens the file.
			if (result.HasValue && result.Value)
				OnOpenSpecifiedDocument(dialog.FileName);
		}

		private void OnOpenSpecifiedDocument(string path)
		{
			_model.OpenFile(path);
		}
	}

	/// <summary>
	/// Wraps one stored path for display, splitting it into file name and folder and fetching its
	/// icon on each read.
	/// </summary>
	internal class FilePathViewModel : ViewModelBase
	{
		private readonly string _path;

		public FilePathViewModel(string path)
		{
			_path = path;
		}

		public string FileName
		{
			get { return Path.GetFileName(_path); }
		}

		public string FileDir
		{
			get { return Path.GetDirectoryName(_path); }
		}

		public string FilePath
		{
			get { return _path; }
		}

		public ImageSource Icon
		{
			get { return UiUtils.GetFileIcon(_path, true); }
		}
	}
}
