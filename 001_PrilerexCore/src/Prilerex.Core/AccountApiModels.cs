using System.ComponentModel.DataAnnotations;

namespace Prilerex.Core
{
    public enum AccountRegion
    {
        Global,
        China,
    }

    public sealed record AccountSessionInfo(
        AccountUser User,
        DateTimeOffset ExpiresAt,
        AccountRegion Region = AccountRegion.China
    );

    public sealed class AccountSessionResponse
    {
        public AccountRegion Region { get; init; } = AccountRegion.China;

        public AccountUser User { get; init; } = new();

        public string Token { get; init; } = "";

        public DateTimeOffset ExpiresAt { get; init; }
    }

    public sealed class AccountStatus
    {
        public AccountStatus(
            string displayName,
            AccountUser user,
            DateTimeOffset? closureScheduledFor,
            AccountRegion region = AccountRegion.China,
            bool isSessionUser = true
        )
        {
            DisplayName = displayName;
            Region = region;
            User = user;
            ClosureScheduledFor = closureScheduledFor;
            IsSessionUser = isSessionUser;
        }

        public AccountRegion Region { get; init; } = AccountRegion.China;

        public string DisplayName { get; init; }

        public AccountUser User { get; init; }

        public bool IsSessionUser { get; init; }

        public DateTimeOffset? ClosureScheduledFor { get; init; }

        public bool IsClosurePending => ClosureScheduledFor != null;
    }

    public sealed class AccountApiError
    {
        public string Error { get; init; } = "";

        public bool RawCreation { get; init; }
    }

    public sealed class AccountSyncObjectMetadata
    {
        public string LocalPath { get; init; } = "";

        public string OwnerName { get; init; } = "";

        public string Repository { get; init; } = "";

        public string ObjectHash { get; init; } = "";
    }

    public sealed class SyncUploadRequest
    {
        public string? ProjectName { get; init; }

        public string ArchiveFileName { get; init; } = "";

        public long ArchiveSizeInBytes { get; init; }

        public IReadOnlyList<AccountSyncObjectMetadata> Objects { get; init; } = [];
    }

    public sealed class SyncUploadGrant
    {
        public long? StoredSizeInBytes { get; init; }
    }

    public sealed class SyncDownloadRequest
    {
        public string? ProjectName { get; init; }

        public IReadOnlyList<AccountSyncObjectMetadata> Objects { get; init; } = [];
    }

    public sealed class SyncDownloadGrant
    {
        public long? StoredSizeInBytes { get; init; }
    }

    public sealed class AccountMembership
    {
        public string Kind { get; init; } = "none";

        public string Label { get; init; } = "";

        public bool IsEntitled { get; init; }
    }

    public sealed class AccountDevice
    {
        public string Id { get; init; } = "";

        public string Name { get; init; } = "";

        public string Kind { get; init; } = "";

        public string Status { get; init; } = "";

        public DateTimeOffset? LastTrustedAt { get; init; }

        public bool IsCurrent { get; init; }
    }

    public sealed class DeviceFeatureStatus
    {
        public string Feature { get; init; } = "";

        public string Label { get; init; } = "";

        public string State { get; init; } = "";

        public bool Allowed { get; init; }
    }

    public sealed class DeviceEnrollmentRequest
    {
        public string Name { get; init; } = "";

        public string Surface { get; init; } = "";
    }

    public sealed class MembershipProduct
    {
        public string Id { get; init; } = "";

        public string Label { get; init; } = "";

        public string Kind { get; init; } = "";

        public string Interval { get; init; } = "";

        public long PriceInCents { get; init; }

        public string Currency { get; init; } = "";

        public bool IsPurchasable { get; init; }
    }

    public sealed class PurchaseRequest
    {
        public string ProductId { get; init; } = "";

        public string ReturnUrl { get; init; } = "";
    }

    public sealed class PurchaseOrder
    {
        public string Id { get; init; } = "";

        public string ProductId { get; init; } = "";

        public string Status { get; init; } = "";

        public string CheckoutUrl { get; init; } = "";

        public DateTimeOffset CreatedAt { get; init; }

        public DateTimeOffset? ExpiresAt { get; init; }
    }

    public sealed class FeedbackReceipt
    {
        public Guid Id { get; init; }

        public string Status { get; init; } = "";

        public DateTimeOffset ReceivedAt { get; init; }
    }

    public sealed class FeedbackItem
    {
        public Guid Id { get; init; }

        public string Body { get; init; } = "";

        public int CreatedReleaseCode { get; init; }

        public string MachineName { get; init; } = "";

        public string OsPlatform { get; init; } = "";

        public string OsDescription { get; init; } = "";

        public string ProcessArchitecture { get; init; } = "";

        public string HardwareDigest { get; init; } = "";

        public string HardwareSummaryJson { get; init; } = "";

        public string HardwareSummaryDigest { get; init; } = "";

        public DateTimeOffset ReceivedAt { get; init; }
    }

    [System.Text.Json.Serialization.JsonSourceGenerationOptions(
        PropertyNamingPolicy = System.Text.Json.Serialization.JsonKnownNamingPolicy.CamelCase,
        PropertyNameCaseInsensitive = true
    )]
    [System.Text.Json.Serialization.JsonSerializable(typeof(AccountCredentials))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(AccountUser))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(AccountProfileUpdate))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(AccountPasswordChange))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(AccountClosureRequest))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(AccountPasswordResetRequest))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(AccountPasswordResetConfirm))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(AccountEmailVerificationConfirm))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(AccountSessionResponse))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(AccountSessionInfo))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(AccountStatus))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(AccountApiError))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(AccountSyncObjectMetadata[]))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(SyncUploadRequest))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(SyncUploadGrant))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(SyncDownloadRequest))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(SyncDownloadGrant))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(AccountMembership))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(AccountDevice[]))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(DeviceFeatureStatus))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(DeviceEnrollmentRequest))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(MembershipProduct[]))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(PurchaseRequest))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(PurchaseOrder))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(PurchaseOrder[]))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(FeedbackReceipt))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(FeedbackItem))]
    [System.Text.Json.Serialization.JsonSerializable(typeof(FeedbackItem[]))]
    public partial class AccountJsonContext : System.Text.Json.Serialization.JsonSerializerContext;
}
