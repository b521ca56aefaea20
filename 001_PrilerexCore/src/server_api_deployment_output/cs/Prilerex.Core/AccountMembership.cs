/*
 * Holds one account's membership snapshot: tier, device counts, byte usage against quotas, and
 * expiry times for pro, plus, early-download, metadata and trial allowances. Later parameters
 * default to null, zero or false, so callers may omit them. Only the tier checks below read the
 * clock.
 */
using System;
using System.Text.Json.Serialization;

namespace Prilerex.Core;

public sealed partial record AccountMembership(
    Guid AccountId,
    AccountRegion Region,
    string Tier,
    bool HasLifetimeFeatures,
    DateTimeOffset? ProExpiresAt,
    int DeviceLimit,
    int LoggedInDeviceCount,
    int ActivatedDeviceCount,
    long UploadBytes,
    long UploadQuota,
    long DownloadBytes,
    long DownloadRemainingBytes,
    long DownloadCreditBytes,
    long StorageBytes,
    long StorageQuota,
    DateTimeOffset? StorageAddonNextExpiresAt,
    long? PlusDownloadQuotaBytes = null,
    long? PlusDownloadUsedBytes = null,
    DateTimeOffset? PlusDownloadStartsAt = null,
    DateTimeOffset? PlusDownloadExpiresAt = null,
    DateTimeOffset? PlusRenewalLimitAt = null, int PendingPlusDays = 0,
    long? PlusEarlyDownloadQuotaBytes = null,
    long? PlusEarlyDownloadUsedBytes = null,
    DateTimeOffset? PlusEarlyDownloadEndsAt = null,
    long? MetadataDownloadQuotaBytes = null,
    long? MetadataDownloadUsedBytes = null,
    DateTimeOffset? MetadataDownloadResetsAt = null,
    bool TrialAvailable = false,
    bool TrialClaimed = false,
    DateTimeOffset? TrialClaimedAt = null,
    DateTimeOffset? TrialExpiresAt = null,
    [property: JsonPropertyName("featureExpiresAt"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    DateTimeOffset? EntitlementExpiresAt = null)
{
    /// <summary>
    /// Picks the first non-null of EntitlementExpiresAt, ProExpiresAt, TrialExpiresAt. For example,
    /// with only TrialExpiresAt set, the trial expiry is returned. JsonIgnore keeps it out of
    /// output, where EntitlementExpiresAt is already written as featureExpiresAt.
    /// </summary>
    [JsonIgnore]
    public DateTimeOffset? FeatureExpiresAt => EntitlementExpiresAt ?? ProExpiresAt ?? TrialExpiresAt;
    /// <summary>
    /// Recomputed on every read against the current UTC time, so one instance can answer
    /// differently as time passes.
    /// </summary>
    public bool IsTrialSubscription => MemberEntitlements.EffectiveTier(this, DateTimeOffset.UtcNow) == "trial";
    /// <summary>
    /// Returns the same value as IsTrialSubscription.
    /// </summary>
    public bool IsTrialPlus => IsTrialSubscription;
}
