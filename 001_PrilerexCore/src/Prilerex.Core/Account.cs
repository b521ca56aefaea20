/*
 * Defines immutable account data shapes for sign-in credentials, profile edits, account closure,
 * sessions, API errors, status, membership and devices. Positional records take their values
 * through constructor parameters with defaults, and the other records use init-only properties
 * that are set at creation or through with-expressions.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Prilerex.Core;

public enum AccountRegion
{
    /// <summary>
    /// China is declared first, so it has value 0 and is default(AccountRegion); the credentials
    /// and status records also default to it explicitly.
    /// </summary>
    China,
    International,
}

/// <summary>Self-service credentials. No diagnostic or case data is included.</summary>
public sealed partial record AccountCredentials(
    string Username,
    string Password,
    string? TotpCode = null,
    string? CaptchaToken = null,
    string? EmailOtpCode = null,
    string? SmsToken = null,
    string? WeChatWebToken = null,
    AccountRegion Region = AccountRegion.China
);

/// <summary>Profile mutation (email and/or password) for the signed-in account.</summary>
public sealed partial record AccountProfileUpdate(
    string? Email = null,
    string? DisplayName = null,
    DateTimeOffset? Birthday = null,
    bool ClearEmail = false
);

public sealed partial record AccountClosureRequest
{
    /// <summary>
    /// An omitted password reads as the empty string rather than null, while an omitted TotpCode
    /// stays null.
    /// </summary>
    public string Password { get; init; } = "";
    public string? TotpCode { get; init; }
}

public sealed partial record AccountSessionInfo
{
    public int Id { get; init; }
    public string Platform { get; init; } = "";
    public string TerminalId { get; init; } = "";
    public DateTimeOffset CreatedAt { get; init; }
    public DateTimeOffset LastAccessedAt { get; init; }
}

public sealed partial record AccountApiError
{
    public string Id { get; init; } = "";
}

public sealed partial record AccountStatus
{
    public string ServerUrl { get; init; } = "";
    public DateTimeOffset? ExpiresAt { get; init; }
    public AccountRegion Region { get; init; } = AccountRegion.China;
    public bool RequiresDataRestart { get; init; }

    /// <summary>
    /// This is computed on every read from User rather than stored, so it cannot get out of step
    /// with User.
    /// </summary>
    public bool IsLoggedIn => User != null;
}

public sealed partial record AccountMembership
{
    public string Status { get; init; } = "";
    public string? ProductName { get; init; }
    /// <summary>
    /// It is a plain number, unlike the DateTimeOffset fields elsewhere, so callers convert it
    /// themselves; it is null when unset.
    /// </summary>
    public long? CurrentPeriodEndUnixTime { get; init; }
}

public sealed partial record AccountDevice
{
    public string TerminalId { get; init; } = "";
    public string? TerminalName { get; init; }
    /// <summary>
    /// Non-nullable timestamps left unset hold default(DateTimeOffset), the minimum value, and are
    /// never null; only RevokedAt can be null.
    /// </summary>
    public DateTimeOffset FirstSeenAt { get; init; }
    public DateTimeOffset LastSeenAt { get; init; }
    public DateTimeOffset? RevokedAt { get; init; }
}

public sealed partial record DeviceFeatureStatus
{
    public string TerminalId { get; init; } = "";
    public string FeatureCode { get; init; } = "";
}

public sealed partial record DeviceEnrollmentRequest
{
    public string TerminalId { get; init; } = "";
    public string? TerminalName { get; init; }
}
