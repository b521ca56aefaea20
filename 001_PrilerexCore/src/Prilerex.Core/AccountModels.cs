using System.Net.Mail;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Prilerex.Core;

public sealed record AccountUser(
    Guid Id,
    string Username,
    string? Email = null,
    bool EmailVerified = false);

public sealed record AccountSessionInfo(
    AccountUser User,
    DateTimeOffset ExpiresAt,
    AccountRegion Region = AccountRegion.China);

public sealed record AccountStatus(
    string ServerUrl,
    AccountUser? User,
    DateTimeOffset? ExpiresAt,
    AccountRegion Region = AccountRegion.China,
    bool RequiresDataRestart = false)
{
    public bool IsLoggedIn => User is not null;
}

public sealed class AccountCredentials
{
    public string Username { get; init; } = "";
    public string Password { get; init; } = "";
    public AccountRegion Region { get; init; } = AccountRegion.China;
    public string? Email { get; init; }
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? ConfirmPassword { get; init; }
    public string DeviceName { get; init; } = "";
    public Guid DeviceId { get; init; }
    public string Platform { get; init; } = "";
}

public sealed class AccountProfileUpdate
{
    public string Username { get; init; } = "";
    public string CurrentPassword { get; init; } = "";
}

public sealed class AccountPasswordChange
{
    public string CurrentPassword { get; init; } = "";
    public string NewPassword { get; init; } = "";
}

public sealed class AccountClosureRequest
{
    public string CurrentPassword { get; init; } = "";
    public string Confirmation { get; init; } = "";
}

public sealed class AccountPasswordResetRequest
{
    public string Username { get; init; } = "";
}

public sealed class AccountPasswordResetConfirm
{
    public string Username { get; init; } = "";
    public string Code { get; init; } = "";
    public string NewPassword { get; init; } = "";
    public string ConfirmPassword { get; init; } = "";
}

public sealed class AccountEmailVerificationConfirm
{
    public string Code { get; init; } = "";
}

public sealed class AccountSessionResponse
{
    public AccountUser User { get; init; } = new(Guid.Empty, "");
    public DateTimeOffset ExpiresAt { get; init; }
    public AccountRegion Region { get; init; }
    public string Token { get; init; } = "";
}

public sealed record AccountApiError(string Message);
