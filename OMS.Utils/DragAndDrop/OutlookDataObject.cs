/*
 * Reads what Outlook drags into a WPF drop. File group descriptor buffers are parsed into names,
 * and file contents are fetched one index at a time through the COM IDataObject underneath,
 * because the managed GetData takes no item index. Each item arrives as an HGLOBAL, an IStream or
 * an IStorage; it is copied into a MemoryStream and the COM medium is released afterwards.
 * ReadFileContents reads the names first to learn how many items to ask for.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using ComDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace OMS.Utils.DragAndDrop
{
    /// <summary>
    /// Wraps the data of a drop and reads the items Outlook puts on it: the names from
    /// "FileGroupDescriptorW"/"FileGroupDescriptor" as string[] and the bodies from "FileContents"
    /// as MemoryStream[], one per descriptor index. Any other format is read from the wrapped data.
    /// </summary>
    public class OutlookDataObject
    {
        /// <summary>
        /// GetData matches a requested format against these names exactly; any other spelling goes
        /// to the wrapped data unchanged.
        /// </summary>
        private const string FileGroupDescriptorW = "FileGroupDescriptorW";
        private const string FileGroupDescriptor = "FileGroupDescriptor";
        private const string FileContents = "FileContents";

        // FILEDESCRIPTOR: dwFlags, clsid, sizel, pointl, dwFileAttributes, three FILETIMEs,
        // nFileSizeHigh, nFileSizeLow (72 bytes), then cFileName[MAX_PATH].
        private const int FileNameOffset = 72;
        /// <summary>
        /// Characters in cFileName, so a record is 72 + 260 = 332 bytes for ANSI and 72 + 520 = 592
        /// bytes for unicode.
        /// </summary>
        private const int MaxPath = 260;

        /// <summary>
        /// For FileContents this object must also implement the COM IDataObject, otherwise
        /// ReadFileContents gives null.
        /// </summary>
        private readonly System.Windows.IDataObject _data;

        public OutlookDataObject(System.Windows.IDataObject data)
        {
            _data = data;
        }

        public bool GetDataPresent(string format)
        {
            return _data.GetDataPresent(format);
        }

        /// <summary>
        /// Descriptor formats come back as string[] and FileContents as MemoryStream[]; a
        /// descriptor format whose data is not a Stream gives null.
        /// </summary>
        public object GetData(string format)
        {
            switch (format)
            {
                case FileGroupDescriptorW:
                    return ReadFileGroupDescriptor(_data.GetData(FileGroupDescriptorW) as Stream, true);
                case FileGroupDescriptor:
                    return ReadFileGroupDescriptor(_data.GetData(FileGroupDescriptor) as Stream, false);
                case FileContents:
                    return ReadFileContents();
                default:
                    return _data.GetData(format);
            }
        }

        /// <summary>
        /// Reads the file names of a FILEGROUPDESCRIPTORW (unicode) or FILEGROUPDESCRIPTORA buffer:
        /// a 4-byte item count followed by that many FILEDESCRIPTOR records, each name ending at its
        /// first NUL. A null stream gives null; a buffer shorter than its count says throws.
        /// </summary>
        internal static string[] ReadFileGroupDescriptor(Stream stream, bool unicode)
        {
            if (stream == null)
            {
                return null;
            }

            // The stream is copied whole so records can be read by offset; it is read from its
            // current position to its end and is not disposed here.
            byte[] buffer;
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                buffer = memory.ToArray();
            }

            if (buffer.Length < 4)
            {
                throw new InvalidDataException("File group descriptor has no item count.");
            }

            var charSize = unicode ? 2 : 1;
            var descriptorSize = FileNameOffset + MaxPath * charSize;
            // The count is unsigned and read in the machine's byte order.
            var count = BitConverter.ToUInt32(buffer, 0);

            // The long cast keeps a large count from overflowing the size check; for example, one
            // unicode record needs 4 + 592 = 596 bytes.
            if (4 + (long)count * descriptorSize > buffer.Length)
            {
                throw new InvalidDataException("File group descriptor is shorter than its item count.");
            }

            var names = new string[count];
            for (var i = 0; i < count; i++)
            {
                // Example: item 1 of a unicode buffer has its name at 4 + 592 + 72 = 668.
                var start = 4 + i * descriptorSize + FileNameOffset;
                var length = 0;
                // At most MaxPath characters are scanned, so a name with no NUL is cut at 260; the
                // size check above keeps every scanned byte inside the buffer.
                while (length < MaxPath && !IsNul(buffer, start + length * charSize, charSize))
                {
                    length++;
                }

                // length counts characters, so the unicode name spans twice as many bytes.
                names[i] = unicode
                    ? Encoding.Unicode.GetString(buffer, start, length * 2)
                    : ReadAnsi(buffer, start, length);
            }

            return names;
        }

        /// <summary>
        /// A unicode NUL needs both bytes zero, since a single zero byte is part of many UTF-16
        /// characters.
        /// </summary>
        private static bool IsNul(byte[] buffer, int offset, int charSize)
        {
            return charSize == 1
                ? buffer[offset] == 0
                : buffer[offset] == 0 && buffer[offset + 1] == 0;
        }

        /// <summary>
        /// ANSI names are in the system code page, which Marshal reads as the shell wrote it.
        /// </summary>
        private static string ReadAnsi(byte[] buffer, int offset, int length)
        {
            // The buffer is pinned so the address given to Marshal stays valid while it reads; the
            // handle is freed even if reading throws.
            var handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStringAnsi(handle.AddrOfPinnedObject() + offset, length);
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Asks the drop source for "FileContents" once per descriptor index (lindex), since Outlook
        /// hands each attachment or message out separately.
        /// </summary>
        private MemoryStream[] ReadFileContents()
        {
            // The unicode descriptor is preferred when both kinds are present; the names only
            // supply the item count here.
            var names = GetDataPresent(FileGroupDescriptorW)
                ? (string[])GetData(FileGroupDescriptorW)
                : (string[])GetData(FileGroupDescriptor);

            // Without a descriptor or the COM interface there is nothing to ask for by index, so
            // the result is null.
            if (names == null || _data is not ComDataObject comData)
            {
                return null;
            }

            // Registered clipboard format ids lie in 0xC000 to 0xFFFF, above short.MaxValue; the
            // unchecked cast wraps them into the 16-bit cfFormat field even in a checked build.
            var contentsFormat = unchecked((short)System.Windows.DataFormats.GetDataFormat(FileContents).Id);
            var streams = new MemoryStream[names.Length];
            // There is one request per index in descriptor order, so streams[i] belongs to
            // names[i]; a failing request throws and no array is returned.
            for (var index = 0; index < names.Length; index++)
            {
                streams[index] = ReadFileContents(comData, contentsFormat, index);
            }

            return streams;
        }

        private static MemoryStream ReadFileContents(ComDataObject comData, short contentsFormat, int index)
        {
            // lindex selects the item, and the three TYMED flags let the source pick the medium
            // that the switch below reads.
            var format = new FORMATETC
            {
                cfFormat = contentsFormat,
                ptd = IntPtr.Zero,
                dwAspect = DVASPECT.DVASPECT_CONTENT,
                lindex = index,
                tymed = TYMED.TYMED_ISTREAM | TYMED.TYMED_ISTORAGE | TYMED.TYMED_HGLOBAL
            };

            // GetData throws on a failed HRESULT before the try is entered, so ReleaseStgMedium
            // runs only on a filled medium.
            comData.GetData(ref format, out var medium);
            try
            {
                switch (medium.tymed)
                {
                    case TYMED.TYMED_HGLOBAL:
                        return ReadHGlobal(medium.unionmember);
                    case TYMED.TYMED_ISTREAM:
                        return ReadStream((IStream)Marshal.GetObjectForIUnknown(medium.unionmember));
                    case TYMED.TYMED_ISTORAGE:
                        return ReadStorage((IStorage)Marshal.GetObjectForIUnknown(medium.unionmember));
                    default:
                        throw new NotSupportedException("FileContents medium " + medium.tymed + " is not supported.");
                }
            }
            finally
            {
                // Frees the HGLOBAL or releases the medium's interface after the bytes are copied
                // out; the runtime wrappers created above are released by their readers.
                ReleaseStgMedium(ref medium);
            }
        }

        private static MemoryStream ReadHGlobal(IntPtr hGlobal)
        {
            // The copy takes the block size GlobalSize reports, and the lock is undone in finally
            // even if copying throws.
            var size = (int)GlobalSize(hGlobal);
            var pointer = GlobalLock(hGlobal);
            try
            {
                var bytes = new byte[size];
                Marshal.Copy(pointer, bytes, 0, size);
                return new MemoryStream(bytes);
            }
            finally
            {
                GlobalUnlock(hGlobal);
            }
        }

        private static MemoryStream ReadStream(IStream stream)
        {
            try
            {
                var result = new MemoryStream();
                var chunk = new byte[4096];
                // IStream.Read reports its byte count through a pointer, so this small unmanaged
                // buffer receives it after each read of up to 4096 bytes; a count of zero ends the
                // loop.
                var bytesRead = Marshal.AllocCoTaskMem(sizeof(int));
                try
                {
                    while (true)
                    {
                        stream.Read(chunk, chunk.Length, bytesRead);
                        var read = Marshal.ReadInt32(bytesRead);
                        if (read <= 0)
                        {
                            break;
                        }
                        result.Write(chunk, 0, read);
                    }
                }
                finally
                {
                    Marshal.FreeCoTaskMem(bytesRead);
                }
                // Rewound so the caller reads from the start.
                result.Position = 0;
                return result;
            }
            finally
            {
                // Releases the runtime wrapper made by GetObjectForIUnknown; the medium's own
                // reference is freed by ReleaseStgMedium.
                Marshal.ReleaseComObject(stream);
            }
        }

        /// <summary>
        /// A whole Outlook message comes as a structured storage: it is copied into a compound file
        /// held in memory and those bytes (the .msg file) are returned.
        /// </summary>
        private static MemoryStream ReadStorage(IStorage storage)
        {
            ILockBytes lockBytes = null;
            IStorage copy = null;
            try
            {
                // A growable byte array in memory; true makes it free that memory when the object
                // is released.
                lockBytes = CreateILockBytesOnHGlobal(IntPtr.Zero, true);
                copy = StgCreateDocfileOnILockBytes(lockBytes, StgmCreate | StgmReadWrite | StgmShareExclusive, 0);
                // A zero exclude count, a null array and no name block copy every element of the
                // source storage.
                storage.CopyTo(0, null, IntPtr.Zero, copy);
                // The flush and commit both happen before Stat and ReadAt, so that the byte array
                // holds the finished compound file when its size is read.
                lockBytes.Flush();
                copy.Commit(0);

                // STATFLAG_NONAME leaves the name out, so no string is allocated that would need
                // freeing; cbSize is the byte length of the whole file.
                lockBytes.Stat(out var stat, 1 /* STATFLAG_NONAME */);
                var bytes = new byte[stat.cbSize];
                // The read count is not requested because the length already comes from Stat.
                lockBytes.ReadAt(0, bytes, bytes.Length, null);
                return new MemoryStream(bytes);
            }
            finally
            {
                // The objects are released in reverse order of creation, and the source storage
                // from the medium last, on success or failure.
                if (copy != null)
                {
                    Marshal.ReleaseComObject(copy);
                }
                if (lockBytes != null)
                {
                    Marshal.ReleaseComObject(lockBytes);
                }
                Marshal.ReleaseComObject(storage);
            }
        }

        /// <summary>
        /// STGM mode flags combined for StgCreateDocfileOnILockBytes.
        /// </summary>
        private const int StgmReadWrite = 0x00000002;
        private const int StgmShareExclusive = 0x00000010;
        private const int StgmCreate = 0x00001000;

        /// <summary>
        /// Win32 memory calls that ReadHGlobal uses to lock, unlock and size the HGLOBAL medium.
        /// </summary>
        [DllImport("kernel32.dll", ExactSpelling = true)]
        private static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll", ExactSpelling = true)]
        private static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("kernel32.dll", ExactSpelling = true)]
        private static extern UIntPtr GlobalSize(IntPtr hMem);

        [DllImport("ole32.dll", ExactSpelling = true)]
        private static extern void ReleaseStgMedium(ref STGMEDIUM pmedium);

        /// <summary>
        /// PreserveSig = false turns a failed HRESULT into an exception and returns the out
        /// interface as the method's result.
        /// </summary>
        [DllImport("ole32.dll", ExactSpelling = true, PreserveSig = false)]
        private static extern ILockBytes CreateILockBytesOnHGlobal(IntPtr hGlobal, bool fDeleteOnRelease);

        [DllImport("ole32.dll", ExactSpelling = true, PreserveSig = false)]
        private static extern IStorage StgCreateDocfileOnILockBytes(ILockBytes plkbyt, int grfMode, int reserved);

        /// <summary>
        /// COM calls these methods by vtable slot, so they must stay in this order; removing or
        /// moving one shifts every slot after it, even though only ReadAt, Flush and Stat are
        /// called.
        /// </summary>
        [ComImport, Guid("0000000a-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface ILockBytes
        {
            /// <summary>
            /// The array is marshalled out with its length taken from cb.
            /// </summary>
            void ReadAt(long ulOffset, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] pv, int cb, [Out] int[] pcbRead);
            void WriteAt(long ulOffset, IntPtr pv, int cb, [Out] int[] pcbWritten);
            void Flush();
            void SetSize(long cb);
            void LockRegion(long libOffset, long cb, int dwLockType);
            void UnlockRegion(long libOffset, long cb, int dwLockType);
            void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag);
        }

        /// <summary>
        /// IStorage follows the same slot rule; only CopyTo and Commit are called, and the other
        /// methods hold their places.
        /// </summary>
        [ComImport, Guid("0000000b-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IStorage
        {
            IStream CreateStream([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, int grfMode, int reserved1, int reserved2);
            IStream OpenStream([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IntPtr reserved1, int grfMode, int reserved2);
            IStorage CreateStorage([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, int grfMode, int reserved1, int reserved2);
            IStorage OpenStorage([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IntPtr pstgPriority, int grfMode, IntPtr snbExclude, int reserved);
            void CopyTo(int ciidExclude, [MarshalAs(UnmanagedType.LPArray)] Guid[] rgiidExclude, IntPtr snbExclude, IStorage pstgDest);
            void MoveElementTo([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IStorage pstgDest, [MarshalAs(UnmanagedType.LPWStr)] string pwcsNewName, int grfFlags);
            void Commit(int grfCommitFlags);
            void Revert();
            void EnumElements(int reserved1, IntPtr reserved2, int reserved3, out object ppenum);
            void DestroyElement([MarshalAs(UnmanagedType.LPWStr)] string pwcsName);
            void RenameElement([MarshalAs(UnmanagedType.LPWStr)] string pwcsOldName, [MarshalAs(UnmanagedType.LPWStr)] string pwcsNewName);
            void SetElementTimes([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IntPtr pctime, IntPtr patime, IntPtr pmtime);
            void SetClass(ref Guid clsid);
            void SetStateBits(int grfStateBits, int grfMask);
            void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag);
        }
    }
}
