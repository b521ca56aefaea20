using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace Prilerex.Core;

/// <summary>
/// Core data types for the optional Prilerex account and membership backend.
/// The app remains useful without an account; these types support explicit
/// login, encrypted-sync authorization, and entitlement checks when present.
/// </summary>
public sealed record AccountCredentials(string Username, string Password)
{
    // Plaintext email is stored so the server can send verification and
    // password reset codes and perform the uniqueness check at signup.
    public string? Email { get; init; }
}

public sealed record AccountUser(Guid Id, string Email, string Username, DateTimeOffset CreatedUtc, bool AdminFeedback = false, bool AdminApi = false, bool AdminSync = false, bool AdminDataManager = false, DateTimeOffset? EmailVerifiedUtc = null)
{
    // The client signs a unique admin check-in ticket with its Ed25519 key;
    // the server later validates the device against this pinned public key.
    public AccountProfileUpdate? RegisterPublicKey { get; init; }

    public bool HasAnyAdminRole => AdminFeedback || AdminApi || AdminSync || AdminDataManager;
}

public sealed record AccountProfileUpdate(string? NewUsername, string? NewPassword);

public sealed record AccountPasswordChange(string? NewUsername, string? NewPassword);

public sealed record AccountClosureRequest(string Status);

public sealed record AccountPasswordResetRequest(string Email);

public sealed record AccountPasswordResetConfirm(string Email, string Code, string NewPassword);

public sealed record AccountEmailVerificationConfirm(string Email, string Code);

public sealed record AccountSessionResponse(AccountUser User);

public sealed record AccountStatus(
    bool LoggedIn,
    Guid? UserId,
    string? Username,
    string? Email,
    int RevocationEpoch,
    AccountMembership? Membership,
    DateTimeOffset? EmailVerifiedUtc = null);

public sealed record AccountApiError(string Error);

public sealed record AccountSyncObjectMetadata(string ObjectId, string Checksum, long Size);
public sealed record SyncUploadRequest(string ObjectId, string Checksum, long Size);
public sealed record SyncUploadGrant(string Token, string UploadUrl);
public sealed record SyncDownloadRequest(string ObjectId, string? Checksum, string Format);
public sealed record SyncDownloadGrant(string Token, string DownloadUrl);

public sealed record AccountMembership(
    string Tier,
    DateTimeOffset? ExpiresAtUtc,
    long StorageQuotaBytes,
    long StorageUsedBytes,
    long RetentionBytes)
{
    public DateTimeOffset? MemberUntilUtc => Tier == MembershipTiers.Free ? null : ExpiresAtUtc;
}

/// <summary>
/// Device-local Ed25519 identity and scoped admin check-in status. Private
/// keys stay on the device; the server receives only the public key and a
/// signed ticket identifier.
/// </summary>
public sealed record AccountDevice(
    Guid Id,
    string Name,
    string PublicKey,
    DateTimeOffset CreatedUtc,
    DateTimeOffset? LastSeenUtc,
    int ScopedMask,
    string? Platform = null,
    string? AppVersion = null,
    int? RefreshAfterHours = null)
{
    public bool ScopedFeedback => (ScopedMask & DeviceRoleScopes.Feedback) != 0;
    public bool ScopedSync => (ScopedMask & DeviceRoleScopes.Sync) != 0;
}

public sealed record DeviceFeatureStatus(
    bool Authorized,
    string Reason,
    Guid? AccountId,
    Guid? DeviceId,
    string? IdentityPublicKey = null,
    string? Username = null,
    string? Email = null,
    int RevocationEpoch = 0,
    AccountMembership? Membership = null);

public sealed record DeviceEnrollmentRequest(
    string DeviceName,
    string DevicePublicKey,
    int ScopedMask,
    string Ticket,
    string TicketSignature,
    string? Platform = null,
    string? AppVersion = null);

public sealed record MembershipProduct(
    string Id,
    string Name,
    string Kind,
    int PriceMinor,
    string Currency,
    int DurationDays,
    long Bytes,
    string Description);

public sealed record PurchaseRequest(string ProductId, string? DeviceId);
public sealed record PurchaseOrder(
    Guid Id,
    Guid AccountId,
    string ProductId,
    string ProductName,
    string Status,
    int PriceMinor,
    string Currency,
    int DurationDays,
    long Bytes,
    string Description,
    DateTimeOffset CreatedUtc,
    DateTimeOffset UpdatedUtc,
    DateTimeOffset? UsedUtc);

/// <summary>
/// An anonymous post-login feedback submission. id is a client-generated
/// GUID so the same item can be staged offline and uploaded once, with
/// repeat uploads idempotent on (device_id, id).
/// </summary>
public sealed record FeedbackReceipt(Guid Id, DateTimeOffset ReceivedUtc);

public sealed record FeedbackItem(
    Guid Id,
    string Type,
    string Message,
    string? Platform,
    string? AppVersion,
    DateTimeOffset CreatedUtc,
    DateTimeOffset ReceivedUtc);

public static class AccountUsernameRules
{
    public const int MinLength = 3;
    public const int MaxLength = 64;

    // Accepted for interop with JS validators, which are slightly
    // inconsistent between clients; the server emits lowercase, so lookups
    // are case-insensitive via UsernameKey canonicalisation.
    public static readonly Regex AllowedPattern = new Regex("^[a-zA-Z0-9_.-]+$", RegexOptions.CultureInvariant | RegexOptions.Compiled);

    public static string CanonicalForLookup(string username)
    {
        return username.Trim().ToLowerInvariant();
    }
}

/// <summary>
/// Stable role-scope bitmasks used by device enrollment. Roles themselves
/// live in dbo.Users, so changing a user's role on the server takes effect
/// on the next device ping, while scopes are explicit per-device permission
/// requests that still require the user's role to back them up.
/// </summary>
public static class DeviceRoleScopes
{
    public const int Feedback = 1 << 0;
    public const int Sync = 1 << 2;

    public static string Label(int mask)
    {
        var parts = new List<string>();
        if ((mask & Feedback) != 0) parts.Add("feedback");
        if ((mask & Sync) != 0) parts.Add("sync");
        return parts.Count == 0 ? "none" : string.Join("+", parts);
    }
}

public static class AccountPasswordRules
{
    public const int MinLength = 12;
}

/// <summary>
/// Membership tier names shared by the client payload types and the server
/// quota table keyed on MembershipTier.Name, so both sides must agree.
/// </summary>
public static class MembershipTiers
{
    public const string Free = "free";
}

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
public partial class AccountJsonContext : JsonSerializerContext
{
}
