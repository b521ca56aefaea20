namespace Prilerex.Core;

public sealed record AccountSyncObjectMetadata(
    string Key,
    DateTimeOffset LastModified);

public sealed class SyncUploadRequest
{
    public string Key { get; init; } = "";
    public long Length { get; init; }
}

public sealed record SyncUploadGrant(
    Guid UploadId,
    Uri Url,
    DateTimeOffset ExpiresAt);

public sealed class SyncDownloadRequest
{
    public string Key { get; init; } = "";
    public long Offset { get; init; }
    public long? Length { get; init; }
}
