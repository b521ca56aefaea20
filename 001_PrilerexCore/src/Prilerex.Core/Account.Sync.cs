namespace Prilerex.Core;

public sealed record AccountSyncObjectMetadata(string Key, DateTimeOffset LastModified);

public sealed record SyncUploadRequest(string Key, DateTimeOffset LastModified);

public sealed record SyncUploadGrant(string Key, string Url, DateTimeOffset LastModified);

public sealed record SyncDownloadRequest(string Key);

public sealed record SyncDownloadGrant(string Key, string Url);
