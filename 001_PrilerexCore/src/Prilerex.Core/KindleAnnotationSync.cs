/*
 * Immutable records carry Kindle annotation sync data: progress reports by stage, annotations read
 * from a database snapshot identified by relative path and SHA-256 hash, and mutations holding the
 * fields to write back.
 */
namespace Prilerex.Core;

public enum KindleAnnotationSyncStage
{
    EnumeratingDocuments,
    Walking,
    Writing,
    Clearing,
    Complete
}

public enum KindleClippingType
{
    Highlight,
    Note,
    Bookmark
}

public sealed record KindleAnnotationSyncProgress(
    KindleAnnotationSyncStage Stage,
    long Completed = 0,
    long Total = 0,
    string? BookTitle = null)
{
    /// <summary>
    /// Yields null when Total is zero or negative, which avoids dividing by zero; otherwise it is
    /// clamped to 0–100, so 3 of 4 gives 75.
    /// </summary>
    public double? Percentage => Total <= 0 ? null : Math.Clamp(100d * Completed / Total, 0d, 100d);
}

public sealed record KindleAnnotationBookIdentity(string BookId, string? Asin, string? Guid);

public sealed record KindleAnnotationRecord(
    string AnnotationId,
    KindleAnnotationBookIdentity Book,
    int Dataset,
    KindleClippingType Type,
    long Start,
    long End,
    long CreatedTime,
    long ModifiedTime,
    string NoteText,
    string SerializedPayload,
    string? BookTitle = "")
{
    /// <summary>
    /// CreatedTime and ModifiedTime are read as milliseconds since the Unix epoch, in UTC.
    /// </summary>
    public DateTimeOffset CreatedAt => DateTimeOffset.FromUnixTimeMilliseconds(CreatedTime);
    public DateTimeOffset UpdatedAt => DateTimeOffset.FromUnixTimeMilliseconds(ModifiedTime);
}

public sealed record KindleAnnotationSnapshot(
    string DatabaseRelativePath,
    string Sha256,
    IReadOnlyList<KindleAnnotationRecord> Records);

public sealed record KindleAnnotationMutation(
    string AnnotationId,
    string BookId,
    int Dataset,
    long Start,
    long End,
    long CreatedTime,
    long ModifiedTime,
    string NoteText,
    string SerializedPayload);
