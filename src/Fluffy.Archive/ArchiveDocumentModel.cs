/*
 * Reads an archive's entry list once through the 7-Zip library and extracts single entries on
 * request. The constructor points the library at the native DLL that matches the process bitness
 * before listing entries. Each extraction then opens a new extractor on the same path.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Fluffy.Library.FileSources;
using Fluffy.Library.Utils;
using SevenZip;

namespace Fluffy.Archive
{
    internal class ArchiveDocumentModel
    {
        private readonly IFile _file;

        private readonly IList<ArchiveFileInfo> _filesNames = new ArchiveFileInfo[0];

        public ArchiveDocumentModel(IFile file)
        {
            if (file == null) throw new ArgumentNullException("file");

            _file = file;

            var libName = Environment.Is64BitProcess ? "7z64.dll" : "7z.dll";
            SevenZipBase.SetLibraryPath(Path.Combine(PathUtils.AppBinaryPath, libName));

            using (var extr = new SevenZipExtractor(_file.FilePath))
            {
                // Callers of FilesNames get a read-only view of the entries.
                _filesNames = new ReadOnlyCollection<ArchiveFileInfo>(extr.ArchiveFileData);
            }
        }

        internal IList<ArchiveFileInfo> FilesNames { get { return _filesNames; } }

        internal string ArchiveName { get { return _file.FileName; } }

        public void Extract(ArchiveFileInfo info, string dir)
        {
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

            using (var extractor = new SevenZipExtractor(_file.FilePath))
            {
                // Only the entry's file name is kept, so a nested entry lands directly in dir, and
                // File.Create overwrites any file of that name there.
                using (var fs = File.Create(Path.Combine(dir, Path.GetFileName(info.FileName))))
                    extractor.ExtractFile(info.Index, fs);
            }
        }

        public void ExtractIntoStreamAsync(ArchiveFileInfo info, Stream buffer)
        {
            var extractor = new SevenZipExtractor(_file.FilePath);
            // The extractor has to outlive this method, so it is disposed when extraction finishes
            // rather than by a using block.
            extractor.FileExtractionFinished += (s, e) => {
                extractor.Dispose();
            };

            extractor.BeginExtractFile(info.Index, buffer);
        }
    }
}
