/*
 * Immutable records carry the outcomes of annotation synchronization: a write result with hashes
 * and backup paths, per-book summaries, a preview whose totals are computed from those summaries,
 * and a final result. An IOException subtype reports failures along with a count of changes toward
 * the computer.
 */
using System.IO.Compression;
using System.Text.Json;

namespace Prilerex.Core;

public sealed record KindleAnnotationWriteResult(
    int UpsertedRows,
    string PreviousSha256,
    string NewSha256,
    string LocalBackupPath,
    string DeviceBackupPath);

public sealed record KindleAnnotationSyncBookSummary(
    Guid LocalBookId,
    string LocalTitle,
    string DeviceTitle,
    string DeviceRelativePath,
    int LocalCount,
    int DeviceCount,
    int ChangesToComputer,
    int ChangesToDevice,
    int UnsupportedCount);

public sealed record KindleAnnotationSyncPreview(
    bool HasChanges,
    string Signature,
    IReadOnlyList<KindleAnnotationSyncBookSummary> Books,
    int ComparedBookCount = 0,
    int SkippedBookCount = 0)
{
    /// <summary>
    /// Adds both directions for every book; one book with 2 changes to the computer and 3 to the
    /// device gives 5.
    /// </summary>
    public int DifferenceCount => Books.Sum(book => book.ChangesToComputer + book.ChangesToDevice);
    /// <summary>
    /// Counts only books with at least one change in either direction, so a book whose entries are
    /// all unsupported is excluded.
    /// </summary>
    public int BookCount => Books.Count(book => book.ChangesToComputer + book.ChangesToDevice > 0);
    public int UnsupportedCount => Books.Sum(book => book.UnsupportedCount);
}

public sealed record KindleAnnotationSyncResult(
    int BooksSynchronized,
    int ChangesToComputer,
    int ChangesToDevice,
    int UnsupportedCount,
    string? LocalBackupPath,
    string? DeviceBackupPath,
    int SkippedBookCount = 0);

public sealed class KindleAnnotationSyncException(
    string message,
    int changesToComputer = 0,
    Exception? innerException = null) : IOException(message, innerException)
{
    /// <summary>
    /// Holds the count given at construction, or 0 when the caller omits it.
    /// </summary>
    public int ChangesToComputer { get; } = changesToComputer;
}
