/*
 * Wraps one libmtp device connection and offers path-based listing, lookup, recursive enumeration,
 * folder creation, download, upload and deletion over it. Detect lists attached raw devices and
 * keeps a byte copy of each native record, which Open copies back into unmanaged memory to open
 * the device; the session owns that memory and the device handle until Dispose. Paths are split
 * into segments and resolved folder by folder from the root of the largest storage, with each
 * folder listing cached per (storage, parent) key. Every mutating call drops the affected cache
 * entry so the next lookup re-reads the device, and libmtp's error stack is cleared before calls
 * and folded into thrown IOException messages.
 */
using System.Runtime.InteropServices;

namespace Prilerex.Platform.MacOS.Mtp;

internal sealed class MtpDeviceSession : IDisposable
{
	private const int MaximumDepth = 16;
	/// <summary>
	/// Byte size of the native raw-device record, used both as the array stride in Detect and as
	/// the length of each saved template.
	/// </summary>
	private static readonly int RawDeviceSize = Marshal.SizeOf<LibMtp.RawDevice>();
	/// <summary>
	/// Process-wide flag, 0 until LIBMTP_Init has been called once.
	/// </summary>
	private static int _initialized;
	private readonly nint _device;
	private readonly nint _rawDevice;
	/// <summary>
	/// Folder listings keyed by storage id and parent id; Invalidate must be called after any
	/// change to a folder, or later lookups see stale contents.
	/// </summary>
	private readonly Dictionary<(uint Storage, uint Parent), IReadOnlyList<MtpEntry>> _children = new();
	private bool _disposed;

	private MtpDeviceSession(nint device, nint rawDevice, MtpRawDevice raw)
	{
		_device = device;
		_rawDevice = rawDevice;
		Raw = raw;
		Model = LibMtp.ToOwnedString(LibMtp.LIBMTP_Get_Modelname(device));
		Manufacturer = LibMtp.ToOwnedString(LibMtp.LIBMTP_Get_Manufacturername(device));
		SerialNumber = LibMtp.ToOwnedString(LibMtp.LIBMTP_Get_Serialnumber(device));
		// A blank model name is replaced by a fixed default so Model is never empty.
		if (string.IsNullOrWhiteSpace(Model))
			Model = "Kindle";
		if (LibMtp.LIBMTP_Get_Storage(device, 0) < 0)
			Throw("无法读取设备存储信息");
		var storages = new List<MtpStorageInfo>();
		// Follows the native linked list of storages filled by LIBMTP_Get_Storage, reading the
		// first pointer and each next pointer at fixed offsets, until a null pointer ends it.
		for (var next = Marshal.ReadIntPtr(device, 24); next != IntPtr.Zero; next = Marshal.ReadIntPtr(next, 56))
		{
			var storage = Marshal.PtrToStructure<LibMtp.DeviceStorage>(next);
			storages.Add(new MtpStorageInfo(storage.Id, LibMtp.ToString(storage.StorageDescription), (long)storage.FreeSpaceInBytes, (long)storage.MaxCapacity));
		}
		if (storages.Count == 0)
			Throw("设备没有可用的存储");
		Storages = storages;
		// The storage with the largest capacity becomes primary; on a tie OrderByDescending is
		// stable, so the earlier one in device order wins.
		PrimaryStorage = storages.OrderByDescending(storage => storage.TotalBytes).First();
	}

	public MtpRawDevice Raw { get; }
	public string Model { get; }
	public string Manufacturer { get; }
	public string SerialNumber { get; }
	public IReadOnlyList<MtpStorageInfo> Storages { get; }
	public MtpStorageInfo PrimaryStorage { get; }
	public static bool IsSupported => OperatingSystem.IsMacOS();

	private static void EnsureInitialized()
	{
		if (Volatile.Read(ref _initialized) == 0)
		{
			LibMtp.LIBMTP_Init();
			Volatile.Write(ref _initialized, 1);
		}
	}

