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
public sealed partial record AccountCredentials
{
    // Plaintext email is stored so the server can send verification and
    // password reset codes and perform the uniqueness check at signup.
    public string? Email { get; init; }
}

public sealed partial record AccountUser
{
    public DateTimeOffset CreatedUtc { get; init; }
    public bool AdminFeedback { get; init; }
    public bool AdminApi { get; init; }
    public bool AdminSync { get; init; }
    public bool AdminDataManager { get; init; }
    public DateTimeOffset? EmailVerifiedUtc { get; init; }

    // The client signs a unique admin check-in ticket with its Ed25519 key;
    // the server later validates the device against this pinned public key.
    public AccountProfileUpdate? RegisterPublicKey { get; init; }

    public bool HasAnyAdminRole => AdminFeedback || AdminApi || AdminSync || AdminDataManager;
}

public sealed partial record AccountProfileUpdate
{
    public string? NewUsername { get; init; }
    public string? NewPassword { get; init; }
}

public sealed partial record AccountPasswordChange
{
    public string? NewUsername { get; init; }
}

public sealed partial record AccountClosureRequest
{
    public string Status { get; init; } = "";
}

public sealed partial record AccountStatus
{
    public bool LoggedIn { get; init; }
    public Guid? UserId { get; init; }
    public string? Username { get; init; }
    public string? Email { get; init; }
    public int RevocationEpoch { get; init; }
    public DateTimeOffset? EmailVerifiedUtc { get; init; }
}

public sealed partial record AccountApiError
{
    public string Error { get; init; } = "";
}

public sealed partial record AccountSyncObjectMetadata
{
    public string Checksum { get; init; } = "";
    public long Size { get; init; }
}

public sealed partial record SyncUploadRequest
{
    public string ObjectId { get; init; } = "";
    public string Checksum { get; init; } = "";
    public long Size { get; init; }
}

public sealed partial record SyncUploadGrant
{
    public string Token { get; init; } = "";
}

public sealed partial record SyncDownloadRequest
{
    public string? Checksum { get; init; }
    public string Format { get; init; } = "";
}

public sealed partial record SyncDownloadGrant
{
    public string Token { get; init; } = "";
}

public sealed partial record AccountMembership
{
    public DateTimeOffset? ExpiresAtUtc { get; init; }
    public long StorageQuotaBytes { get; init; }
    public long StorageUsedBytes { get; init; }
    public long RetentionBytes { get; init; }

    public DateTimeOffset? MemberUntilUtc => Tier == MembershipTiers.Free ? null : ExpiresAtUtc;
}

/// <summary>
/// Device-local Ed25519 identity and scoped admin check-in status. Private
/// keys stay on the device; the server receives only the public key and a
/// signed ticket identifier.
/// </summary>
public sealed partial record AccountDevice(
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

public sealed partial record DeviceFeatureStatus(
    bool Authorized,
    string Reason,
    Guid? AccountId,
    Guid? DeviceId,
    string? IdentityPublicKey = null,
    string? Username = null,
    string? Email = null,
    int RevocationEpoch = 0,
    AccountMembership? Membership = null);

public sealed partial record DeviceEnrollmentRequest(
    string DeviceName,
    string DevicePublicKey,
    int ScopedMask,
    string Ticket,
    string TicketSignature,
    string? Platform = null,
    string? AppVersion = null);

public sealed partial record MembershipProduct(
    string Id,
    string Name,
    string Kind,
    int PriceMinor,
    string Currency,
    int DurationDays,
    long Bytes,
    string Description);

public sealed partial record PurchaseRequest(string ProductId, string? DeviceId);
public sealed partial record PurchaseOrder(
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
public sealed partial record FeedbackReceipt(Guid Id, DateTimeOffset ReceivedUtc);

public sealed partial record FeedbackItem(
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
