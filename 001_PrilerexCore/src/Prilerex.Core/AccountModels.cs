/*
 * Immutable records carry account data for sign-in, profile changes, closure, password reset,
 * email verification and the session returned afterwards; System.Text.Json attributes control how
 * they serialize.
 */
using System.Net.Mail;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Prilerex.Core;

public sealed partial record AccountUser(
    Guid Id,
    string Username,
    string? Email = null,
    bool EmailVerified = false);

public sealed partial record AccountCredentials
{
    /// <summary>
    /// When ConfirmPassword is null, the serializer leaves it out of the JSON entirely instead of
    /// writing null.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? ConfirmPassword { get; init; }
    public string DeviceName { get; init; } = "";
    /// <summary>
    /// With no initializer, an unset DeviceId is Guid.Empty.
    /// </summary>
    public Guid DeviceId { get; init; }
    public string Platform { get; init; } = "";
}

public sealed partial record AccountProfileUpdate
{
    public string Username { get; init; } = "";
    public string CurrentPassword { get; init; } = "";
}

public sealed partial record AccountClosureRequest
{
    public string Confirmation { get; init; } = "";
}

public sealed partial record AccountPasswordResetRequest
{
    public string Username { get; init; } = "";
}

public sealed partial record AccountPasswordResetConfirm
{
    public string Username { get; init; } = "";
    public string Code { get; init; } = "";
    public string ConfirmPassword { get; init; } = "";
}

public sealed partial record AccountEmailVerificationConfirm
{
    public string Code { get; init; } = "";
}

public sealed partial record AccountSessionResponse
{
    /// <summary>
    /// An unset ExpiresAt is default(DateTimeOffset), so it is only meaningful once assigned.
    /// </summary>
    public DateTimeOffset ExpiresAt { get; init; }
    public AccountRegion Region { get; init; }
    public string Token { get; init; } = "";
}
