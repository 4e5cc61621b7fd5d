/*
 * Lists and extracts files from a cabinet archive through the FDI functions in Cabinet.dll. The
 * file is read from disk and its contents go into memory, not to disk. The constructor creates one
 * FDI context that holds managed callbacks. Each public read runs one FDICopy pass, and during
 * that pass NOTIFY chooses which files to copy by looking at the FileMask, FilesToExtract and
 * FileList fields. Whichever public method calls FDICopy sets those fields first. The WRITE
 * callback then fills MemBuf, and the caller or ReadCallBack takes the bytes. Calls share this
 * state, so they must not overlap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Utils
{
    public class CabReader : IDisposable
    {
        /// <summary>
        /// This callback receives each extracted file's name and its bytes. Returning false stops
        /// the remaining extraction.
        /// </summary>
        public delegate bool CabReadCallBack(string name, MemoryStream content);

#region DLL Function Declarations

        [DllImport("Cabinet.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern IntPtr FDICreate([MarshalAs(UnmanagedType.FunctionPtr)] FNALLOC pfnalloc,
            [MarshalAs(UnmanagedType.FunctionPtr)] FNFREE pfnfree,
            [MarshalAs(UnmanagedType.FunctionPtr)] FNOPEN pfnopen,
            [MarshalAs(UnmanagedType.FunctionPtr)] FNREAD pfnread,
            [MarshalAs(UnmanagedType.FunctionPtr)] FNWRITE pfnwrite,
            [MarshalAs(UnmanagedType.FunctionPtr)] FNCLOSE pfnclose,
            [MarshalAs(UnmanagedType.FunctionPtr)] FNSEEK pfnseek,
            int cpuType,
            IntPtr perf);

        [DllImport("Cabinet.dll", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi)]
        private static extern int FDIDestroy(IntPtr hfdi);

        [DllImport("Cabinet.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int FDICopy(IntPtr hfdi, string pszCabinet, string pszCabPath, int flags,
            FDINOTIFY pfnfdin, IntPtr pfnfdid, IntPtr pvUser);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern IntPtr CreateFile(string lpFileName, int dwDesiredAccess,
            int dwShareMode, IntPtr lpSecurityAttributes, int dwCreationDisposition,
            int dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern bool CloseHandle(IntPtr hObject);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern bool ReadFile(IntPtr hFile, IntPtr lpBuffer, int nNumberOfBytesToRead,
            out int lpNumberOfBytesRead, IntPtr lpOverlapped);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern bool WriteFile(IntPtr hFile, IntPtr lpBuffer, int nNumberOfBytesToWrite,
            out int lpNumberOfBytesWritten, IntPtr lpOverlapped);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern int SetFilePointer(IntPtr hFile, int lDistanceToMove,
            IntPtr lpDistanceToMoveHigh, int dwMoveMethod);

#endregion

#region FDStruct definitions

        struct ERF
        {
            public int erfOper;
            public int erfType;
            public int fError;
        };

        [StructLayout(LayoutKind.Sequential, Pack=4)]
        struct FDINOTIFICATION
        {
            public Int32 cb;
            public string psz1;
            public string psz2;
            public string psz3;
            public IntPtr pv;
            public IntPtr hf;
            public UInt16 date;
            public UInt16 time;
            public UInt16 attribs;
            public UInt16 setID;
            public UInt16 iCabinet;
            public UInt16 iFolder;
            public Int32 fdie;
        }

        public string FileName { get; private set; }

#endregion

        /// <summary>
        /// The ERF is pinned because FDI keeps its address and writes error details there for the
        /// life of the context.
        /// </summary>
        private GCHandle GCerf;
        private IntPtr CabinetDLL, hContext;
        private byte[] MemBuf;
        private int MemBufPos;
        private List<string> FileList;
        private string[] FilesToExtract;
        private Regex FileMask;
        private CabReadCallBack ReadCallBack;
        /// <summary>
        /// The callback delegates are kept in fields so they stay reachable while native code still
        /// holds pointers to them. A collected delegate would crash the next callback.
        /// </summary>
        private FNALLOC fnAlloc;
        private FNFREE fnFree;
        private FNOPEN fnOpen;
        private FNREAD fnRead;
        private FNWRITE fnWrite;
        private FNSEEK fnSeek;
        private FNCLOSE fnClose;
        private FDINOTIFY fnNotify;

#region Enums, delegates, and important static values.

        // return type for the PfnfdiNotify callback
        enum FDINOTIFICATIONTYPE
        {
            CABINET_INFO,   // global information about the cabinet
            PARTIAL_FILE,   // first file in cabinet is continuation
            COPY_FILE,      // file to be copied
            CLOSE_FILE_INFO,// close the file, set relevant info
            NEXT_CABINET,   // request next cabinet
            ENUMERATE,      // enumeration status
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr FNALLOC(int cb);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void FNFREE(IntPtr pv);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr FNOPEN(string pszFile, int oflag, int pmode);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int FNREAD(IntPtr hf, IntPtr pv, int cb);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int FNWRITE(IntPtr hf, IntPtr pv, int cb);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int FNCLOSE(IntPtr hf);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int FNSEEK(IntPtr hf, int dist, int seektype);

        // this structure is defined in the Cabinet API docs
        // PFDINOTIFY definition
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int FDINOTIFY(
            FDINOTIFICATIONTYPE fdint,
            [In] ref FDINOTIFICATION pfdin);
#endregion

#region Constructor

        public CabReader(string file)
        {
            fnAlloc = ALLOC;
            fnFree = FREE;
            fnOpen = OPEN;
            fnRead = READ;
            fnWrite = WRITE;
            fnSeek = SEEK;
            fnClose = CLOSE;
            fnNotify = NOTIFY;

            // Before anything else is attempted, manually instantiate and pin a new ERF object
            GCerf = GCHandle.Alloc(new ERF(), GCHandleType.Pinned);

            FileName = file;

            // Load the DLL and create the FDI context with the callbacks above

            CabinetDLL = LoadLibrary("Cabinet");
            // All later FDICopy calls go through this context. A cpuType of 0 leaves the choice of
            // CPU type to FDI.
            hContext = FDICreate(fnAlloc, fnFree, fnOpen,
                                           fnRead, fnWrite, fnClose, fnSeek, 0, GCerf.AddrOfPinnedObject());
        }

        public void Dispose()
        {
            // The context is destroyed before the ERF is unpinned and the library is freed,
            // because the context uses both.
            FDIDestroy(hContext);
            GCerf.Free();
            FreeLibrary(CabinetDLL);
        }

#endregion

#region private callbacks

        private int NOTIFY(FDINOTIFICATIONTYPE fdint, [In] ref FDINOTIFICATION pfdin)
        {
            switch (fdint)
            {
                // Returning 1 gives FDI a fake handle that WRITE recognizes as "write to MemBuf".
                // Returning 0 skips the file. The buffer is sized from pfdin.cb, so the whole file
                // fits.
                case FDINOTIFICATIONTYPE.COPY_FILE:
                    // Check if the file name is in the mask regexp
                    if (FileMask != null)
                    {
                        // This is used by StreamFiles with regular expressions
                        if (FileMask.IsMatch(pfdin.psz1))
                        {
                            // Allocate memory buffer to store the file
                            MemBuf = new byte[pfdin.cb];
                            MemBufPos = 0;
                            return 1;
                        }
                    }
                        // No FilesToExtract (Directory) means list all files; an empty one extracts none
                    else if (FilesToExtract == null)
                    {
                        // Only list the names in Directory mode
                        FileList.Add(pfdin.psz1); 
                    }
                    else if (Array.BinarySearch(FilesToExtract, pfdin.psz1.ToLower()) >= 0)
                    {
                        MemBuf = new byte[pfdin.cb];
                        MemBufPos = 0;
                        return 1;
                    }
                    break;

                case FDINOTIFICATIONTYPE.CLOSE_FILE_INFO:
                    // For ReadFile, returning -1 ends the FDICopy pass once the single requested
                    // file is in MemBuf.
                    if (ReadCallBack == null)
                        return -1; // ReadFile method

                    // The callback receives a stream over the file just written into MemBuf.
                    if (!ReadCallBack(pfdin.psz1, new MemoryStream(MemBuf)))
                        return -1; // Cancel !
                    return 1;
            }
            return 0;
        }

#endregion

#region private dll intermediates.

        private IntPtr ALLOC(int size)
        {
            return Marshal.AllocHGlobal(size);
        }

        private void FREE(IntPtr p)
        {
            Marshal.FreeHGlobal(p);
        }

        private IntPtr OPEN(string file, int oflag, int pmode)
        {
            // Obtain creation disposition
            int flag;
            // The combined flag has to be tested before the single _O_CREAT flag. Otherwise 0x0500
            // would match that branch and become CREATE_ALWAYS.
            if ((oflag & 0x0500) == 0x0500)     // _O_CREAT | _O_EXCL
                flag = 1;                       // CREATE_NEW
            else if ((oflag & 0x0100) != 0)     // _O_CREAT
                flag = 2;                       // CREATE_ALWAYS
            else if ((oflag & 0x0400) != 0)     // _O_EXCL
                flag = 3;                       // OPEN_EXISTING
            else if ((oflag & 0x0200) != 0)     // _O_TRUNC
                flag = 5;                       // TRUNCATE_EXISTING
            else
                flag = 3;                       // OPEN_EXISTING

            int desiredAccess = 0;
            // The access value is taken from the low open-mode bits. With neither write bit set,
            // it falls to the read-only case.
            if (0 != (oflag & 0x0001))          // _O_WRONLY
                desiredAccess = 2;
            else if (0 != (oflag & 0x0002))     // _O_RDWR
                desiredAccess = 3;
            else
                desiredAccess = 1;

            if (0 != (oflag & 0x0008))          // _O_APPEND
                flag += 4;

            int shareMode = 0;
            // The share mode is derived from pmode. For example, a pmode of 0x0180 has both bits
            // set and gives 3.
            if ((pmode & 0x0180) == 0x0180)     // _S_IREAD | _S_IWRITE
                shareMode = 3;
            else if ((pmode & 0x0080) != 0)     // _S_IWRITE
                shareMode = 2;
            else if ((pmode & 0x0100) != 0)     // _S_IREAD
                shareMode = 1;
            else
                shareMode = 0;

            // Force normal attributes
            return CreateFile(file, desiredAccess, shareMode,
                IntPtr.Zero, flag, 0x80, IntPtr.Zero);
        }

        private int READ(IntPtr fh, IntPtr pv, int size)
        {
            int readSoFar;
            // The byte count is returned even when ReadFile fails, in which case FDI sees a short
            // read.
            ReadFile(fh, pv, size, out readSoFar, IntPtr.Zero);
            return readSoFar;
        }

        private int WRITE(IntPtr fh, IntPtr pv, int size)
        {
            //Special Case: Memory Write

            if ((int)fh == 1)
            {
                Marshal.Copy(pv, MemBuf, MemBufPos, size);
                MemBufPos += size;
                return size;
            }

            int writtenSoFar;
            WriteFile(fh, pv, size, out writtenSoFar, IntPtr.Zero);
            return writtenSoFar;
        }

        private int SEEK(IntPtr fh, int dist, int seektype)
        {
            // FDI's seek types (start, current, end as 0, 1, 2) match SetFilePointer's move
            // methods, so seektype is passed through unchanged.
            return SetFilePointer(fh, dist, IntPtr.Zero, seektype);
        }

        private int CLOSE(IntPtr fh)
        {
            CloseHandle(fh);
            return 0;
        }
#endregion


#region public call to retrieve the names of the files in the Cabinet.
        public IEnumerable<string> Directory
        {
            get
            {
                // Only populate the list once
                if (FileList == null)
                {
                    // A null FilesToExtract makes NOTIFY list each name and return 0, so no file
                    // is extracted during this pass. This list mode is skipped while a FileMask is
                    // set.
                    FileList = new List<string>();
                    FilesToExtract = null; // None means list all the files

                    // This call will populate the FileList object; a cabinet it cannot read gives
                    // null, as ReadFile does, and is tried again on the next read
                    if (FDICopy(hContext, Path.GetFileName(FileName), Path.GetDirectoryName(FileName) + Path.DirectorySeparatorChar,
                        0, fnNotify, IntPtr.Zero, IntPtr.Zero) == 0)
                        FileList = null;
                }
                // The list is null when FDICopy failed.
                return FileList;
            }
        }
#endregion

#region Public file read methods for the open cabinet

        public string ReadTextFile(string name)
        {
            // A null result means the name was not found in the cabinet or the copy failed.
            if (ReadFile(name) == null)
                return null;

            // The whole buffer is decoded as UTF-8, and the buffer is then released.
            string s = Encoding.UTF8.GetString(MemBuf);

            // Free the byte buffer
            MemBuf = null;

            return s;
        }

        public byte[] ReadFile(string name)
        {
            // The name is lowercased to match NOTIFY's comparison. MemBuf is cleared, so a missing
            // file leaves the result null and not the bytes of an earlier read.
            FilesToExtract = new[] { name.ToLower() };
            MemBuf = null;

            FDICopy(hContext, Path.GetFileName(FileName), Path.GetDirectoryName(FileName) + Path.DirectorySeparatorChar, 0, fnNotify, IntPtr.Zero, IntPtr.Zero);
            return MemBuf;
        }

        public MemoryStream StreamFile(string name)
        {
            if (ReadFile(name) == null)
                return null;
            // The stream wraps the MemBuf filled by ReadFile.
            return new MemoryStream(MemBuf);
        }

        // Pass a callback to handle the file collection
        public void StreamFiles(IEnumerable<string> files, CabReadCallBack f)
        {
            // The names are lowercased and sorted for NOTIFY's binary search. An empty list
            // extracts nothing, and duplicate names do no harm.
            ReadCallBack = f;
            FilesToExtract = files.Select(fn => fn.ToLower()).ToArray();
            Array.Sort(FilesToExtract);

            MemBuf = null;
            try
            {
                FDICopy(hContext, Path.GetFileName(FileName), Path.GetDirectoryName(FileName) + Path.DirectorySeparatorChar, 0, fnNotify, IntPtr.Zero, IntPtr.Zero);
            }
            finally
            {
                // The callback is cleared so a later ReadFile takes its own path in
                // CLOSE_FILE_INFO.
                ReadCallBack = null;
            }
        }

        public void StreamFiles(string regexp, CabReadCallBack f)
        {
            ReadCallBack = f;
            // When FileMask is set, NOTIFY checks it before FilesToExtract, and the match ignores
            // case.
            FileMask = new Regex(regexp, RegexOptions.IgnoreCase);

            MemBuf = null;
            try
            {
                FDICopy(hContext, Path.GetFileName(FileName), Path.GetDirectoryName(FileName) + Path.DirectorySeparatorChar, 0, fnNotify, IntPtr.Zero, IntPtr.Zero);
            }
            finally
            {
                // Mask and callback are reset afterwards, also when the callback throws, otherwise
                // later Directory or ReadFile calls would still filter by the mask.
                FileMask = null;
                ReadCallBack = null;
            }
        }

#endregion
    }
}
