/*
 * Immutable account API records covering session and account status, sync upload and download
 * requests with their grants, memberships, devices and features, purchases, and feedback.
 * Properties are init-only, so values are fixed once an object initializer or `with` expression
 * finishes. Non-nullable strings default to "" and lists to empty, so unset values read as empty
 * rather than null.
 */
using System.ComponentModel.DataAnnotations;

namespace Prilerex.Core
{
    public sealed partial record AccountSessionInfo
    {
        public DateTimeOffset ExpiresAt { get; init; }

        /// <summary>
        /// When a session is built without a region, it reports China.
        /// </summary>
        public AccountRegion Region { get; init; } = AccountRegion.China;
    }

    public sealed partial record AccountStatus
    {
        public string DisplayName { get; init; } = "";

        /// <summary>
        /// This defaults to true, so a status built without setting it counts as the session user.
        /// </summary>
        public bool IsSessionUser { get; init; } = true;

        public DateTimeOffset? ClosureScheduledFor { get; init; }

        /// <summary>
        /// Computed on every read rather than stored, this is true exactly when ClosureScheduledFor
        /// holds a value; with `with`, setting that date to null clears it.
        /// </summary>
        public bool IsClosurePending => ClosureScheduledFor != null;
    }

    public sealed partial record AccountApiError
    {
        public bool RawCreation { get; init; }
    }

    public sealed partial record AccountSyncObjectMetadata
    {
        public string LocalPath { get; init; } = "";

        public string OwnerName { get; init; } = "";

        public string Repository { get; init; } = "";

        public string ObjectHash { get; init; } = "";
    }

    public sealed partial record SyncUploadRequest
    {
        public string? ProjectName { get; init; }

        public string ArchiveFileName { get; init; } = "";

        public long ArchiveSizeInBytes { get; init; }

        /// <summary>
        /// The `[]` default gives an empty read-only list, so a request with no objects can be
        /// enumerated without a null check.
        /// </summary>
        public IReadOnlyList<AccountSyncObjectMetadata> Objects { get; init; } = [];
    }

    public sealed partial record SyncUploadGrant
    {
        /// <summary>
        /// Null means no size was given, which is distinct from a stored size of 0 bytes.
        /// </summary>
        public long? StoredSizeInBytes { get; init; }
    }

    public sealed partial record SyncDownloadRequest
    {
        public string? ProjectName { get; init; }

        public IReadOnlyList<AccountSyncObjectMetadata> Objects { get; init; } = [];
    }

    public sealed partial record SyncDownloadGrant
    {
        public long? StoredSizeInBytes { get; init; }
    }

    public sealed partial record AccountMembership
    {
        /// <summary>
        /// An unset membership reports the kind "none", not an empty string.
        /// </summary>
        public string Kind { get; init; } = "none";

        public string Label { get; init; } = "";

        public bool IsEntitled { get; init; }
    }

    public sealed partial record AccountDevice
    {
        public string Kind { get; init; } = "";

        public string Status { get; init; } = "";

        public DateTimeOffset? LastTrustedAt { get; init; }

        public bool IsCurrent { get; init; }
    }

    public sealed partial record DeviceFeatureStatus
    {
        public string Feature { get; init; } = "";

        public string Label { get; init; } = "";

        public string State { get; init; } = "";

        public bool Allowed { get; init; }
    }

    public sealed partial record DeviceEnrollmentRequest
    {
        public string Name { get; init; } = "";

        public string Surface { get; init; } = "";
    }

    public sealed partial record MembershipProduct
    {
        public string Label { get; init; } = "";

        public string Interval { get; init; } = "";

        /// <summary>
        /// The price is a whole number of cents, so 1999 stands for 19.99 in the currency's main
        /// unit.
        /// </summary>
        public long PriceInCents { get; init; }

        public bool IsPurchasable { get; init; }
    }

    public sealed partial record PurchaseRequest
    {
        public string ReturnUrl { get; init; } = "";
    }

    public sealed partial record PurchaseOrder
    {
        public string CheckoutUrl { get; init; } = "";

        public DateTimeOffset CreatedAt { get; init; }

        /// <summary>
        /// Only the expiry is nullable, so an order always carries a creation time but may have no
        /// expiry.
        /// </summary>
        public DateTimeOffset? ExpiresAt { get; init; }
    }

    public sealed partial record FeedbackReceipt
    {
        public string Status { get; init; } = "";

        public DateTimeOffset ReceivedAt { get; init; }
    }

    public sealed partial record FeedbackItem
    {
        public string Body { get; init; } = "";

        public int CreatedReleaseCode { get; init; }

        public string MachineName { get; init; } = "";

        public string OsPlatform { get; init; } = "";

        public string OsDescription { get; init; } = "";

        public string ProcessArchitecture { get; init; } = "";

        public string HardwareDigest { get; init; } = "";

        /// <summary>
        /// The JSON is held as plain text and is not parsed or checked against
        /// HardwareSummaryDigest here.
        /// </summary>
        public string HardwareSummaryJson { get; init; } = "";

        public string HardwareSummaryDigest { get; init; } = "";

        public DateTimeOffset ReceivedAt { get; init; }
    }
}
