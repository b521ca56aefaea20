/*
 * Immutable records carry sync object keys and last-modified times for object metadata, upload
 * requests, upload grants and download grants, and an unset key reads as the empty string.
 */
namespace Prilerex.Core;

public sealed partial record AccountSyncObjectMetadata
{
    public string Key { get; init; } = "";
    public DateTimeOffset LastModified { get; init; }
}

public sealed partial record SyncUploadRequest
{
    public DateTimeOffset LastModified { get; init; }
}

public sealed partial record SyncUploadGrant
{
    public string Key { get; init; } = "";
    public DateTimeOffset LastModified { get; init; }
}

public sealed partial record SyncDownloadGrant
{
    public string Key { get; init; } = "";
}
