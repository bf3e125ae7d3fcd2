using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace Fluffy.Archive.DragDropEngine
{
    /// <summary>
    /// Offers archive entries to Explorer as virtual files: FileGroupDescriptorW names them, and
    /// FileContents gives each one's stream, which is read only when the drop target asks for it.
    /// </summary>
    internal class VirtualFileDataObject : IDataObject, IAsyncOperation
    {
        private const int DataEFormatEtc = unchecked((int)0x80040064);
        private const int NotImplemented = unchecked((int)0x80004001);
        private const int AdviseNotSupported = unchecked((int)0x80040003);
        private const uint FileSizeAndProgressUiFlags = 0x4040;

        private readonly Action<VirtualFileDataObject> _startAction;
        private readonly Action<VirtualFileDataObject> _endAction;
        /// <summary>
        /// Each offered format, with a factory that builds a fresh handle every time a target asks
        /// for it.
        /// </summary>
        private readonly List<DataEntry> _data = new List<DataEntry>();
        /// <summary>
        /// True between StartOperation and EndOperation; while set, DoDragDrop leaves the end
        /// action to EndOperation.
        /// </summary>
        private bool _isInOperation;

        /// <summary>
        /// The start and end actions run when an asynchronous operation starts and ends, and around
        /// a drag that is not asynchronous.
        /// </summary>
        public VirtualFileDataObject(Action<VirtualFileDataObject> startAction, Action<VirtualFileDataObject> endAction)
        {
            _startAction = startAction;
            _endAction = endAction;
        }

        public bool IsAsynchronous { get; set; }

        public DragDropEffects PreferredDropEffect
        {
            // A 4-byte block holding the effect as an int; lindex -1 offers it for any index.
            set { AddData("Preferred DropEffect", -1, TYMED.TYMED_HGLOBAL, () => ToHGlobal(BitConverter.GetBytes((int)value))); }
        }

        /// <summary>
        /// Offers a FILEGROUPDESCRIPTORW naming the files, and FileContents for each index.
        /// </summary>
        public void SetData(IEnumerable<FileDescriptor> files)
        {
            // One pass over files, so the descriptor count, the descriptor order and the
            // FileContents indices all agree.
            FileDescriptor[] descriptors = files.ToArray();

            var bytes = new MemoryStream();
            var writer = new BinaryWriter(bytes, Encoding.Unicode);
            // The count comes first, then one 592-byte FILEDESCRIPTORW per file: 2 files give 4 +
            // 2 * 592 = 1188 bytes.
            writer.Write((uint)descriptors.Length);
            foreach (var descriptor in descriptors)
            {
                writer.Write(FileSizeAndProgressUiFlags);
                // clsid, sizel, pointl, file attributes and the three file times stay empty.
                writer.Write(new byte[60]);
                // The size goes as high and low 32-bit halves: 5368709120 bytes writes 1, then
                // 1073741824.
                writer.Write((uint)(descriptor.Length >> 32));
                writer.Write((uint)descriptor.Length);
                // Encoding.Unicode writes each char as two bytes; '\0' padding fills the 260-char
                // name field, and a longer name is cut to its first 260 chars.
                writer.Write(descriptor.Name.PadRight(260, '\0').ToCharArray(0, 260));
            }
            byte[] groupDescriptor = bytes.ToArray();
            // The bytes are copied into a new block on each request.
            AddData("FileGroupDescriptorW", -1, TYMED.TYMED_HGLOBAL, () => ToHGlobal(groupDescriptor));

            for (int i = 0; i < descriptors.Length; i++)
            {
                // Read into a local so each closure keeps its own file's stream; every request
                // wraps that same stream, so a second request goes on from where the first
                // stopped.
                Stream stream = descriptors[i].StreamContents;
                // lindex i ties this stream to the i-th descriptor above.
                AddData("FileContents", i, TYMED.TYMED_ISTREAM, () => Marshal.GetComInterfaceForObject(new ComStream(stream), typeof(IStream)));
            }
        }

        /// <summary>
        /// Runs the start action, then the blocking WPF drag. Once the target has called
        /// StartOperation, the end action waits for EndOperation; otherwise it runs here, even when
        /// the drag throws.
        /// </summary>
        public static void DoDragDrop(DependencyObject dragSource, VirtualFileDataObject dataObject, DragDropEffects allowedEffects)
        {
            if (dataObject._startAction != null)
            {
                dataObject._startAction(dataObject);
            }
            try
            {
                DragDrop.DoDragDrop(dragSource, dataObject, allowedEffects);
            }
            finally
            {
                if (!dataObject._isInOperation && dataObject._endAction != null)
                {
                    dataObject._endAction(dataObject);
                }
            }
        }

        /// <summary>
        /// Entries are kept in the order added, and Find takes the first that fits.
        /// </summary>
        private void AddData(string format, int index, TYMED tymed, Func<IntPtr> getHandle)
        {
            var formatEtc = new FORMATETC
            {
                cfFormat = (short)DataFormats.GetDataFormat(format).Id,
                dwAspect = DVASPECT.DVASPECT_CONTENT,
                lindex = index,
                tymed = tymed
            };
            _data.Add(new DataEntry { Format = formatEtc, GetHandle = getHandle });
        }

        private static IntPtr ToHGlobal(byte[] bytes)
        {
            IntPtr result = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, result, bytes.Length);
            return result;
        }

        /// <summary>
        /// An entry fits when the format id is the same, one of the asked media kinds matches, and
        /// its lindex is -1 or the asked one; null when none fits.
        /// </summary>
        private DataEntry Find(FORMATETC format)
        {
            return _data.FirstOrDefault(x => x.Format.cfFormat == format.cfFormat
                && (x.Format.tymed & format.tymed) != 0
                && (x.Format.lindex == -1 || x.Format.lindex == format.lindex));
        }

        #region IDataObject

        public void GetData(ref FORMATETC format, out STGMEDIUM medium)
        {
            medium = new STGMEDIUM();
            DataEntry entry = Find(format);
            if (entry == null)
            {
                throw Marshal.GetExceptionForHR(DataEFormatEtc);
            }

            medium.tymed = entry.Format.tymed;
            // The handle is built only now, so a file's stream is wrapped only when the target
            // asks for that file.
            medium.unionmember = entry.GetHandle();
        }

        public void GetDataHere(ref FORMATETC format, ref STGMEDIUM medium)
        {
            throw new NotImplementedException();
        }

        public int QueryGetData(ref FORMATETC format)
        {
            return Find(format) != null ? 0 : DataEFormatEtc;
        }

        public int GetCanonicalFormatEtc(ref FORMATETC formatIn, out FORMATETC formatOut)
        {
            formatOut = formatIn;
            return NotImplemented;
        }

        public void SetData(ref FORMATETC formatIn, ref STGMEDIUM medium, bool release)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Lists each offered format once, for any index.
        /// </summary>
        public IEnumFORMATETC EnumFormatEtc(DATADIR direction)
        {
            if (direction != DATADIR.DATADIR_GET)
            {
                throw new NotImplementedException();
            }

            // FileContents is added once per file; grouping by format id lists it once, with
            // lindex -1 standing for every index.
            FORMATETC[] formats = _data.GroupBy(x => x.Format.cfFormat).Select(x =>
            {
                FORMATETC format = x.First().Format;
                format.lindex = -1;
                return format;
            }).ToArray();

            IEnumFORMATETC result;
            // The shell builds the standard enumerator over the array; a failed HRESULT is thrown
            // as an exception.
            Marshal.ThrowExceptionForHR(SHCreateStdEnumFmtEtc((uint)formats.Length, formats, out result));
            return result;
        }

        public int DAdvise(ref FORMATETC format, ADVF advf, IAdviseSink adviseSink, out int connection)
        {
            connection = 0;
            return AdviseNotSupported;
        }

        public void DUnadvise(int connection)
        {
            throw new NotImplementedException();
        }

        public int EnumDAdvise(out IEnumSTATDATA enumAdvise)
        {
            enumAdvise = null;
            return AdviseNotSupported;
        }

        #endregion

        #region IAsyncOperation

        void IAsyncOperation.SetAsyncMode(int fDoOpAsync)
        {
            IsAsynchronous = fDoOpAsync != 0;
        }

        void IAsyncOperation.GetAsyncMode(out int pfIsOpAsync)
        {
            // -1 is a nonzero BOOL, read as true by COM callers.
            pfIsOpAsync = IsAsynchronous ? -1 : 0;
        }

        void IAsyncOperation.StartOperation(IBindCtx pbcReserved)
        {
            _isInOperation = true;
            if (_startAction != null)
            {
                _startAction(this);
            }
        }

        void IAsyncOperation.InOperation(out int pfInAsyncOp)
        {
            pfInAsyncOp = _isInOperation ? -1 : 0;
        }

        void IAsyncOperation.EndOperation(int hResult, IBindCtx pbcReserved, uint dwEffects)
        {
            _isInOperation = false;
            if (_endAction != null)
            {
                _endAction(this);
            }
        }

        #endregion

        [DllImport("shell32.dll")]
        private static extern int SHCreateStdEnumFmtEtc(uint cfmt, FORMATETC[] afmt, out IEnumFORMATETC ppenumFormatEtc);

        /// <summary>
        /// One file offered to the drop target: Name is a path relative to the drop folder.
        /// </summary>
        public class FileDescriptor
        {
            /// <summary>
            /// Length is written into the descriptor as the file's size.
            /// </summary>
            public string Name { get; set; }
            public Stream StreamContents { get; set; }
            public long Length { get; set; }
        }

        private class DataEntry
        {
            public FORMATETC Format { get; set; }
            public Func<IntPtr> GetHandle { get; set; }
        }

        /// <summary>
        /// A COM IStream over a forward-only stream, for FileContents.
        /// </summary>
        private class ComStream : IStream
        {
            private readonly Stream _stream;

            public ComStream(Stream stream)
            {
                _stream = stream;
            }

            public void Read(byte[] pv, int cb, IntPtr pcbRead)
            {
                // Reads at most cb bytes; over a ZipStream this waits for extracted bytes, and
                // fewer, or 0 at the end, are reported through pcbRead.
                int read = _stream.Read(pv, 0, cb);
                if (pcbRead != IntPtr.Zero)
                {
                    Marshal.WriteInt32(pcbRead, read);
                }
            }

            public void Stat(out STATSTG pstatstg, int grfStatFlag)
            {
                // cbSize reports the whole length before any byte is read; the other fields stay
                // empty.
                pstatstg = new STATSTG { type = 2, cbSize = _stream.Length };
            }

            /// <summary>
            /// The stream cannot move; a seek to where it stands, from any origin, tells that position.
            /// </summary>
            public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
            {
                // STREAM_SEEK values line up with SeekOrigin's 0, 1 and 2. After 100 bytes read,
                // (0, Current) and (100, Begin) both report 100; (50, Begin) throws.
                long target = dlibMove;
                if (dwOrigin == (int)SeekOrigin.Current)
                {
                    target += _stream.Position;
                }
                else if (dwOrigin == (int)SeekOrigin.End)
                {
                    target += _stream.Length;
                }
                if (target != _stream.Position)
                {
                    throw new NotImplementedException();
                }
                if (plibNewPosition != IntPtr.Zero)
                {
                    Marshal.WriteInt64(plibNewPosition, _stream.Position);
                }
            }

            public void Clone(out IStream ppstm)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Nothing is buffered, so there is nothing to commit.
            /// </summary>
            public void Commit(int grfCommitFlags)
            {
            }

            public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
            {
                throw new NotImplementedException();
            }

            public void LockRegion(long libOffset, long cb, int dwLockType)
            {
                throw new NotImplementedException();
            }

            public void Revert()
            {
                throw new NotImplementedException();
            }

            public void SetSize(long libNewSize)
            {
                throw new NotImplementedException();
            }

            public void UnlockRegion(long libOffset, long cb, int dwLockType)
            {
                throw new NotImplementedException();
            }

            public void Write(byte[] pv, int cb, IntPtr pcbWritten)
            {
                throw new NotImplementedException();
            }
        }
    }
}
