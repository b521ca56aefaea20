/*
 * Defines the account, sync transfer, membership, device, purchase and feedback record shapes;
 * they only hold values and contain no logic. The session and status records repeat the same
 * protocol constraint fields, so a change to one of those fields usually has to be mirrored in
 * both. Sync transfers pair a request with a grant. The upload grant has the same hash and length
 * fields as its request, plus a URL. The download grant adds hash, length and URL to the requested
 * object id.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Prilerex.Core;

/// <summary>The signed-in account owns sync and membership state.</summary>
public sealed partial record AccountUser
{
    /// <summary>
    /// Init-only, so the value is fixed once the record is built, and a copy with a different time
    /// needs a with-expression.
    /// </summary>
    public DateTimeOffset CreatedAt { get; init; }
}

/// <summary>Password-only change for the signed-in account.</summary>
public sealed partial record AccountPasswordChange(string CurrentPassword, string NewPassword);

/// <summary>Account closure intent; <c>ClosureConfirm</c> must be <c>"DELETE"</c>.</summary>
public sealed partial record AccountClosureRequest(string CurrentPassword, string ClosureConfirm);

/// <summary>Anonymous reset request by email.</summary>
public sealed partial record AccountPasswordResetRequest(string Email);

/// <summary>Self-serve reset using the client-held raw token.</summary>
public sealed partial record AccountPasswordResetConfirm(string Email, string Token, string NewPassword);

/// <summary>Self-serve verification using the client-held raw token.</summary>
public sealed partial record AccountEmailVerificationConfirm(string Email, string Token);

/// <summary>Compatibility alias for existing client code.</summary>
public sealed partial record AccountSessionResponse(
    AccountUser User,
    int FormatVersion,
    int MinimumClientFormatVersion,
    string ReleaseLine);

/// <summary>
/// The user identity returned by create, login, refresh, and profile requests,
/// plus every immutable protocol constraint available without sync storage.
/// </summary>
public sealed partial record AccountSessionInfo(
    AccountUser User,
    int FormatVersion,
    int MinimumClientFormatVersion,
    string ReleaseLine,
    int MaxObjectBytes,
    int MaxSnapshotBytes,
    int CurrentSchemaVersion,
    string ChoiceCatalogVersion,
    DateTimeOffset? CurrentSourceManifestUploadedAt);

/// <summary>
/// Account lifecycle state, every constraint, snapshot, and receipt.
/// </summary>
public sealed partial record AccountStatus(
    AccountUser User,
    AccountMembership? Membership,
    int FormatVersion,
    int MinimumClientFormatVersion,
    string ReleaseLine,
    int MaxObjectBytes,
    int MaxSnapshotBytes,
    int CurrentSchemaVersion,
    string ChoiceCatalogVersion,
    DateTimeOffset? CurrentSourceManifestUploadedAt,
    ulong ObjectCount,
    ulong ObjectBytes,
    ulong LogicalBytes,
    DateTimeOffset? SnapshotUpdatedAt,
    string? CurrentSnapshotHash,
    ulong? CurrentSnapshotLength,
    Guid? ValidationReceiptId,
    string? ValidationReceiptOutcome,
    string? ValidationReceiptHash,
    long? ValidationReceiptValidatedAt,
    long? ValidationReceiptCurrentSnapshotCapturedAt,
    long? ValidationReceiptCaptureLaunchedAt,
    string? ValidationReceiptUnsafeScope,
    DateTimeOffset? CaptureLaunchedAt,
    int PendingChangeCount,
    IReadOnlyList<string>? AssignedChangeIds = null);

public sealed partial record AccountApiError(string Code, string Message);

public sealed partial record AccountSyncObjectMetadata(
    string ObjectId,
    string Kind,
    string StoredSha256,
    ulong StoredByteLength,
    DateTimeOffset? ExpiresAt);

public sealed partial record SyncUploadRequest
{
    /// <summary>
    /// Defaults to the empty string rather than null, so an unset request shows an empty hash, not
    /// a null reference.
    /// </summary>
    public string Sha256 { get; init; } = "";
    /// <summary>
    /// Unsigned, so a negative length cannot be represented; an unset length is zero.
    /// </summary>
    public ulong ByteLength { get; init; }
}

public sealed partial record SyncUploadGrant
{
    public string Sha256 { get; init; } = "";
    public ulong ByteLength { get; init; }
    /// <summary>
    /// Like the other string fields here, it is empty by default, so a grant built without it
    /// carries an empty URL rather than null.
    /// </summary>
    public string UploadUrl { get; init; } = "";
}

public sealed partial record SyncDownloadRequest
{
    public string ObjectId { get; init; } = "";
}

public sealed partial record SyncDownloadGrant
{
    /// <summary>
    /// Carries the object id next to a hash and byte length, which a caller can compare against the
    /// downloaded bytes.
    /// </summary>
    public string ObjectId { get; init; } = "";
    public string Sha256 { get; init; } = "";
    public ulong ByteLength { get; init; }
    public string DownloadUrl { get; init; } = "";
}

public sealed partial record AccountMembership
{
    /// <summary>
    /// Active is separate from the nullable start and end dates, so a membership can be active with
    /// either date unset.
    /// </summary>
    public bool Active { get; init; }
    public string Plan { get; init; } = "";
    public DateTimeOffset? StartsAt { get; init; }
    public DateTimeOffset? EndsAt { get; init; }
    /// <summary>
    /// AccountStatus also has its own top-level PendingChangeCount field, separate from this nested
    /// one.
    /// </summary>
    public int PendingChangeCount { get; init; }
}

public sealed partial record AccountDevice
{
    public string Label { get; init; } = "";
    /// <summary>
    /// Defaults to false; records compare by value, so two devices with the same label and flag are
    /// equal.
    /// </summary>
    public bool CurrentUploader { get; init; }
}

public sealed partial record DeviceFeatureStatus
{
    public bool Owner { get; init; }
    /// <summary>
    /// Owner and CanUpload are independent flags, and nothing in this record ties one to the other.
    /// </summary>
    public bool CanUpload { get; init; }
}

public sealed partial record DeviceEnrollmentRequest
{
    public string Label { get; init; } = "";
}

public sealed partial record PurchaseOrder
{
    public string Kind { get; init; } = "";
    public string State { get; init; } = "";
    /// <summary>
    /// Null when unset, and State is a plain string rather than an enum, so no value is checked
    /// here.
    /// </summary>
    public DateTimeOffset? FulfilledAt { get; init; }
}

public sealed partial record FeedbackItem
{
    public string Category { get; init; } = "";
    public string Subject { get; init; } = "";
    public string BodyMarkdown { get; init; } = "";
    /// <summary>
    /// The submission time is kept as a string, not a DateTimeOffset, so parsing and format are
    /// left to whoever reads it.
    /// </summary>
    public string SubmittedUtc { get; init; } = "";
}