	public static IReadOnlyList<MtpRawDevice> Detect()
	{
		EnsureInitialized();
		LibMtp.LIBMTP_Detect_Raw_Devices(out var devices, out var count);
		// A null array means nothing to free, so the finally block is only entered once memory was
		// returned; a non-positive count still frees it.
		if (devices == IntPtr.Zero)
			return [];
		try
		{
			if (count <= 0)
				return [];
			var result = new List<MtpRawDevice>(count);
			for (var index = 0; index < count; index++)
			{
				var pointer = devices + index * RawDeviceSize;
				var raw = Marshal.PtrToStructure<LibMtp.RawDevice>(pointer);
				var template = new byte[RawDeviceSize];
				// Saves the raw bytes of the record so Open can rebuild the exact native struct
				// after this array has been freed.
				Marshal.Copy(pointer, template, 0, RawDeviceSize);
				result.Add(new MtpRawDevice(raw.BusLocation, raw.DevNum, raw.Entry.VendorId, raw.Entry.ProductId, template));
			}
			return result;
		}
		finally
		{
			LibMtp.LIBMTP_FreeMemory(devices);
		}
	}

	public static MtpDeviceSession Open(MtpRawDevice raw)
	{
		// The template must stay allocated for the session's lifetime; it is freed here only on
		// failure and otherwise in Dispose.
		var template = Marshal.AllocHGlobal(raw.Template.Length);
		Marshal.Copy(raw.Template, 0, template, raw.Template.Length);
		var device = LibMtp.LIBMTP_Open_Raw_Device_Uncached(template);
		if (device == IntPtr.Zero)
		{
			Marshal.FreeHGlobal(template);
			throw new IOException("无法打开 MTP 设备。");
		}
		try
		{
			return new MtpDeviceSession(device, template, raw);
		}
		catch
		{
			// If the constructor throws, for example because no storage is found, the opened
			// device and template are released before rethrowing.
			LibMtp.LIBMTP_Release_Device(device);
			Marshal.FreeHGlobal(template);
			throw;
		}
	}

	public IReadOnlyList<MtpEntry> List(string relativeDirectory)
	{
		var segments = Split(relativeDirectory);
		// An unresolvable directory gives an empty list rather than an error.
		return Resolve(segments) is var (storage, parent, path) ? Children(storage, parent, path) : [];
	}

	public MtpEntry? Find(string relativePath)
	{
		var segments = Split(relativePath);
		if (segments.Length == 0)
			return null;
		// Resolves all but the last segment as folders, then matches the last segment against
		// files and folders alike, ignoring case; for "docs/a.txt", "docs" is resolved and "a.txt"
		// looked up in it.
		if (Resolve(segments[..^1]) is not var (storageId, parentId, parentPath))
			return null;
		return Children(storageId, parentId, parentPath).FirstOrDefault(entry => entry.Name.Equals(segments[^1], StringComparison.OrdinalIgnoreCase));
	}

	public IReadOnlyList<MtpEntry> Enumerate(string relativeDirectory)
	{
		var segments = Split(relativeDirectory);
		if (Resolve(segments) is not var (storage, parent, path))
			return [];
		var results = new List<MtpEntry>();
		// Recursion starts at depth 0 and stops past MaximumDepth, so at most 17 nested levels are
		// listed.
		EnumerateChildren(storage, parent, path, 0, results);
		return results;
	}

