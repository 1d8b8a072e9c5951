using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace LorroMex.PelveLix.Client.CustomActions
{
    /// <summary>
    /// Kernel32 file enumeration imports. The handles are declared as int, so they fit only in a
    /// 32-bit process.
    /// </summary>
    internal sealed class SafeNativeMethods
    {
        public const int MAX_PATH = 260;
        /// <summary>
        /// FindFirstFile returns this value when nothing matches, and such a handle must not be
        /// passed to FindClose.
        /// </summary>
        public const int INVALID_HANDLE_VALUE = -1;
        public const int FILE_ATTRIBUTE_DIRECTORY = 16;

        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
        public struct FILETIME
        {
            public int dwLowDateTime;
            public int dwHighDateTime;
        }

        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
        public struct WIN32_FIND_DATA
        {
            public int dwFileAttributes;
            public FILETIME ftCreationTime;
            public FILETIME ftLastAccessTime;
            public FILETIME ftLastWriteTime;
            public int nFileSizeHigh;
            public int nFileSizeLow;
            public int dwReserved0;
            public int dwReserved1;
            /// <summary>
            /// Fixed buffer sizes matching the native struct: MAX_PATH characters for the long
            /// name, 14 for the 8.3 name.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=SafeNativeMethods.MAX_PATH)]
            public string cFileName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=14)]
            public string cAlternateFileName;
        }

        [DllImport("Kernel32.dll", CharSet=CharSet.Auto, EntryPoint="FindFirstFile")]
        public static extern int FindFirstFile(string lpFileName, ref WIN32_FIND_DATA lpFindFileData);

        [DllImport("Kernel32.dll", CharSet=CharSet.Auto, EntryPoint="FindNextFile")]
        public static extern int FindNextFile(int hFile, ref WIN32_FIND_DATA lpFindFileData);

        /// <summary>
        /// Every valid handle from FindFirstFile must be closed here, or it leaks.
        /// </summary>
        [DllImport("Kernel32.dll", CharSet=CharSet.Auto, EntryPoint="FindClose")]
        public static extern int FindClose(int hFile);

        private SafeNativeMethods()
        {
        }
    }
}
