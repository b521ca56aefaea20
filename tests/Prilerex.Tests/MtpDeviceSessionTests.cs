/*
 * Exercises MtpDeviceSession end to end against a device whose contents live in a temporary
 * folder: detection and opening, listing, lookup and recursive enumeration, folder creation,
 * uploads and downloads with progress and cancellation, deletion, and the IOException a failing
 * call raises. Each test instance gets fresh device and local folders, set up in the constructor
 * and removed in Dispose. Each test opens its own session with using, so the session is closed
 * before the folders are deleted.
 */
using System.Runtime.InteropServices;
using Prilerex.Platform.MacOS.Mtp;

namespace Prilerex.Tests;

// Runs MtpDeviceSession against the libmtp stand-in of stubs/libmtp, whose device is the folder that
// PRILEREX_MTP_DEVICE names. The variable is set through libc, since the stand-in reads it with getenv.
public sealed class MtpDeviceSessionTests : IDisposable
{
    /// <summary>
    /// Two temporary folders per test instance: one holds the device's contents, the other is the
    /// local side for upload sources and download targets.
    /// </summary>
    private readonly string _device = Directory.CreateTempSubdirectory("prilerex-kindle-").FullName;
    private readonly string _local = Directory.CreateTempSubdirectory("prilerex-local-").FullName;

    /// <summary>
    /// The variable must be set before Detect runs; overwrite 1 replaces the value that an earlier
    /// test instance left behind.
    /// </summary>
    public MtpDeviceSessionTests() => Assert.Equal(0, setenv("PRILEREX_MTP_DEVICE", _device, 1));

    public void Dispose()
    {
        Directory.Delete(_device, true);
        Directory.Delete(_local, true);
    }

    /// <summary>
    /// Names and values are marshalled as UTF-8 C strings, so non-ASCII temp paths pass through
    /// intact.
    /// </summary>
    [DllImport("libc")]
    private static extern int setenv([MarshalAs(UnmanagedType.LPUTF8Str)] string name, [MarshalAs(UnmanagedType.LPUTF8Str)] string value, int overwrite);

    /// <summary>
    /// Assert.Single fails the test unless exactly one device is detected.
    /// </summary>
    private MtpDeviceSession Open() => MtpDeviceSession.Open(Assert.Single(MtpDeviceSession.Detect()));

    private string LocalFile(string name, byte[] bytes)
    {
        var path = Path.Combine(_local, name);
        File.WriteAllBytes(path, bytes);
        return path;
    }

    /// <summary>
    /// Writes straight into the device folder and creates the parent folders, so contents can be
    /// seeded before a session opens.
    /// </summary>
    private void DeviceFile(string relativePath, string text)
    {
        var path = Path.Combine(_device, relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, text);
    }

    [Fact]
    public void Detects_and_opens_the_device()
    {
        using var session = Open();

        Assert.Equal(("Kindle", "Amazon"), (session.Model, session.Manufacturer));
        Assert.Equal(session.PrimaryStorage, Assert.Single(session.Storages));
        Assert.True(session.PrimaryStorage.TotalBytes > 0);
    }

    [Fact]
    public void Lists_finds_and_enumerates_a_tree()
    {
        DeviceFile("documents/围城.azw3", "围城");
        DeviceFile("documents/notes/a.txt", "a");
        DeviceFile("system/version.txt", "5.16");
        using var session = Open();

        // List returns only direct children, folders included; a folder that never existed lists
        // as empty instead of throwing.
        Assert.Equal(["notes", "围城.azw3"], session.List("documents").Select(entry => entry.Name).Order());
        Assert.Empty(session.List("missing"));
        // Find matches path segments without regard to case but reports the device's own casing;
        // size 6 is the UTF-8 length of the two CJK characters, at 3 bytes each.
        var book = session.Find("Documents/围城.azw3");
        Assert.NotNull(book);
        Assert.Equal(("documents/围城.azw3", false, 6L), (book.RelativePath, book.IsFolder, book.Size));
        Assert.Null(session.Find("documents/missing.azw3"));
        Assert.Null(session.Find("missing/围城.azw3"));
        // Enumerate("") walks the whole tree from the root and yields folders and files with
        // slash-joined relative paths; ordinal ordering makes the expected list exact.
        Assert.Equal(["documents", "documents/notes", "documents/notes/a.txt", "documents/围城.azw3", "system", "system/version.txt"],
            session.Enumerate("").Select(entry => entry.RelativePath).Order(StringComparer.Ordinal));
    }

    [Fact]
    public void EnsureDirectory_creates_nested_folders_once()
    {
        DeviceFile("documents/a.txt", "a");
        using var session = Open();

        // Each missing level is created; a second call with different casing finds the existing
        // folders instead of making duplicates, so the item id is the same.
        var created = session.EnsureDirectory("documents/Prilerex/围城");

        Assert.True(Directory.Exists(Path.Combine(_device, "documents", "Prilerex", "围城")));
        Assert.Equal(created.ItemId, session.EnsureDirectory("Documents/prilerex/围城").ItemId);
        Assert.Equal(created.ItemId, session.Find("documents/Prilerex/围城")!.ItemId);
    }