	public MtpEntry EnsureDirectory(string relativeDirectory)
	{
		var segments = Split(relativeDirectory);
		var storage = PrimaryStorage.Id;
		// uint.MaxValue is the parent id used for the root of a storage, matching Resolve.
		var parent = uint.MaxValue;
		var owner = 0u;
		var path = string.Empty;
		foreach (var segment in segments)
		{
			// owner lags one step behind parent, so after "a/b" it holds the id of "a"; with no
			// segments it stays 0 and the returned entry stands for the root itself.
			owner = parent;
			var next = path.Length == 0 ? segment : $"{path}/{segment}";
			var existing = Children(storage, parent, path).FirstOrDefault(entry => entry.IsFolder && entry.Name.Equals(segment, StringComparison.OrdinalIgnoreCase));
			if (existing is not null)
			{
				parent = existing.ItemId;
				path = existing.RelativePath;
				continue;
			}
			// LIBMTP_Create_Folder returns the new folder id, 0 signalling failure.
			var created = LibMtp.LIBMTP_Create_Folder(_device, segment, parent, storage);
			if (created == 0)
				Throw($"无法创建设备文件夹 {next}");
			// The parent's cached listing no longer includes the new folder, so it is dropped.
			Invalidate(storage, parent);
			parent = created;
			path = next;
		}
		return new MtpEntry
		{
			ItemId = parent,
			ParentId = owner,
			StorageId = storage,
			Name = segments.Length == 0 ? string.Empty : segments[^1],
			RelativePath = Normalize(relativeDirectory),
			IsFolder = true,
		};
	}

	public void Download(MtpEntry entry, string destinationPath, Action<long, long>? progress = null, CancellationToken cancellationToken = default)
	{
		ArgumentNullException.ThrowIfNull(entry);
		cancellationToken.ThrowIfCancellationRequested();
		if (entry.IsFolder)
			throw new InvalidOperationException("不能直接下载文件夹。");
		ClearErrors();
		// Returning -1 from the progress callback asks libmtp to abort the transfer once
		// cancellation is requested.
		var callback = new LibMtp.ProgressCallback((sent, total, _) =>
		{
			if (cancellationToken.IsCancellationRequested)
				return -1;
			progress?.Invoke((long)sent, (long)total);
			return 0;
		});
		if (LibMtp.LIBMTP_Get_File_To_File(_device, entry.ItemId, destinationPath, callback, IntPtr.Zero) >= 0)
			return;
		if (cancellationToken.IsCancellationRequested)
		{
			// A cancelled transfer may leave a partial local file; deletion failures are ignored
			// so the cancellation is still reported.
			try { File.Delete(destinationPath); } catch { }
			ClearErrors();
			throw new OperationCanceledException(cancellationToken);
		}
		Throw($"无法从设备读取 {entry.RelativePath}");
	}

	public MtpEntry Upload(string relativeDirectory, string sourcePath, string fileName, Action<long, long>? progress = null, CancellationToken cancellationToken = default)
	{
		cancellationToken.ThrowIfCancellationRequested();
		var directory = EnsureDirectory(relativeDirectory);
		var existing = FindChild(directory, fileName);
		if (existing is null)
			return UploadNew(directory, sourcePath, fileName, progress, cancellationToken);
		// When the file already exists, the new copy is first written under a temporary name so
		// the old file is only deleted after the upload succeeded.
		var temporaryName = fileName + ".prilerex-part-" + Guid.NewGuid().ToString("N")[..8];
		var uploaded = UploadNew(directory, sourcePath, temporaryName, progress, cancellationToken);
		Delete(existing);
		ClearErrors();
		// A zero result means the rename was accepted; the result is trusted only if re-reading
		// the folder finds the same item id under the final name.
		if (LibMtp.LIBMTP_Set_Object_Filename(_device, uploaded.ItemId, fileName) == 0)
		{
			Invalidate(directory.StorageId, directory.ItemId);
			if (FindChild(directory, fileName) is { } renamed && renamed.ItemId == uploaded.ItemId)
				return renamed;
		}
		Invalidate(directory.StorageId, directory.ItemId);
		// If the rename fails or cannot be confirmed, the file is uploaded again under its final
		// name without progress or cancellation, and the temporary copy is then removed on a
		// best-effort basis.
		var replacement = UploadNew(directory, sourcePath, fileName, null, CancellationToken.None);
		if (FindChild(directory, temporaryName) is { } stale)
		{
			try { Delete(stale); } catch (IOException) { }
		}
		return replacement;
	}

	private MtpEntry? FindChild(MtpEntry directory, string fileName) => Children(directory.StorageId, directory.ItemId, directory.RelativePath).FirstOrDefault(entry => !entry.IsFolder && entry.Name.Equals(fileName, StringComparison.OrdinalIgnoreCase));

