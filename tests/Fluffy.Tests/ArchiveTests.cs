/*
 * Builds a small zip in a new temporary folder for each test and opens it through a LocalFile into
 * an ArchiveDocumentModel. The tests then check the entry list the model gives, extraction into a
 * folder on disk, and extraction through a ZipStream and its ZipStreamWrapper. In that last path
 * nothing is written until the stream's first read, whose handler starts ExtractIntoStreamAsync
 * into the wrapper. The copy runs on a worker task with a time limit, so a stream that never
 * reaches its end fails the test instead of hanging it.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Fluffy.Archive;
using Fluffy.Archive.DragDropEngine;
using Fluffy.Library.FileSources;
using SevenZip;
using Xunit;

namespace Fluffy.Tests
{
	public class ArchiveTests : IDisposable
	{
		private readonly string _dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		/// <summary>
		/// Multiplying by 7 and cutting to a byte gives varying values rather than one repeated
		/// byte, so a lost or misplaced chunk shows up when the bytes are compared.
		/// </summary>
		private readonly byte[] _guide = Enumerable.Range(0, 300000).Select(x => (byte)(x * 7)).ToArray();
		private readonly ArchiveDocumentModel _model;

		/// <summary>
		/// A zip holding readme.txt and a folder docs with guide.bin and an empty file.
		/// </summary>
		public ArchiveTests()
		{
			Directory.CreateDirectory(_dir);
			var path = Path.Combine(_dir, "test.zip");
			using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
			{
				Write(zip, "readme.txt", Encoding.UTF8.GetBytes("hello"));
				// An entry whose name ends in a slash is a folder; the tests expect it listed at
				// index 1 as "docs", with IsDirectory set and size 0.
				zip.CreateEntry("docs/");
				Write(zip, "docs/guide.bin", _guide);
				Write(zip, "docs/empty.txt", new byte[0]);
			}

			var file = new LocalFile();
			file.Load(path);
			_model = new ArchiveDocumentModel(file);
		}

		public void Dispose()
		{
			Directory.Delete(_dir, true);
		}

		private static void Write(ZipArchive zip, string name, byte[] data)
		{
			using (var stream = zip.CreateEntry(name).Open())
				stream.Write(data, 0, data.Length);
		}

		private ArchiveFileInfo Entry(string name)
		{
			// Names are matched in the model's form, with '\' between folders. Single throws when
			// no entry, or more than one, has the name.
			return _model.FilesNames.Single(x => x.FileName == name);
		}

		/// <summary>
		/// Extracts the entry the way a drop target's first read does, and reads the ZipStream to
		/// its end.
		/// </summary>
		private byte[] ReadThroughZipStream(string name, out int firstReads, out long progress)
		{
			var info = Entry(name);
			var stream = new ZipStream();
			var wrapper = new ZipStreamWrapper(stream);
			// The wrapper is given the entry's listed size before any read happens; for the empty
			// entry this is 0.
			wrapper.SetLength((long)info.Size);
			int reads = 0;
			long read = 0;
			// Extraction is started from this handler and nowhere else. Counting the calls lets
			// the test expect exactly one start, however many reads the copy makes.
			stream.OnFirstRead += () =>
			{
				reads++;
				// The call is not awaited. The copy on the worker task reads whatever this
				// extraction writes into the wrapper.
				_model.ExtractIntoStreamAsync(info, wrapper);
			};
			stream.ProgressChanged += x => read += x;

			var copy = new MemoryStream();
			// If the copy has not finished within 10 seconds, Wait returns false and the assertion
			// fails.
			Assert.True(Task.Run(() => stream.CopyTo(copy)).Wait(TimeSpan.FromSeconds(10)));
			firstReads = reads;
			progress = read;
			return copy.ToArray();
		}

		[Fact]
		public void TheModelListsTheEntries()
		{
			// Entries are expected in archive order, with the folder named without its trailing
			// separator.
			Assert.Equal(new[] { "readme.txt", "docs", "docs\\guide.bin", "docs\\empty.txt" }, _model.FilesNames.Select(x => x.FileName));
			Assert.Equal(new ulong[] { 5, 0, (ulong)_guide.Length, 0 }, _model.FilesNames.Select(x => x.Size));
			Assert.Equal(new[] { false, true, false, false }, _model.FilesNames.Select(x => x.IsDirectory));
			Assert.Equal(Enumerable.Range(0, 4), _model.FilesNames.Select(x => x.Index));
		}

		[Fact]
		public void ExtractWritesTheEntryIntoTheChosenFolder()
		{
			var folder = Path.Combine(_dir, "out");

			// The folder "out" does not exist yet; the test expects the file to appear in it with
			// its text.
			_model.Extract(Entry("readme.txt"), folder);

			Assert.Equal("hello", File.ReadAllText(Path.Combine(folder, "readme.txt")));
		}

		[Fact]
		public void AZipStreamReadsBackTheEntryExtractedIntoItsWrapper()
		{
			int firstReads;
			long progress;

			var data = ReadThroughZipStream("docs\\guide.bin", out firstReads, out progress);

			Assert.Equal(_guide, data);
			Assert.Equal(1, firstReads);
			// The ProgressChanged amounts are expected to add up to the entry's full length,
			// 300000.
			Assert.Equal(_guide.Length, progress);
		}

		[Fact]
		public void AnEmptyEntryReadsAsEmptyAtOnce()
		{
			int firstReads;
			long progress;

			// An entry of size 0 is expected to give no bytes and no progress, and the copy must
			// still end within the time limit.
			Assert.Empty(ReadThroughZipStream("docs\\empty.txt", out firstReads, out progress));
			Assert.Equal(0, progress);
		}
	}
}