    [Fact]
    public void Uploads_a_new_file_and_over_an_existing_one()
    {
        using var session = Open();
        var progress = new List<long>();

        // The callback gets the bytes sent so far; more than one report for 10,000 bytes shows the
        // upload goes in chunks, and the last report equals the full size.
        var uploaded = session.Upload("documents", LocalFile("book.txt", new byte[10_000]), "书.txt", (sent, _) => progress.Add(sent));

        Assert.Equal(("documents/书.txt", 10_000L), (uploaded.RelativePath, uploaded.Size));
        Assert.Equal(10_000, File.ReadAllBytes(Path.Combine(_device, "documents", "书.txt")).Length);
        Assert.True(progress.Count > 1);
        Assert.Equal(10_000, progress[^1]);

        // Uploading under an existing name replaces the file: one file remains, with the new
        // contents, and Find returns the new item's id.
        var replaced = session.Upload("documents", LocalFile("new.txt", "新的内容"u8.ToArray()), "书.txt");

        Assert.Equal(["书.txt"], Directory.GetFiles(Path.Combine(_device, "documents")).Select(Path.GetFileName));
        Assert.Equal("新的内容", File.ReadAllText(Path.Combine(_device, "documents", "书.txt")));
        Assert.Equal(replaced.ItemId, session.Find("documents/书.txt")!.ItemId);
    }

    [Fact]
    public void Downloads_the_same_bytes()
    {
        var bytes = Enumerable.Range(0, 9_000).Select(index => (byte)index).ToArray();
        File.WriteAllBytes(Path.Combine(_device, "book.azw3"), bytes);
        using var session = Open();
        var destination = Path.Combine(_local, "book.azw3");
        long total = 0;

        // The callback's second argument is the total size, here 9,000.
        session.Download(session.Find("book.azw3")!, destination, (_, size) => total = size);

        Assert.Equal(bytes, File.ReadAllBytes(destination));
        Assert.Equal(9_000, total);
        // Downloading a folder entry throws InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => session.Download(session.EnsureDirectory("documents"), destination));
    }

    [Fact]
    public void Cancels_a_transfer_through_its_token()
    {
        File.WriteAllBytes(Path.Combine(_device, "big.azw3"), new byte[20_000]);
        using var session = Open();
        using var cancellation = new CancellationTokenSource();
        var source = LocalFile("big.azw3", new byte[20_000]);

        // Cancelling from inside the progress callback ends the upload with
        // OperationCanceledException and leaves no partial file on the device.
        Assert.Throws<OperationCanceledException>(() =>
            session.Upload("documents", source, "big.azw3", (_, _) => cancellation.Cancel(), cancellation.Token));
        Assert.Empty(Directory.GetFiles(Path.Combine(_device, "documents")));

        var destination = Path.Combine(_local, "copy.azw3");
        // The token is already cancelled here, and the download still throws and leaves no
        // destination file.
        Assert.Throws<OperationCanceledException>(() =>
            session.Download(session.Find("big.azw3")!, destination, (_, _) => cancellation.Cancel(), cancellation.Token));
        Assert.False(File.Exists(destination));
    }

    [Fact]
    public void Deletes_a_file_and_a_tree()
    {
        DeviceFile("documents/a.txt", "a");
        DeviceFile("documents/old/b.txt", "b");
        DeviceFile("documents/old/deeper/c.txt", "c");
        DeviceFile("root.txt", "r");
        using var session = Open();

        // Delete removes single files, nested or at the root, and DeleteTree removes a folder with
        // all its nested content, including a folder just made by EnsureDirectory.
        session.Delete(session.Find("documents/a.txt")!);
        session.DeleteTree(session.Find("documents/old")!);
        session.Delete(session.Find("root.txt")!);
        var ensured = session.EnsureDirectory("documents/new");
        // The new folder is listed right after creation, before DeleteTree removes it.
        Assert.Single(session.List("documents"));
        session.DeleteTree(ensured);

        Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(_device, "documents")));
        Assert.Empty(session.List("documents"));
        Assert.Null(session.Find("root.txt"));
    }

    [Fact]
    public void A_failing_call_raises_IOException_with_the_error_stack()
    {
        DeviceFile("gone.txt", "gone");
        DeviceFile("documents/a.txt", "a");
        using var session = Open();
        // The entry is looked up first and its file then removed behind the session's back, so the
        // calls that follow fail on the device side.
        var entry = session.Find("gone.txt")!;
        File.Delete(Path.Combine(_device, "gone.txt"));

        var failure = Assert.Throws<IOException>(() => session.Download(entry, Path.Combine(_local, "gone.txt")));

        // The message names the operation and the path, followed by the underlying error stack in
        // parentheses, which carries the OS error text.
        Assert.StartsWith("无法从设备读取 gone.txt (", failure.Message);
        Assert.Contains("No such file or directory", failure.Message);
        Assert.Contains("无法删除设备文件 gone.txt (", Assert.Throws<IOException>(() => session.Delete(entry)).Message);

        Directory.Delete(Path.Combine(_device, "documents"), true);
        // A folder deleted after the session has seen it raises instead of listing as empty; once
        // the file is recreated, Find works again, so a failed call leaves the session usable.
        Assert.Contains("无法读取设备文件夹 documents (", Assert.Throws<IOException>(() => session.List("documents")).Message);
        DeviceFile("documents/a.txt", "a");
        Assert.NotNull(session.Find("documents/a.txt"));
    }
}