	private MtpEntry UploadNew(MtpEntry directory, string sourcePath, string fileName, Action<long, long>? progress, CancellationToken cancellationToken)
	{
		cancellationToken.ThrowIfCancellationRequested();
		ClearErrors();
		var length = new FileInfo(sourcePath).Length;
		var file = LibMtp.LIBMTP_new_file_t();
		if (file == IntPtr.Zero)
			throw new IOException("无法创建设备文件结构。");
		try
		{
			// The native file record is filled in place; ItemId 0 lets the device assign the id,
			// and the name is allocated as UTF-8.
			Marshal.StructureToPtr(new LibMtp.File
			{
				ItemId = 0,
				ParentId = directory.ItemId,
				StorageId = directory.StorageId,
				FileName = Marshal.StringToCoTaskMemUTF8(fileName),
				FileSize = (ulong)length,
				ModificationDate = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
				FileType = 44,
				Next = IntPtr.Zero,
			}, file, false);
			var callback = new LibMtp.ProgressCallback((sent, total, _) =>
			{
				if (cancellationToken.IsCancellationRequested)
					return -1;
				progress?.Invoke((long)sent, (long)total);
				return 0;
			});
			if (LibMtp.LIBMTP_Send_File_From_File(_device, sourcePath, file, callback, IntPtr.Zero) < 0)
			{
				if (cancellationToken.IsCancellationRequested)
				{
					Invalidate(directory.StorageId, directory.ItemId);
					try
					{
						// After a cancelled upload the folder is re-read and any partial object
						// with the target name is deleted, ignoring IO and state errors.
						if (FindChild(directory, fileName) is { } partial)
							Delete(partial);
					}
					catch (Exception exception) when (exception is IOException or InvalidOperationException) { }
					ClearErrors();
					throw new OperationCanceledException(cancellationToken);
				}
				Throw($"无法写入设备文件 {fileName}");
			}
		}
		finally
		{
			LibMtp.LIBMTP_destroy_file_t(file);
		}
		Invalidate(directory.StorageId, directory.ItemId);
		var uploaded = FindChild(directory, fileName) ?? throw new IOException($"设备未确认写入文件 {fileName}");
		// The size check is skipped when the device reports a size of 0.
		if (uploaded.Size > 0 && uploaded.Size != length)
			throw new IOException($"设备文件大小校验失败：{fileName}");
		return uploaded;
	}

	public void Delete(MtpEntry entry)
	{
		ArgumentNullException.ThrowIfNull(entry);
		ClearErrors();
		if (LibMtp.LIBMTP_Delete_Object(_device, entry.ItemId) != 0)
			Throw($"无法删除设备文件 {entry.RelativePath}");
		// Invalidate maps parent id 0 to uint.MaxValue, so deleting a root-level item drops the
		// cached root listing.
		Invalidate(entry.StorageId, entry.ParentId);
	}

	public void DeleteTree(MtpEntry entry)
	{
		ArgumentNullException.ThrowIfNull(entry);
		if (!entry.IsFolder)
		{
			Delete(entry);
			return;
		}
		// Iterates a copy of the listing, since each Delete drops the cache entry it came from.
		foreach (var child in Children(entry.StorageId, entry.ItemId, entry.RelativePath).ToArray())
		{
			if (child.IsFolder)
				DeleteTree(child);
			else
				Delete(child);
		}
		if (LibMtp.LIBMTP_Delete_Object(_device, entry.ItemId) != 0)
			Throw($"无法删除设备文件夹 {entry.RelativePath}");
		Invalidate(entry.StorageId, entry.ParentId);
	}

	public void Dispose()
	{
		// Repeated calls do nothing, so the device and template are released once.
		if (_disposed)
			return;
		_disposed = true;
		LibMtp.LIBMTP_Release_Device(_device);
		Marshal.FreeHGlobal(_rawDevice);
	}

