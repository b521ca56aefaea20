using System.Text.Json;
using System.Text.Json.Serialization;

namespace Prilerex.Core;

/// <summary>The signed-in account owns sync and membership state.</summary>
public sealed record AccountUser(Guid Id, string Email, DateTimeOffset CreatedAt);

/// <summary>Self-service credentials. No diagnostic or case data is included.</summary>
public sealed record AccountCredentials(string Email, string Password);

/// <summary>Profile mutation (email and/or password) for the signed-in account.</summary>
public sealed record AccountProfileUpdate(string Email, string CurrentPassword);

/// <summary>Password-only change for the signed-in account.</summary>
public sealed record AccountPasswordChange(string CurrentPassword, string NewPassword);

/// <summary>Account closure intent; <c>ClosureConfirm</c> must be <c>"DELETE"</c>.</summary>
public sealed record AccountClosureRequest(string CurrentPassword, string ClosureConfirm);

/// <summary>Anonymous reset request by email.</summary>
public sealed record AccountPasswordResetRequest(string Email);

/// <summary>Self-serve reset using the client-held raw token.</summary>
public sealed record AccountPasswordResetConfirm(string Email, string Token, string NewPassword);

/// <summary>Self-serve verification using the client-held raw token.</summary>
public sealed record AccountEmailVerificationConfirm(string Email, string Token);

/// <summary>Compatibility alias for existing client code.</summary>
public sealed record AccountSessionResponse(
    AccountUser User,
    int FormatVersion,
    int MinimumClientFormatVersion,
    string ReleaseLine);

/// <summary>
/// The user identity returned by create, login, refresh, and profile requests,
/// plus every immutable protocol constraint available without sync storage.
/// </summary>
public sealed record AccountSessionInfo(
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
public sealed record AccountStatus(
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

public sealed record AccountApiError(string Code, string Message);

public sealed record AccountSyncObjectMetadata(
    string ObjectId,
    string Kind,
    string StoredSha256,
    ulong StoredByteLength,
    DateTimeOffset? ExpiresAt);

public sealed record SyncUploadRequest(string Sha256, ulong ByteLength);

public sealed record SyncUploadGrant(string Sha256, ulong ByteLength, string UploadUrl, DateTimeOffset ExpiresAt);

public sealed record SyncDownloadRequest(string ObjectId);

public sealed record SyncDownloadGrant(string ObjectId, string Sha256, ulong ByteLength, string DownloadUrl, DateTimeOffset ExpiresAt);

public sealed record AccountMembership(
    bool Active,
    string Plan,
    DateTimeOffset? StartsAt,
    DateTimeOffset? EndsAt,
    int DeviceLimit,
    int PendingChangeCount);

public sealed record AccountDevice(
    Guid Id,
    string Label,
    string Status,
    bool CurrentUploader,
    DateTimeOffset LastSeenAt);

public sealed record DeviceFeatureStatus(bool Owner, bool CanUpload);

public sealed record DeviceEnrollmentRequest(string Label);

public sealed record MembershipProduct(string Id, string Name, string Kind, int PriceMinor, string Currency, int DurationDays, long Bytes);

public sealed record PurchaseRequest(string ProductId);

public sealed record PurchaseOrder(
    Guid Id, Guid AccountId, string ProductId, string ProductName, string Kind, int PriceMinor, string Currency, int DurationDays, long Bytes, string State, DateTimeOffset CreatedAt, DateTimeOffset ExpiresAt, DateTimeOffset? FulfilledAt);

public sealed record FeedbackReceipt(Guid Id);

public sealed record FeedbackItem(
    Guid Id, string Category, string Subject, string BodyMarkdown, string SubmittedUtc);

[JsonSourceGenerationOptions(PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase, PropertyNameCaseInsensitive = true)]
[JsonSerializable(typeof(AccountCredentials))]
[JsonSerializable(typeof(AccountUser))]
[JsonSerializable(typeof(AccountProfileUpdate))]
[JsonSerializable(typeof(AccountPasswordChange))]
[JsonSerializable(typeof(AccountClosureRequest))]
[JsonSerializable(typeof(AccountPasswordResetRequest))]
[JsonSerializable(typeof(AccountPasswordResetConfirm))]
[JsonSerializable(typeof(AccountEmailVerificationConfirm))]
[JsonSerializable(typeof(AccountSessionResponse))]
[JsonSerializable(typeof(AccountSessionInfo))]
[JsonSerializable(typeof(AccountStatus))]
[JsonSerializable(typeof(AccountApiError))]
[JsonSerializable(typeof(AccountSyncObjectMetadata[]))]
[JsonSerializable(typeof(SyncUploadRequest))]
[JsonSerializable(typeof(SyncUploadGrant))]
[JsonSerializable(typeof(SyncDownloadRequest))]
[JsonSerializable(typeof(SyncDownloadGrant))]
[JsonSerializable(typeof(AccountMembership))]
[JsonSerializable(typeof(AccountDevice[]))]
[JsonSerializable(typeof(DeviceFeatureStatus))]
[JsonSerializable(typeof(DeviceEnrollmentRequest))]
[JsonSerializable(typeof(MembershipProduct[]))]
[JsonSerializable(typeof(PurchaseRequest))]
[JsonSerializable(typeof(PurchaseOrder))]
[JsonSerializable(typeof(PurchaseOrder[]))]
[JsonSerializable(typeof(FeedbackReceipt))]
[JsonSerializable(typeof(FeedbackItem))]
[JsonSerializable(typeof(FeedbackItem[]))]
public partial class AccountJsonContext : JsonSerializerContext;
