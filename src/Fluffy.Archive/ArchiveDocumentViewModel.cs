/*
 * Presents an opened archive as a browsable folder tree in the WPF document shell, and extracts
 * its entries to disk, to a temporary folder for opening, or as virtual files for drag-and-drop
 * and the clipboard. The constructor turns the model's flat entry list into a tree of
 * ArchiveEntityViewModel nodes and inserts a "..." entry into each folder that points back to its
 * parent. SelectedFolder drives the FilesNames list, and SelectedItems drives whether the open,
 * copy and extract commands can run. Extraction work runs on background threads, which update the
 * shared ProgressValue and ProgressState and, for virtual files, the ExtractedBytes and
 * TotalExtractionBytes counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shell;
using Fluffy.Archive.Comparers;
using Fluffy.Library.DocumentContainer;
using Fluffy.Library.Mvvm;
using Fluffy.Library.Mvvm.Commands;
using Fluffy.Archive.DragDropEngine;
using Fluffy.Library.Utils;
using SevenZip;

namespace Fluffy.Archive
{
    public class ArchiveDocumentViewModel : DocumentViewModelBase
    {
        private readonly ArchiveDocumentModel _model;
        /// <summary>
        /// Synthetic top of the tree that holds every entry without a backslash in its path; it has
        /// no "..." entry of its own.
        /// </summary>
        private readonly ArchiveEntityViewModel _rootFolder = new ArchiveEntityViewModel(new ArchiveFileInfo { FileName = "Root", IsDirectory = true});
        private readonly Command _openCommand;
        private readonly Command _copyCommand;
        private readonly Command _extractCommand;
        private IArchiveEntity _selectedFolder;
        private long _extractedBytes;
        private long _totalExtractionBytes;
        private IList _selectedItems;

        internal ArchiveDocumentViewModel(ArchiveDocumentModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            _model = model;

            // Open needs exactly one selected item, and that item must be a file, which lets
            // OnOpen() index SelectedItems[0] without further checks.
            _openCommand = new Command(
                OnOpen, () => SelectedItems != null && SelectedItems.Count == 1 && !(((IArchiveEntity)SelectedItems[0]).IsDirectory));

            _copyCommand = new Command(
                OnCopy, () => SelectedItems != null && SelectedItems.Count > 0);

            _extractCommand = new Command(
                OnExtract, () => SelectedItems != null && SelectedItems.Count > 0);

            List<ArchiveEntityViewModel> entities = _model.FilesNames.Select(x => new ArchiveEntityViewModel(x)).ToList();

            // Keys are full paths, and ToDictionary throws ArgumentException if two directory
            // entries share the same path.
            ArchiveEntityViewModel[] folders = entities.Where(x => x.IsDirectory).ToArray();

            Dictionary<string, ArchiveEntityViewModel> directoryByPath = folders.ToDictionary(x => x.FullFileName);

            // Entry order does not matter: GetDirectory creates any parent that has not been met
            // yet, and the dictionary returns that same node when the parent's own entry comes
            // later.
            for (int i = 0; i < entities.Count; i++)
            {
                ArchiveEntityViewModel entity = entities[i];
                if (entity.FullFileName.Contains("\\"))
                {
                    // For example, "a\b\c.txt" gives directoryName "a\b", which GetDirectory
                    // resolves or creates, creating "a" under the root first if needed.
                    string directoryName = entity.FullFileName.Substring(0, entity.FullFileName.LastIndexOf("\\", StringComparison.InvariantCulture));

                    ArchiveEntityViewModel directory = GetDirectory(directoryName, directoryByPath);

                    directory.Children.Add(entity);

                    if (entity.IsDirectory)
                    {
                        // Insert at 0 rather than Add, because children may already have been
                        // attached to this directory through the dictionary before its own entry
                        // was reached; this keeps "..." first.
                        entity.Children.Insert(0, new RootFolderArchiveEntityViewModel(directory));
                    }
                }
                else
                {
                    _rootFolder.Children.Add(entity);

                    if (entity.IsDirectory)
                    {
                        entity.Children.Insert(0, new RootFolderArchiveEntityViewModel(_rootFolder));
                    }
                }
            }

            SelectedFolder = _rootFolder;

            ProgressMessage = "Extracting...";
        }

        /// <summary>
        /// Returns the node for a directory path and recursively creates and links any missing
        /// ancestors, registering each new node so later lookups reuse it.
        /// </summary>
        private ArchiveEntityViewModel GetDirectory(string directoryName, Dictionary<string, ArchiveEntityViewModel> directoryByPath)
        {
            ArchiveEntityViewModel existing;
            if (directoryByPath.TryGetValue(directoryName, out existing))
            {
                return existing;
            }

            ArchiveEntityViewModel result = new ArchiveEntityViewModel(new ArchiveFileInfo { FileName = directoryName, IsDirectory = true});

            if (directoryName.Contains("\\"))
            {
                ArchiveEntityViewModel parentDirectory = GetDirectory(directoryName.Substring(0, directoryName.LastIndexOf("\\", StringComparison.InvariantCulture)), directoryByPath);
                parentDirectory.Children.Add(result);
                // The new node has no children yet, so Add places the "..." back-link at index 0.
                result.Children.Add(new RootFolderArchiveEntityViewModel(parentDirectory));
            }
            else
            {
                _rootFolder.Children.Add(result);
                result.Children.Add(new RootFolderArchiveEntityViewModel(_rootFolder));
            }

            directoryByPath.Add(directoryName, result);

            return result;
        }

        public string ArchiveName
        {
            get
            {
                return _model.ArchiveName;
            }
        }

        public long ExtractedBytes
        {
            get
            {
                return _extractedBytes;
            }
            set
            {
                _extractedBytes = value;

                ProgressValue = _extractedBytes/Convert.ToDouble(TotalExtractionBytes);
            }
        }

        public long TotalExtractionBytes
        {
            get
            {
                return _totalExtractionBytes;
            }
            set
            {
                _totalExtractionBytes = value;
            }
        }

        public System.Windows.Data.ListCollectionView FilesNames
        {
            get
            {
                // Uses the default collection view of the current folder's children and reassigns
                // the custom sort each time the property is read.
                var result = (System.Windows.Data.ListCollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(_selectedFolder.Children);
                result.CustomSort = new ArchiveContentNameComparer();
                return result;
            }
        }

        public IArchiveEntity SelectedFolder
        {
            get
            {
                return _selectedFolder;
            }
            set
            {
                // Null and the current folder are ignored, so no change notification fires for
                // them.
                if (ReferenceEquals(_selectedFolder, value) || value == null)
                {
                    return;
                }
                _selectedFolder = value;
                OnPropertyChanged("SelectedFolder");
                // FilesNames is computed from _selectedFolder, so the list only rebinds when it is
                // told the folder changed.
                OnPropertyChanged("FilesNames");

                // Lets a bound tree view highlight and open the chosen node. When the value is a
                // "..." entry, these calls set the flags on the parent folder it wraps.
                _selectedFolder.IsSelected = true;
                _selectedFolder.IsExpanded = true;
            }
        }

        public IArchiveEntity[] RootFolderAsArray
        {
            get
            {
                // Wraps the root in an array so a tree control can bind to it as a single
                // top-level item.
                return new IArchiveEntity[] {_rootFolder};
            }
        }

        public IList<IArchiveEntity> Folders
        {
            get
            {
                // Top-level directories, with "..." back-links left out.
                return _rootFolder.Children.Where(x => x.IsDirectory && !x.IsRoot).ToArray();
            }
        }

        public ICommand ExtractCommand
        {
            get
            {
                return _extractCommand;
            }
        }

        public override ICommand CutCommand
        {
            get
            {
                // Cut, Paste, Save and SaveAs each return a new DisabledCommand on every read.
                return new DisabledCommand();
            }
        }

        public override ICommand CopyCommand
        {
            get
            {
                return _copyCommand;
            }
        }

        public ICommand OpenCommand
        {
            get
            {
                return _openCommand;
            }
        }

        public override ICommand PasteCommand
        {
            get
            {
                return new DisabledCommand();
            }
        }

        public override ICommand SaveCommand
        {
            get
            {
                return new DisabledCommand();
            }
        }

        public override ICommand SaveAsCommand
        {
            get
            {
                return new DisabledCommand();
            }
        }

        #region Menu Stuff

        public override CommandsContainer Menu1
        {
            get
            {
                return new CommandsContainer("Archive")
                {
                    Children =
                    {
                        new CommandItem("Open Selected Item", OpenCommand),
                        new SeparatorItem(),
                        new CommandItem("Extract Selected Items...", ExtractCommand),
                        new CommandItem("Extract All...", ExtractAllCommand)
                    }
                };
            }
        }

        public override CommandsContainer Menu2
        {
            get
            {
                return new CommandsContainer(null);
            }
        }

        public override CommandsContainer Menu3
        {
            get
            {
                return new CommandsContainer(null);
            }
        }

        #endregion

        public override void Close()
        {
        }

        public ICommand ExtractForFileCommand
        {
            get
            {
                // This and the following command properties create a new Command instance on every
                // read.
                return new Command<IArchiveEntity>(OnExtract);
            }
        }

        public ICommand ExtractAllCommand
        {
            get
            {
                return new Command(OnExtractAll);
            }
        }

        public ICommand DragDropCommand
        {
            get
            {
                return new Command<IList>(DoDragDrop);
            }
        }

        public ICommand DragDropForFileCommand
        {
            get
            {
                return new Command<IArchiveEntity>(DoDragDrop);
            }
        }

        public ICommand OpenSelectedEntityCommand
        {
            get
            {
                return new Command<IArchiveEntity>(OpenEntity);
            }
        }

        private void OpenEntity(IArchiveEntity entity)
        {
            if (entity == null)
            {
                return;
            }

            // Directories are navigated into instead of being extracted.
            if (entity.IsDirectory)
            {
                OpenDirectory(entity);
                return;
            }

            OnOpen(entity);
        }

        public IList SelectedItems
        {
            get
            {
                return _selectedItems;
            }
            set
            {
                _selectedItems = value;
                // All three commands read SelectedItems in their can-execute checks, so each one
                // must be told to re-query when it changes.
                _openCommand.RaiseCanExecuteChanged();
                _copyCommand.RaiseCanExecuteChanged();
                _extractCommand.RaiseCanExecuteChanged();
            }
        }

        private void OnExtract()
        {
            if (SelectedItems == null)
            {
                return;
            }

            OnExtract(SelectedItems);
        }
        
        private void OnExtract(IArchiveEntity item)
        {
            if (item == null)
            {
                return;
            }

            OnExtract(new[] {item});
        }

        /// <summary>
        /// Does nothing for an empty list or when the folder dialog returns null or empty.
        /// Otherwise it extracts on a background thread and resets the taskbar progress in finally,
        /// even if extraction throws.
        /// </summary>
        private void OnExtract(IList files)
        {
            if (files.Count == 0)
            {
                return;
            }

            string dir = PathUtils.SelectDirectory("Select folder to extract the files.");
            if (string.IsNullOrEmpty(dir))
            {
                return;
            }

            ThreadUtils.StartThread(() =>
            {
                try
                {
                    ProgressValue = 0;
                    ProgressState = TaskbarItemProgressState.Normal;

                    // Copies the entities into an array first, so the worker thread does not
                    // iterate the live selection list.
                    ExtractFiles(files.Cast<IArchiveEntity>().ToArray(), dir);
                }
                finally
                {
                    ProgressState = TaskbarItemProgressState.None;
                }
            });
        }

        private void OnExtractAll()
        {
            if (_rootFolder.Children.Count == 0)
            {
                return;
            }

            string dir = PathUtils.SelectDirectory("Select folder to extract the files.");
            if (string.IsNullOrEmpty(dir))
            {
                return;
            }

            ThreadUtils.StartThread(() =>
            {
                try
                {
                    ProgressValue = 0;
                    ProgressState = TaskbarItemProgressState.Normal;

                    // The root holds no "..." entry, so its children can be passed without
                    // filtering.
                    ExtractFiles(_rootFolder.Children, dir);
                }
                finally
                {
                    ProgressState = TaskbarItemProgressState.None;
                }
            });
        }
        
        /// <summary>
        /// Walks the selection depth-first. Each directory adds its name to the target path, and
        /// each file is extracted into the folder built up so far.
        /// </summary>
        private void ExtractFiles(IList<IArchiveEntity> items, string folder)
        {
            for (int i = 0; i < items.Count; i++)
            {
                IArchiveEntity item = items[i];
                if (item.IsDirectory)
                {
                    string subFolder = string.IsNullOrEmpty(folder) ? item.FileName : Path.Combine(folder, item.FileName);
                    // Skips any directory whose combined path resolves outside the current target;
                    // for example, a name of ".." would resolve to the parent of the target
                    // folder.
                    if (!IsInsideFolder(folder, subFolder))
                    {
                        continue;
                    }

                    // "..." entries are removed here; otherwise recursion would step back into the
                    // parent folder.
                    ExtractFiles(item.Children.Where(x => !x.IsRoot).ToArray(), subFolder);
                    continue;
                }

                _model.Extract(item.Info, folder);
            }
        }

        /// <summary>
        /// Both paths are made absolute, trimmed of trailing separators, and then given exactly one
        /// separator. As a result, "C:\out2\" does not match the base "C:\out\", while "C:\out\x\"
        /// does. An empty path stands for the current directory. The comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
        
        private void OpenDirectory(IArchiveEntity item)
        {
            if (item == null || !item.IsDirectory)
            {
                return;
            }

            SelectedFolder = item;
        }

        private void DoDragDrop(IArchiveEntity entity)
        {
            if (entity == null)
            {
                return;
            }

            DoDragDrop(new[] { entity });
        }

        private void OnCopy()
        {
            if (SelectedItems == null)
            {
                return;
            }

            // ToArray inside GetDescriptors walks the whole selection now, so TotalExtractionBytes
            // is complete before any bytes are read.
            VirtualFileDataObject.FileDescriptor[] descriptors = GetDescriptors(SelectedItems.Cast<IArchiveEntity>());

            // The first callback sets taskbar progress to Normal and resets it to 0 when the shell
            // starts the transfer; the second clears it when the transfer ends.
            var data = new VirtualFileDataObject(e =>
            {
                ProgressValue = 0;
                ProgressState = TaskbarItemProgressState.Normal;
            }, e =>
            {
                ProgressState = TaskbarItemProgressState.None;
            })
            {
                IsAsynchronous = true
            };

            data.SetData(descriptors);

            // Right button selects the clipboard path in DoDragDropOrClipboardSetDataObject, and
            // Copy is advertised as the preferred drop effect.
            DoDragDropOrClipboardSetDataObject(MouseButton.Right, Application.Current.MainWindow, data, DragDropEffects.Copy);
        }

        private void OnOpen()
        {
            // Safe to index without checks only because OnOpen's can-execute requires exactly one
            // selected file.
            IArchiveEntity first = (IArchiveEntity)SelectedItems[0];
            OnOpen(first);
        }

        private void OnOpen(IArchiveEntity entity)
        {
            ThreadUtils.StartThread(() =>
            {
                string tempFolder = Path.GetTempPath();
                // The path under the system temp folder is built from the entry's file name; after
                // extraction, it is passed to Process.Start.
                string destinationPath = Path.Combine(tempFolder, entity.FileName);

                try
                {
                    ProgressValue = 0;
                    ProgressState = TaskbarItemProgressState.Normal;

                    ExtractFiles(new[] { entity }, tempFolder);

                    System.Diagnostics.Process.Start(destinationPath);
                }
                finally
                {
                    ProgressState = TaskbarItemProgressState.None;
                }
            });
        }

        private void DoDragDrop(IList items)
        {
            VirtualFileDataObject.FileDescriptor[] descriptors = GetDescriptors(items.Cast<IArchiveEntity>());

            var data = new VirtualFileDataObject(e =>
            {
                ProgressValue = 0;
                ProgressState = TaskbarItemProgressState.Normal;
            }, e =>
            {
                ProgressState = TaskbarItemProgressState.None;
            })
            {
                IsAsynchronous = true
            };

            data.SetData(descriptors);

            // Left button selects a real drag operation, and it offers Move instead of Copy.
            DoDragDropOrClipboardSetDataObject(MouseButton.Left, Application.Current.MainWindow, data, DragDropEffects.Move);
        }

        /// <summary>
        /// Resets both byte counters before a new transfer and flattens every selected entry,
        /// including folder contents, into one descriptor list.
        /// </summary>
        private VirtualFileDataObject.FileDescriptor[] GetDescriptors(IEnumerable<IArchiveEntity> items)
        {
            ExtractedBytes = 0;
            TotalExtractionBytes = 0;

            return items.SelectMany(x => GetDescriptors(x, string.Empty)).ToArray();
        }

        /// <summary>
        /// Yields one descriptor per file. Names are relative paths such as "docs\a.txt" for a file
        /// a.txt inside a selected folder docs. Folders themselves yield no descriptor.
        /// </summary>
        private IEnumerable<VirtualFileDataObject.FileDescriptor> GetDescriptors(IArchiveEntity info, string folder)
        {
            if (info.IsDirectory)
            {
                string subFolder = string.IsNullOrEmpty(folder) ? info.FileName : Path.Combine(folder, info.FileName);
                // Uses the same containment check as ExtractFiles, so a folder name that resolves
                // outside its parent's path is skipped along with its contents.
                if (!IsInsideFolder(folder, subFolder))
                {
                    yield break;
                }

                for (int i = 0; i < info.Children.Count; i++)
                {
                    IArchiveEntity item = info.Children[i];

                    if (item.IsRoot)
                    {
                        continue;
                    }

                    foreach (var childDescriptor in GetDescriptors(item, subFolder))
                    {
                        yield return childDescriptor;
                    }
                }

                yield break;
            }

            string fileName = Path.GetFileName(info.Info.FileName);
            long length = Convert.ToInt64(info.Info.Size);

            // Each file's size is added here, and this total is the denominator used by
            // ExtractedBytes.
            TotalExtractionBytes += length;

            ZipStream stream = new ZipStream();

            ZipStreamWrapper zipStreamWrapper = new ZipStreamWrapper(stream);

            // The length is set in advance from the archive's recorded size, before any data has
            // been written.
            zipStreamWrapper.SetLength(Convert.ToInt64(info.Info.Size));

            // Extraction into the stream starts only when the receiver first reads, so nothing is
            // unpacked for a drag that is cancelled.
            stream.OnFirstRead += () =>
            {
                _model.ExtractIntoStreamAsync(info.Info, zipStreamWrapper);
            };

            stream.ProgressChanged += readBytes =>
            {
                // Each chunk read increases ExtractedBytes, which in turn recomputes
                // ProgressValue.
                ExtractedBytes += readBytes;
            };

            VirtualFileDataObject.FileDescriptor descriptor = new VirtualFileDataObject.FileDescriptor
            {
                Name = string.IsNullOrEmpty(folder) ? fileName : Path.Combine(folder, fileName),
                StreamContents = stream,
                Length = length
            };

            yield return descriptor;
        }

        /// <summary>
        /// Any mouse button other than Left or Right does nothing. A COMException from drag-drop or
        /// the clipboard is caught and ignored.
        /// </summary>
        private static void DoDragDropOrClipboardSetDataObject(MouseButton button, DependencyObject dragSource, VirtualFileDataObject virtualFileDataObject, DragDropEffects allowedEffects)
        {
            try
            {
                if (button == MouseButton.Left)
                {
                    VirtualFileDataObject.DoDragDrop(dragSource, virtualFileDataObject, allowedEffects);
                }
                else if (button == MouseButton.Right)
                {
                    virtualFileDataObject.PreferredDropEffect = allowedEffects;
                    Clipboard.SetDataObject(virtualFileDataObject);
                }
            }
            catch (COMException)
            {
            }
        }
    }

    /// <summary>
    /// Represents the "..." entry placed first in a folder's children. It passes most members
    /// through to the parent folder it wraps, so selecting it opens the parent. IsRoot returning
    /// true is how tree walks and folder lists recognise and skip it.
    /// </summary>
    public class RootFolderArchiveEntityViewModel : IArchiveEntity
    {
        private readonly IArchiveEntity _source;

        public RootFolderArchiveEntityViewModel(IArchiveEntity source)
        {
            _source = source;
        }

        public string FullFileName
        {
            get
            {
                return _source.FullFileName;
            }
        }

        public string FileName
        {
            get
            {
                return Path.GetFileName(_source.FullFileName);
            }
        }

        public ulong Size
        {
            get
            {
                return _source.Size;
            }
        }

        public string SizeTitle
        {
            get
            {
                return _source.SizeTitle;
            }
        }

        /// <summary>
        /// The "..." entry shows no date: MinValue with an empty title.
        /// </summary>
        public DateTime LastWriteTime
        {
            get
            {
                return DateTime.MinValue;
            }
        }

        public string LastWriteTimeTitle
        {
            get
            {
                return string.Empty;
            }
        }

        public ImageSource Icon
        {
            get
            {
                return UiUtils.GetDirectoryIcon(false, true);
            }
        }

        public string DisplayName
        {
            get
            {
                return "...";
            }
        }

        public bool IsDirectory
        {
            get
            {
                return true;
            }
        }

        public ArchiveFileInfo Info
        {
            get
            {
                return _source.Info;
            }
        }

        /// <summary>
        /// Returns the parent's own list, not a copy, so this entry shows exactly the parent's
        /// contents.
        /// </summary>
        public List<IArchiveEntity> Children
        {
            get
            {
                return _source.Children;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _source.IsSelected;
            }
            set
            {
                _source.IsSelected = value;
            }
        }

        public bool IsExpanded
        {
            get
            {
                return _source.IsExpanded;
            }
            set
            {
                _source.IsExpanded = value;
            }
        }

        public bool IsRoot
        {
            get
            {
                return true;
            }
        }
    }
}