	private void EnumerateChildren(uint storageId, uint parentId, string relativePath, int depth, List<MtpEntry> results)
	{
		if (depth > MaximumDepth)
			return;
		foreach (var child in Children(storageId, parentId, relativePath))
		{
			results.Add(child);
			if (child.IsFolder)
				EnumerateChildren(child.StorageId, child.ItemId, child.RelativePath, depth + 1, results);
		}
	}

	private (uint StorageId, uint ParentId, string RelativePath)? Resolve(string[] segments)
	{
		var storage = PrimaryStorage.Id;
		var parent = uint.MaxValue;
		var path = string.Empty;
		foreach (var segment in segments)
		{
			if (Children(storage, parent, path).FirstOrDefault(entry => entry.IsFolder && entry.Name.Equals(segment, StringComparison.OrdinalIgnoreCase)) is not { } match)
				return null;
			storage = match.StorageId;
			parent = match.ItemId;
			path = match.RelativePath;
		}
		return (storage, parent, path);
	}

	private IReadOnlyList<MtpEntry> Children(uint storageId, uint parentId, string relativeParentPath)
	{
		if (_children.TryGetValue((storageId, parentId), out var cached))
			return cached;
		ClearErrors();
		var head = LibMtp.LIBMTP_Get_Files_And_Folders(_device, storageId, parentId);
		// A null head with an empty error stack is an empty folder; only a null head with errors
		// counts as failure.
		if (head == IntPtr.Zero && LibMtp.ReadErrorStack(_device).Count > 0)
			Throw($"无法读取设备文件夹 {relativeParentPath}");
		var entries = new List<MtpEntry>();
		try
		{
			for (var current = head; current != IntPtr.Zero;)
			{
				// The next pointer is read at a fixed offset before the node is copied, and again
				// in the finally block before each node is destroyed, since it cannot be read
				// after destruction.
				var next = Marshal.ReadIntPtr(current, 48);
				var file = Marshal.PtrToStructure<LibMtp.File>(current);
				var name = LibMtp.ToString(file.FileName);
				// Records with an empty name are skipped.
				if (name.Length > 0)
					entries.Add(new MtpEntry
					{
						ItemId = file.ItemId,
						ParentId = file.ParentId,
						StorageId = file.StorageId,
						Name = name,
						RelativePath = Normalize($"{relativeParentPath}/{name}"),
						IsFolder = file.FileType == 0,
						Size = (long)file.FileSize,
						ModifiedAt = file.ModificationDate > 0 ? DateTimeOffset.FromUnixTimeSeconds(file.ModificationDate) : null,
					});
				current = next;
			}
		}
		finally
		{
			// Every node returned by libmtp is destroyed, even if building the entries throws.
			for (var current = head; current != IntPtr.Zero;)
			{
				var next = Marshal.ReadIntPtr(current, 48);
				LibMtp.LIBMTP_destroy_file_t(current);
				current = next;
			}
		}
		// The listing is cached even when empty, so a missing folder is not re-queried until
		// invalidated.
		_children[(storageId, parentId)] = entries;
		return entries;
	}

	private void Invalidate(uint storageId, uint parentId) => _children.Remove((storageId, parentId == 0 ? uint.MaxValue : parentId));

	private void Throw(string message)
	{
		// Errors are read before the stack is cleared, so their texts are appended to the message,
		// for example "message (err1; err2)".
		var errors = LibMtp.ReadErrorStack(_device);
		ClearErrors();
		var suffix = errors.Count == 0 ? string.Empty : $" ({string.Join("; ", errors)})";
		throw new IOException(message + suffix);
	}

	private void ClearErrors() => LibMtp.LIBMTP_Clear_Errorstack(_device);

	/// <summary>
	/// Backslashes become slashes, and empty or whitespace segments are dropped after trimming, so
	/// " a\ b//c " yields a, b and c.
	/// </summary>
	private static string[] Split(string? relativePath) => (relativePath ?? string.Empty).Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

	/// <summary>
	/// Rejoins the cleaned segments, turning " a\ b//c " into "a/b/c".
	/// </summary>
	private static string Normalize(string? relativePath) => string.Join('/', Split(relativePath));
}
