using System.Text.Json;
using System.Text.Json.Serialization;

namespace Prilerex.Core;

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

public enum AccountRegion
{
    China,
    International,
}

public sealed record AccountCredentials(
    string Username,
    string Password,
    string? TotpCode = null,
    string? CaptchaToken = null,
    string? EmailOtpCode = null,
    string? SmsToken = null,
    string? WeChatWebToken = null,
    AccountRegion Region = AccountRegion.China
);

public sealed record AccountUser(
    Guid Id,
    string Username,
    string Email,
    bool EmailVerified
);

public sealed record AccountProfileUpdate(
    string? Email = null,
    string? DisplayName = null,
    DateTimeOffset? Birthday = null,
    bool ClearEmail = false
);

public sealed record AccountPasswordChange(string CurrentPassword, string NewPassword);

public sealed record AccountClosureRequest(string Password, string? TotpCode = null);

public sealed record AccountPasswordResetRequest(string Email);

public sealed record AccountPasswordResetConfirm(string Token, string NewPassword);

public sealed record AccountEmailVerificationConfirm(string Token);

public sealed record AccountSessionResponse(
    string Token,
    AccountUser User,
    DateTimeOffset ExpiresAt
);

public sealed record AccountSessionInfo(
    int Id,
    string Platform,
    string TerminalId,
    DateTimeOffset CreatedAt,
    DateTimeOffset LastAccessedAt
);

public sealed record AccountApiError(string Id, string Error);

public sealed record AccountStatus(
    string ServerUrl,
    AccountUser? User,
    DateTimeOffset? ExpiresAt,
    AccountRegion Region = AccountRegion.China,
    bool RequiresDataRestart = false
)
{
    public bool IsLoggedIn => User != null;
}

public sealed record AccountMembership(
    Guid AccountId,
    string Status,
    string? ProductName,
    long? CurrentPeriodEndUnixTime
);

public sealed record AccountDevice(
    Guid Id,
    string TerminalId,
    string? TerminalName,
    string Platform,
    DateTimeOffset FirstSeenAt,
    DateTimeOffset LastSeenAt,
    DateTimeOffset? RevokedAt
);

public sealed record DeviceFeatureStatus(
    Guid AccountId,
    string TerminalId,
    string FeatureCode,
    bool Allowed,
    string? Reason
);

public sealed record DeviceEnrollmentRequest(string TerminalId, string? TerminalName);
