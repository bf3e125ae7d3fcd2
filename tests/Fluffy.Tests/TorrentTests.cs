/*
 * Writes a two-file torrent, with real SHA-1 piece hashes, into a new temporary folder using the
 * bencoder below. It loads the file through a LocalFile into a TorrentDocumentModel and checks its
 * details, its files, and the notifications when a file's priority changes. It also checks how
 * Load ends. Load is run on its own thread and joined with a time limit, so a Load that never
 * returns fails the test: it should return by itself when the data is in the save folder, and only
 * on Dispose when the data is missing or the torrent is a magnet link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Fluffy.Library.FileSources;
using Fluffy.Torrent;
using MonoTorrent.Common;
using Xunit;

namespace Fluffy.Tests
{
	public class TorrentTests : IDisposable
	{
		/// <summary>
		/// With 20000 + 15 = 20015 bytes of data there are two pieces: 16384 bytes from a.bin, then
		/// 3631 bytes, which take the rest of a.bin and all of b.txt.
		/// </summary>
		private const int PieceLength = 16384;
		private readonly string _dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		/// <summary>
		/// Casting to byte wraps every 256 values, so the data is not one repeated byte.
		/// </summary>
		private readonly byte[] _first = Enumerable.Range(0, 20000).Select(x => (byte)x).ToArray();
		private readonly byte[] _second = Encoding.UTF8.GetBytes("the second file");

		/// <summary>
		/// Runs around every test, because xUnit makes a new instance for each one and calls
		/// Dispose after it.
		/// </summary>
		public TorrentTests()
		{
			Directory.CreateDirectory(_dir);
		}

		public void Dispose()
		{
			Directory.Delete(_dir, true);
		}

		/// <summary>
		/// Writes a two-file torrent named "Album": docs/a.bin and b.txt.
		/// </summary>
		private TorrentDocumentModel OpenMultiFileTorrent()
		{
			var data = _first.Concat(_second).ToArray();
			// The "pieces" value is the 20-byte hashes joined together, one for each piece, in
			// order.
			var pieces = new List<byte>();
			using (var sha1 = SHA1.Create())
				for (int i = 0; i < data.Length; i += PieceLength)
					pieces.AddRange(sha1.ComputeHash(data, i, Math.Min(PieceLength, data.Length - i)));

			// Bencoded dictionary keys must be sorted as raw strings. Encode writes entries in the
			// dictionary's own order, so ordinal SortedDictionary instances keep the output valid.
			var metainfo = new SortedDictionary<string, object>(StringComparer.Ordinal)
			{
				{ "comment", "a comment" },
				{ "created by", "maker 1.0" },
				{ "creation date", 1700000000L },
				{ "publisher", "someone" },
				{ "publisher-url", "http://publisher.example/" },
				{ "info", new SortedDictionary<string, object>(StringComparer.Ordinal)
				{
					{ "name", "Album" },
					{ "piece length", (long)PieceLength },
					{ "pieces", pieces.ToArray() },
					{ "files", new object[]
					{
						new SortedDictionary<string, object>(StringComparer.Ordinal) { { "length", (long)_first.Length }, { "path", new object[] { "docs", "a.bin" } } },
						new SortedDictionary<string, object>(StringComparer.Ordinal) { { "length", (long)_second.Length }, { "path", new object[] { "b.txt" } } }
					} }
				} }
			};

			var path = Path.Combine(_dir, "album.torrent");
			var stream = new MemoryStream();
			Encode(stream, metainfo);
			File.WriteAllBytes(path, stream.ToArray());

			var file = new LocalFile();
			file.Load(path);
			return new TorrentDocumentModel(file);
		}

		private static void Encode(Stream stream, object value)
		{
			// Strings and byte arrays are both written as a length, a colon and the bytes. The
			// length counts UTF-8 bytes, not characters.
			byte[] bytes = value is string ? Encoding.UTF8.GetBytes((string)value) : value as byte[];
			if (bytes != null)
			{
				var length = Encoding.ASCII.GetBytes(bytes.Length + ":");
				stream.Write(length, 0, length.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
			else if (value is long)
			{
				// Only a boxed long is written as a number, which is why every number above is
				// cast to long.
				var number = Encoding.ASCII.GetBytes("i" + value + "e");
				stream.Write(number, 0, number.Length);
			}
			else if (value is IDictionary)
			{
				stream.WriteByte((byte)'d');
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					Encode(stream, entry.Key);
					Encode(stream, entry.Value);
				}
				stream.WriteByte((byte)'e');
			}
			else
			{
				stream.WriteByte((byte)'l');
				foreach (var item in (IEnumerable)value)
					Encode(stream, item);
				stream.WriteByte((byte)'e');
			}
		}

		[Fact]
		public void AMultiFileTorrentShowsItsDetailsAndFiles()
		{
			var model = OpenMultiFileTorrent();

			Assert.Equal("Album", model.Name);
			Assert.Equal("a comment", model.Comment);
			Assert.Equal("maker 1.0", model.CreatedBy);
			Assert.Equal("someone", model.Publisher);
			Assert.Equal("http://publisher.example/", model.PublisherUrl);
			Assert.Equal(Path.Combine(_dir, "album.torrent"), model.TorrentPath);
			Assert.Equal(new DateTime(2023, 11, 14).ToLongDateString(), model.CreatedDate);
			Assert.Equal(_first.Length + _second.Length, model.Size);
			// Each file's path is expected to start with the torrent's name, followed by its own
			// path segments.
			Assert.Equal(new[] { Path.Combine("Album", "docs", "a.bin"), Path.Combine("Album", "b.txt") }, model.Files.Select(x => x.FullPath));
			Assert.Equal(new long[] { _first.Length, _second.Length }, model.Files.Select(x => x.Length));
		}

		[Fact]
		public void AMagnetLinkShowsItsNameWithEmptyDetailsAndNoFiles()
		{
			// In the dn value, '+' decodes to a space and %21 to '!'.
			var model = new TorrentDocumentModel(new LinkFile("magnet:?xt=urn:btih:c12fe1c06bba254a9dc9f519b335aa7c1367a88a&dn=My+Album%21"));

			Assert.Equal("My Album!", model.Name);
			Assert.Equal(string.Empty, model.Comment);
			// With no metadata, CreatedDate is expected to be empty rather than a date.
			Assert.Equal(string.Empty, model.CreatedDate);
			Assert.Equal(0, model.Size);
			Assert.Empty(model.Files);
		}

		[Fact]
		public void ChangingAFilesPriorityUpdatesItsTitle()
		{
			var file = new TorrentFileViewModel(OpenMultiFileTorrent().Files[0]);
			var changed = new List<string>();
			file.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

			Assert.Equal("Normal", file.PriorityTitle);
			file.Priority = Priority.DoNotDownload;
			// Setting the same value a second time must raise nothing, so exactly one pair of
			// notifications is expected.
			file.Priority = Priority.DoNotDownload;

			Assert.Equal("DoNotDownload", file.PriorityTitle);
			Assert.Equal(new[] { "Priority", "PriorityTitle" }, changed);
		}

		[Fact]
		public void LoadReturnsOnItsOwnWhenTheFolderHoldsTheData()
		{
			var model = OpenMultiFileTorrent();
			// The files go under the torrent's name inside the folder passed to Load, matching the
			// hashes written above.
			Directory.CreateDirectory(Path.Combine(_dir, "Album", "docs"));
			File.WriteAllBytes(Path.Combine(_dir, "Album", "docs", "a.bin"), _first);
			File.WriteAllBytes(Path.Combine(_dir, "Album", "b.txt"), _second);

			// Load is expected to return within 10 seconds on its own, with no Dispose.
			var load = new Thread(() => model.Load(_dir));
			load.Start();

			Assert.True(load.Join(TimeSpan.FromSeconds(10)));
		}

		[Fact]
		public void DisposeEndsALoadWhoseDataIsMissing()
		{
			var model = OpenMultiFileTorrent();
			var progress = new List<double>();
			model.ProgressChanged += (value, speed) => progress.Add(value);
			var load = new Thread(() => model.Load(_dir));
			load.Start();
			// The pause gives Load time to start and report before Dispose. With no data present,
			// the first progress reported is expected to be 0.
			Thread.Sleep(1500);

			model.Dispose();

			Assert.True(load.Join(TimeSpan.FromSeconds(5)));
			Assert.Equal(0, progress.First());
		}

		[Fact]
		public void AMagnetLinkLoadsUntilDisposed()
		{
			// Any exception from Load is caught on its thread and stored in error, so the test can
			// assert that ending the load by Dispose throws nothing.
			var model = new TorrentDocumentModel(new LinkFile("magnet:?xt=urn:btih:c12fe1c06bba254a9dc9f519b335aa7c1367a88a&dn=Album"));
			Exception error = null;
			var load = new Thread(() =>
			{
				try
				{
					model.Load(_dir);
				}
				catch (Exception e)
				{
					error = e;
				}
			});
			load.Start();
			Thread.Sleep(1500);

			model.Dispose();

			Assert.True(load.Join(TimeSpan.FromSeconds(5)));
			Assert.Null(error);
		}
	}
}
