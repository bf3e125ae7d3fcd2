/*
 * Keeps a most-recent-first list of opened file paths, saved as XML in the app data folder, and
 * turns open requests into file objects handed to OpenFileAction subscribers. The list is loaded
 * once at construction and rewritten on every OpenFile, while links are opened without touching
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using Fluffy.Library.DocumentContainer;
using Fluffy.Library.FileSources;
using Fluffy.Library.Utils;

namespace Fluffy.FileMenuCommands
{
	internal class OpenCommandModel
	{
		public event Action RecentDocumentsListChanged;
		public event Action<IFile> OpenFileAction;

		private readonly List<string> _recentDocuments = new List<string>();

		public OpenCommandModel()
		{
			LoadRecentDocumentsList();
		}

		private static string RecentDocumentsListFilePath
		{
			get { return Path.Combine(PathUtils.AppDataPath, "RecentDocuments.xml"); }
		}

		public List<string> RecentDocuments
		{
			get { return _recentDocuments; }
		}

		private void LoadRecentDocumentsList()
		{
			var path = RecentDocumentsListFilePath;
			// With no saved file, the list simply starts empty.
			if (!File.Exists(path))
				return;

			var xDoc = XDocument.Load(path);
			_recentDocuments.Clear();
			_recentDocuments.AddRange(xDoc.Root.Elements("Document").Select(x => x.Value));
		}

		private void SaveRecentDocumentsList()
		{
			var xDoc = new XDocument();

			xDoc.Add(new XElement("RecentFiles"));
			_recentDocuments.ForEach(x => xDoc.Root.Add(new XElement("Document", x)));

			var path = RecentDocumentsListFilePath;

			var dir = Path.GetDirectoryName(path);
			if (!Directory.Exists(dir))
				Directory.CreateDirectory(dir);

			xDoc.Save(path);
		}

		public void OpenFile(string filePath)
		{
			// Any earlier entry that matches case-insensitively is removed before the path is put
			// first, so reopening a file moves it to the top. For example, 21 entries are cut back
			// to 20.
			_recentDocuments.RemoveAll(x => string.Equals(x, filePath, StringComparison.CurrentCultureIgnoreCase));
			_recentDocuments.Insert(0, filePath);
			if (_recentDocuments.Count > 20)
				_recentDocuments.RemoveRange(20, _recentDocuments.Count - 20);

			SaveRecentDocumentsList();

			if (OpenFileAction != null)
			{
				// The file is created and loaded only when someone subscribes.
				var file = new LocalFile();
				file.Load(filePath);
				OpenFileAction(file);
			}

			if (RecentDocumentsListChanged != null)
				RecentDocumentsListChanged();
		}

		public void OpenLink(string link)
		{
			if (OpenFileAction != null)
			{
				var file = new LinkFile(link);
				OpenFileAction(file);
			}
		}
	}
}
