/*
 * Drives the File menu's open and new commands through their models and view models. Files handed
 * on are captured from OpenFileAction and NewFileAction. The tests check the recent-documents
 * list: its order, its limit of 20, case-insensitive duplicates, saving and reloading, and the
 * hiding of deleted files. They also check which files and links each document container accepts,
 * going by name or scheme.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fluffy.Archive;
using Fluffy.FileMenuCommands;
using Fluffy.Library.DocumentContainer;
using Fluffy.Library.FileSources;
using Fluffy.Text;
using Fluffy.Torrent;
using Xunit;

namespace Fluffy.Tests
{
	/// <summary>
	/// The recent list is kept under the user's configuration folder, which these tests point at a
	/// new temporary folder, so each test starts from no saved list.
	/// </summary>
	public class FileMenuTests : IDisposable
	{
		private readonly string _dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

		public FileMenuTests()
		{
			Directory.CreateDirectory(_dir);
			// The environment variable is set for the whole process, so every model created later
			// in this test reads and writes its list under this test's own folder.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_dir, "config"));
		}

		public void Dispose()
		{
			Directory.Delete(_dir, true);
		}

		private string CreateFile(string name)
		{
			var path = Path.Combine(_dir, name);
			// Only the file's existence matters to these tests; its content is just its name.
			File.WriteAllText(path, name);
			return path;
		}

		[Fact]
		public void OpeningAFileHandsOnALocalFileAndPutsItFirstInTheRecentList()
		{
			var model = new OpenCommandModel();
			var viewModel = new OpenCommandViewModel(model);
			var opened = new List<IFile>();
			// OpenFileAction hands each opened file on, and this list records them in order.
			model.OpenFileAction += opened.Add;
			var first = CreateFile("first.txt");
			var second = CreateFile("second.txt");

			viewModel.OpenSpecifiedDocumentCommand.Execute(first);
			viewModel.OpenSpecifiedDocumentCommand.Execute(second);

			Assert.IsType<LocalFile>(opened[1]);
			Assert.Equal(second, opened[1].FilePath);
			Assert.Equal("second.txt", opened[1].FileName);
			// The expected list is newest first: opening second after first puts it in front.
			Assert.Equal(new[] { second, first }, viewModel.RecentDocuments.Cast<FilePathViewModel>().Select(x => x.FilePath));
		}

		[Fact]
		public void TheRecentListFollowsItsRules()
		{
			var model = new OpenCommandModel();
			// 21 files, one more than the expected limit of 20, so the first one opened must fall
			// off the list.
			var paths = Enumerable.Range(0, 21).Select(x => CreateFile(x + ".txt")).ToArray();
			foreach (var path in paths)
				model.OpenFile(path);

			// At most 20: the oldest is dropped.
			Assert.Equal(paths.Skip(1).Reverse(), model.RecentDocuments);

			// The same path in another letter case moves to the front, once.
			model.OpenFile(paths[5].ToUpperInvariant());
			// The upper-case path is stored as it was given, and it replaces the earlier entry
			// instead of adding to it, so the count stays 20.
			Assert.Equal(paths[5].ToUpperInvariant(), model.RecentDocuments[0]);
			Assert.Equal(20, model.RecentDocuments.Count);
			// Comparing without regard to case, exactly one entry must still match the original
			// path.
			Assert.Single(model.RecentDocuments, x => string.Equals(x, paths[5], StringComparison.OrdinalIgnoreCase));

			// Saved, and read back by a new model.
			Assert.Equal(model.RecentDocuments, new OpenCommandModel().RecentDocuments);

			// A file that no longer exists is hidden from the view model, not from the stored list.
			File.Delete(paths[20]);
			// Here a fresh model reads the saved list again, and the view model built on it is
			// expected to leave out paths[20], which was the newest entry.
			var viewModel = new OpenCommandViewModel(new OpenCommandModel());
			var shown = viewModel.RecentDocuments.Cast<FilePathViewModel>().Select(x => x.FilePath).ToArray();
			Assert.DoesNotContain(paths[20], shown);
			Assert.Contains(paths[19], shown);
		}

		[Fact]
		public void OpeningALinkHandsOnALinkFileAndLeavesTheRecentListAlone()
		{
			var model = new OpenCommandModel();
			var viewModel = new OpenCommandViewModel(model);
			var opened = new List<IFile>();
			model.OpenFileAction += opened.Add;

			// Opening a link goes straight to a LinkFile; the test expects the recent list to stay
			// empty.
			viewModel.OpenLinkCommand.Execute("magnet:?dn=album");

			Assert.IsType<LinkFile>(opened.Single());
			Assert.Equal("magnet:?dn=album", opened[0].FilePath);
			Assert.Empty(model.RecentDocuments);
		}

		[Fact]
		public void PickingTextCreatesANewTextDocumentEachTime()
		{
			var model = new NewCommandModel();
			var viewModel = new NewCommandViewModel(model);
			var created = new List<Tuple<IFile, IDocumentContainer>>();
			model.NewFileAction += (file, container) => created.Add(Tuple.Create(file, container));
			// The new command offers its document kinds by title, and "Text" is the one picked.
			var text = viewModel.Documents.Single(x => x.Title == "Text");

			text.IsSelected = true;
			// The test expects IsSelected to be back to false after each pick, so the second set
			// is a real change again and creates a second document.
			text.IsSelected = true;

			Assert.Equal(2, created.Count);
			Assert.All(created, x => Assert.IsType<NewFile>(x.Item1));
			Assert.All(created, x => Assert.IsType<TextDocument>(x.Item2));
			Assert.False(text.IsSelected);
		}

		/// <summary>
		/// The expected results show that extensions are compared without regard to case, that gz
		/// and bz2 count as archives, and that some names, such as png, belong to no container.
		/// </summary>
		[Theory]
		[InlineData("backup.ZIP", true, false, false)]
		[InlineData("logs.gz", true, false, false)]
		[InlineData("logs.bz2", true, false, false)]
		[InlineData("album.Torrent", false, true, false)]
		[InlineData("notes.Txt", false, false, true)]
		[InlineData("picture.png", false, false, false)]
		public void EachContainerTellsTheFilesItOpens(string name, bool archive, bool torrent, bool text)
		{
			var file = new LocalFile();
			// No file is written at this path; these checks go by the name alone.
			file.Load(Path.Combine(_dir, name));

			Assert.Equal(archive, new ArchiveDocument().IsFileExtensionSupported(file));
			Assert.Equal(torrent, new TorrentDocument().IsFileExtensionSupported(file));
			Assert.Equal(text, new TextDocument().IsFileExtensionSupported(file));
		}

		[Theory]
		[InlineData("MAGNET:?xt=urn:btih:0123456789abcdef0123456789abcdef01234567")]
		[InlineData("magnet:?xt=urn:btih:0123456789abcdef0123456789abcdef01234567&dn=photos.zip")]
		[InlineData("magnet:?xt=urn:btih:0123456789abcdef0123456789abcdef01234567&dn=notes.txt")]
		public void AMagnetLinkGoesToTheTorrentDocumentOnly(string link)
		{
			// All three cases are expected to go to the torrent container: an upper-case scheme,
			// and a dn naming a zip or a txt file.
			var file = new LinkFile(link);

			Assert.True(new TorrentDocument().IsFileExtensionSupported(file));
			Assert.False(new ArchiveDocument().IsFileExtensionSupported(file));
			Assert.False(new TextDocument().IsFileExtensionSupported(file));
		}

		[Fact]
		public void OnlyMagnetLinksAreTorrentLinks()
		{
			// A web link ending in .torrent is still not accepted; only the magnet scheme counts.
			Assert.False(new TorrentDocument().IsFileExtensionSupported(new LinkFile("http://example.com/album.torrent")));
		}
	}
}
