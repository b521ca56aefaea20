using System.Text.Json.Serialization;

namespace Prilerex.Core;

/// <summary>
/// Source-generated JSON context for Zora account API models.
/// </summary>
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
public partial class AccountJsonContext : JsonSerializerContext {
}
