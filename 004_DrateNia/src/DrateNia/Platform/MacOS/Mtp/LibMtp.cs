/*
 * Binds the libmtp C library for talking to MTP devices on macOS. It holds P/Invoke declarations,
 * sequential structs that mirror native records, and helpers that turn native strings and error
 * chains into managed values. A static constructor installs an import resolver that looks for the
 * dylib beside the app, one folder up, or under runtimes/osx-x64/native, and falls back to the
 * system loader. Callers work with raw pointers: they read structs with Marshal and follow their
 * Next pointers as linked lists.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace Prilerex.Platform.MacOS.Mtp;

internal static class LibMtp
{
    internal const string LibraryName = "libmtp";

    internal const int FileTypeFolder = 0;
    internal const int FileTypeUnknown = 44;
    /// <summary>
    /// Casting -1 under unchecked gives uint.MaxValue (0xFFFFFFFF), a parent-id value named for the
    /// root level of a listing.
    /// </summary>
    internal const uint FilesAndFoldersRoot = unchecked((uint)-1);

    internal const int ErrorNone = 0;
    /// <summary>
    /// These are byte offsets into native records, so they stay correct only while the library's
    /// struct layout matches them.
    /// </summary>
    internal const int DeviceStorageOffset = 24;
    internal const int FileNextOffset = 48;

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void LIBMTP_Init();

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    internal static extern int LIBMTP_Detect_Raw_Devices(out nint devices, out int count);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    internal static extern nint LIBMTP_Open_Raw_Device_Uncached(nint rawDevice);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void LIBMTP_Release_Device(nint device);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    internal static extern nint LIBMTP_Get_Modelname(nint device);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    internal static extern nint LIBMTP_Get_Manufacturername(nint device);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    internal static extern nint LIBMTP_Get_Serialnumber(nint device);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    internal static extern int LIBMTP_Get_Storage(nint device, int sortBy);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    internal static extern nint LIBMTP_Get_Files_And_Folders(nint device, uint storageId, uint parentId);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    internal static extern nint LIBMTP_new_file_t();

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void LIBMTP_destroy_file_t(nint file);

    /// <summary>
    /// Strings marked LPUTF8Str are marshalled as null-terminated UTF-8. A progress delegate passed
    /// here must stay reachable until the call returns, because native code keeps only a function
    /// pointer to it.
    /// </summary>
    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    internal static extern int LIBMTP_Send_File_From_File(
        nint device,
        [MarshalAs(UnmanagedType.LPUTF8Str)] string path,
        nint file,
        ProgressCallback? progress,
        nint data);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    internal static extern int LIBMTP_Get_File_To_File(
        nint device,
        uint fileId,
        [MarshalAs(UnmanagedType.LPUTF8Str)] string path,
        ProgressCallback? progress,
        nint data);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    internal static extern int LIBMTP_Delete_Object(nint device, uint objectId);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    internal static extern uint LIBMTP_Create_Folder(
        nint device,
        [MarshalAs(UnmanagedType.LPUTF8Str)] string name,
        uint parentId,
        uint storageId);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    internal static extern int LIBMTP_Set_Object_Filename(
        nint device,
        uint objectId,
        [MarshalAs(UnmanagedType.LPUTF8Str)] string newName);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void LIBMTP_Dump_Errorstack(nint device);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void LIBMTP_Clear_Errorstack(nint device);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void LIBMTP_FreeMemory(nint memory);

    /// <summary>
    /// Registers a resolver for every DllImport in this assembly. .NET allows only one resolver per
    /// assembly, so setting another one elsewhere throws InvalidOperationException.
    /// </summary>
    static LibMtp()
    {
        NativeLibrary.SetDllImportResolver(typeof(LibMtp).Assembly, static (name, _, _) =>
        {
            // Returning zero for any other library name hands it back to the default loader.
            if (!string.Equals(name, LibraryName, StringComparison.Ordinal))
            {
                return nint.Zero;
            }

            var baseDir = AppContext.BaseDirectory;
            var parentDir = Path.GetFullPath(Path.Combine(baseDir, ".."));
            // Candidates are tried in order, app folder first and then its parent, and the first
            // file that exists is loaded. For example, if the app folder has both libmtp.9.dylib
            // and libmtp.dylib, the versioned one wins.
            foreach (var searchRoot in new[] { baseDir, parentDir })
            {
                foreach (var candidate in new[]
                {
                    Path.Combine(searchRoot, "libmtp.9.dylib"),
                    Path.Combine(searchRoot, "libmtp.dylib"),
                    Path.Combine(searchRoot, "runtimes", "osx-x64", "native", "libmtp.9.dylib"),
                })
                {
                    if (System.IO.File.Exists(candidate))
                    {
                        return NativeLibrary.Load(candidate);
                    }
                }
            }

            // As a last resort, loading by bare name uses the system search and throws
            // DllNotFoundException if nothing is found.
            return NativeLibrary.Load("libmtp.9.dylib");
        });
    }

    internal static string ToString(nint value)
    {
        // A null pointer maps to an empty string rather than null, so callers never need a null
        // check on the result.
        return value == nint.Zero ? string.Empty : Marshal.PtrToStringUTF8(value) ?? string.Empty;
    }

    /// <summary>
    /// For strings the caller owns, this copies the text and then frees the native buffer in
    /// finally, so the buffer is released even if the copy throws. For pointers that stay part of a
    /// native struct, such as Error.ErrorText, use ToString instead, as ReadErrorStack does without
    /// freeing.
    /// </summary>
    internal static string ToOwnedString(nint value)
    {
        try
        {
            return ToString(value);
        }
        finally
        {
            if (value != nint.Zero)
            {
                LIBMTP_FreeMemory(value);
            }
        }
    }

    internal static IReadOnlyList<string> ReadErrorStack(nint device)
    {
        if (device == nint.Zero)
        {
            return [];
        }

        var values = new List<string>();
        // The pointer at byte offset 32 of the device record is taken as the head of its Error
        // chain.
        var cursor = Marshal.ReadIntPtr(device, 32);
        // The loop stops at a zero Next or after eight entries, so a long or cyclic chain cannot
        // run forever. Each entry becomes "[number] text": number 3 with text "busy" gives "[3]
        // busy".
        while (cursor != nint.Zero && values.Count < 8)
        {
            var error = Marshal.PtrToStructure<Error>(cursor);
            values.Add($"[{error.ErrorNumber}] {ToString(error.ErrorText)}");
            cursor = error.Next;
        }

        return values;
    }

    /// <summary>
    /// Sequential layouts must match the native records field for field. Reordering or retyping a
    /// field shifts every later offset and corrupts what PtrToStructure reads.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RawDevice
    {
        public DeviceEntry Entry;
        public uint BusLocation;
        public byte DevNum;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct DeviceEntry
    {
        public nint Vendor;
        public ushort VendorId;
        public nint Product;
        public ushort ProductId;
        public uint DeviceFlags;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct DeviceStorage
    {
        public uint Id;
        public ushort StorageType;
        public ushort FilesystemType;
        public ushort AccessCapability;
        public ulong MaxCapacity;
        public ulong FreeSpaceInBytes;
        public ulong FreeSpaceInObjects;
        public nint StorageDescription;
        public nint VolumeIdentifier;
        /// <summary>
        /// Next and Prev link storages into a doubly linked native list.
        /// </summary>
        public nint Next;
        public nint Prev;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct Error
    {
        public int ErrorNumber;
        public nint ErrorText;
        public nint Next;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct File
    {
        public uint ItemId;
        public uint ParentId;
        public uint StorageId;
        public nint FileName;
        public ulong FileSize;
        public long ModificationDate;
        public int FileType;
        /// <summary>
        /// Next links file records into a singly linked native list, and a zero pointer ends it.
        /// </summary>
        public nint Next;
    }

    /// <summary>
    /// Uses Cdecl to match the native callback. It receives the counts reported during a transfer,
    /// and data is the context pointer the caller passed to the transfer function.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int ProgressCallback(ulong sent, ulong total, nint data);
}
