/*
 * Lets the document host recognise torrent inputs and build their view models: a link file
 * qualifies only when its path starts with "magnet:", any other file when its extension is
 * ".torrent", and GenerateViewModel wraps a new TorrentDocumentModel in a
 * TorrentDocumentViewModel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Fluffy.Library.DocumentContainer;
using Fluffy.Library.FileSources;
using Fluffy.Library.Mvvm.Commands;
using Fluffy.Library.Utils;
using MonoTorrent.Client;
using MonoTorrent.Common;
using Fluffy.Library.Mvvm;
using Command = Fluffy.Library.Mvvm.Command;
using System.IO;

namespace Fluffy.Torrent
{
	public class TorrentDocument : IDocumentContainer
	{
		private const string DefaultExtension = ".torrent";

		#region Implementation of IDocumentContainer

		public string Title { get { return "Torrent"; } }

		public DocumentViewModelBase GenerateViewModel(IFile file)
		{
			var model = new TorrentDocumentModel(file);
			var viewModel = new TorrentDocumentViewModel(model);
			return viewModel;
		}

		public bool IsFileExtensionSupported(IFile file)
		{
			if (file is LinkFile)
				return file.FilePath.StartsWith("magnet:", StringComparison.InvariantCultureIgnoreCase);

			// For "Movie.TORRENT" GetExtension yields ".TORRENT", which matches because the
			// comparison ignores case.
			var extension = Path.GetExtension(file.FileName);
			return DefaultExtension.Equals(extension, StringComparison.InvariantCultureIgnoreCase);
		}

		#endregion
	}
}
