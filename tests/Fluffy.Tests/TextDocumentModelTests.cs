/*
 * Checks that TextDocumentModel reads the text of an existing local file, starts a NewFile with
 * empty text, and writes text with SaveText and SaveTextAs. Each test works on its own notes.txt
 * in a new temporary folder.
 */
using System;
using System.IO;
using Fluffy.Library.FileSources;
using Fluffy.Text;
using Xunit;

namespace Fluffy.Tests
{
	public class TextDocumentModelTests : IDisposable
	{
		private readonly string _dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		private readonly string _path;

		public TextDocumentModelTests()
		{
			Directory.CreateDirectory(_dir);
			_path = Path.Combine(_dir, "notes.txt");
			// The file uses a bare "\n". The test expects the same text back, so loading must not
			// convert line endings.
			File.WriteAllText(_path, "first line\nsecond line");
		}

		public void Dispose()
		{
			Directory.Delete(_dir, true);
		}

		private TextDocumentModel Open()
		{
			var file = new LocalFile();
			file.Load(_path);
			return new TextDocumentModel(file);
		}

		[Fact]
		public void AnExistingFileOpensWithItsText()
		{
			var model = Open();

			Assert.False(model.IsNewFile);
			Assert.Equal("first line\nsecond line", model.Text);
		}

		[Fact]
		public void ANewFileHasEmptyText()
		{
			var model = new TextDocumentModel(new NewFile());

			Assert.True(model.IsNewFile);
			Assert.Equal(string.Empty, model.Text);
		}

		[Fact]
		public void SaveTextWritesTheFileBack()
		{
			var model = Open();

			model.SaveText("edited");

			Assert.Equal("edited", File.ReadAllText(_path));
			// After saving, Text is expected to hold the saved content.
			Assert.Equal("edited", model.Text);
		}

		[Fact]
		public void SaveTextAsWritesAnotherPathAndLeavesTheOriginal()
		{
			var model = Open();
			var other = Path.Combine(_dir, "copy.txt");

			model.SaveTextAs(other, "copied");

			Assert.Equal("copied", File.ReadAllText(other));
			// After SaveTextAs, Text is expected to keep the original content, not the text
			// written to the other path.
			Assert.Equal("first line\nsecond line", model.Text);
		}
	}
}
