/*
 * Checks the account model: JSON round trips through the AccountJsonContext type info, the
 * username and device-scope rules, and how a membership's trial, paid period and lifetime flag
 * decide its effective tier and feature expiry. The Membership helper builds records that differ
 * only in the fields a test varies, so each assertion isolates one rule.
 */
using System.Text.Json;
using Prilerex.Core;

namespace Prilerex.Tests;

public class AccountTests
{
    /// <summary>
    /// The tier stays "pro" and the other positional values stay fixed; lifetime defaults to off,
    /// the trial to unclaimed, and each expiry to null.
    /// </summary>
    private static AccountMembership Membership(
        bool lifetime = false,
        DateTimeOffset? proExpiresAt = null,
        bool trialClaimed = false,
        DateTimeOffset? trialExpiresAt = null,
        DateTimeOffset? entitlementExpiresAt = null)
        => new(Guid.Empty, AccountRegion.China, "pro", lifetime, proExpiresAt, 3, 0, 0, 0, 0, 0, 0, 0, 0, 0, null,
            TrialClaimed: trialClaimed, TrialExpiresAt: trialExpiresAt, EntitlementExpiresAt: entitlementExpiresAt);

    [Fact]
    public void Payloads_go_through_the_one_json_context()
    {
        var user = new AccountUser(Guid.NewGuid(), "reader", "reader@example.com", true)
        {
            CreatedAt = new DateTimeOffset(2026, 1, 2, 3, 4, 5, TimeSpan.Zero),
            AdminSync = true,
        };

        var json = JsonSerializer.Serialize(user, AccountJsonContext.Default.AccountUser);

        Assert.Contains("\"username\":\"reader\"", json);
        Assert.Contains("\"adminSync\":true", json);
        // Deserializing gives back an equal user, so the camel-case names written above are read
        // back too.
        Assert.Equal(user, JsonSerializer.Deserialize(json, AccountJsonContext.Default.AccountUser));
    }

    [Fact]
    public void Payloads_are_read_in_any_case_and_leave_out_null_optional_members()
    {
        // The property names mix upper, Pascal and camel case, so reading must match names without
        // regard to case; region 1 reads as International.
        var credentials = JsonSerializer.Deserialize(
            """{"USERNAME":"reader","Password":"secret","email":"reader@example.com","deviceName":"Mac","region":1}""",
            AccountJsonContext.Default.AccountCredentials)!;
        Assert.Equal(("reader", "secret", "reader@example.com", "Mac", AccountRegion.International),
            (credentials.Username, credentials.Password, credentials.Email, credentials.DeviceName, credentials.Region));
        // confirmPassword is absent from the input and so stays null, and null optional members
        // are left out when written.
        Assert.DoesNotContain("confirmPassword", JsonSerializer.Serialize(credentials, AccountJsonContext.Default.AccountCredentials));

        var expiresAt = new DateTimeOffset(2027, 5, 6, 0, 0, 0, TimeSpan.Zero);
        var membership = Membership(entitlementExpiresAt: expiresAt);
        var json = JsonSerializer.Serialize(membership, AccountJsonContext.Default.AccountMembership);
        // EntitlementExpiresAt is written and read under the JSON name featureExpiresAt; with no
        // entitlement expiry that name is absent.
        Assert.Contains("\"featureExpiresAt\":\"2027-05-06T00:00:00+00:00\"", json);
        Assert.DoesNotContain("entitlementExpiresAt", json);
        Assert.Equal(expiresAt, JsonSerializer.Deserialize(json, AccountJsonContext.Default.AccountMembership)!.EntitlementExpiresAt);
        Assert.DoesNotContain("featureExpiresAt", JsonSerializer.Serialize(Membership(), AccountJsonContext.Default.AccountMembership));
    }

    [Fact]
    public void Account_rules()
    {
        // Letters, digits, '_', '.' and '-' pass, while CJK characters and a space fail; the
        // lookup form trims and lower-cases.
        Assert.Matches(AccountUsernameRules.AllowedPattern, "Reader_01.x-y");
        Assert.DoesNotMatch(AccountUsernameRules.AllowedPattern, "读者");
        Assert.DoesNotMatch(AccountUsernameRules.AllowedPattern, "a b");
        Assert.Equal("reader", AccountUsernameRules.CanonicalForLookup("  ReAder "));

        // Label joins the names of the set scope bits with '+', feedback first; a value with no
        // known bit, such as 0 or 1 << 1, gives "none".
        Assert.Equal("none", DeviceRoleScopes.Label(0));
        Assert.Equal("none", DeviceRoleScopes.Label(1 << 1));
        Assert.Equal("sync", DeviceRoleScopes.Label(DeviceRoleScopes.Sync));
        Assert.Equal("feedback+sync", DeviceRoleScopes.Label(DeviceRoleScopes.Feedback | DeviceRoleScopes.Sync));

        var until = DateTimeOffset.UtcNow.AddDays(30);
        // MemberUntilUtc mirrors ExpiresAtUtc for a paid tier and is null for the free tier, even
        // when an expiry is set.
        Assert.Equal(until, (Membership() with { ExpiresAtUtc = until }).MemberUntilUtc);
        Assert.Null((Membership() with { Tier = MembershipTiers.Free, ExpiresAtUtc = until }).MemberUntilUtc);
    }

    [Fact]
    public void Membership_entitlement()
    {
        // now is captured once, so the expiries built from it compare exactly with what
        // FeatureExpiresAt returns.
        var now = DateTimeOffset.UtcNow;

        var runningTrial = Membership(trialClaimed: true, trialExpiresAt: now.AddDays(7));
        Assert.True(runningTrial.IsTrialSubscription);
        Assert.Equal(now.AddDays(7), runningTrial.FeatureExpiresAt);

        // An expired trial is no longer a trial subscription, and EffectiveTier falls through to
        // the free tier; an expiry without TrialClaimed is not a trial either.
        var expiredTrial = Membership(trialClaimed: true, trialExpiresAt: now.AddDays(-1));
        Assert.False(expiredTrial.IsTrialSubscription);
        Assert.Equal(MembershipTiers.Free, MemberEntitlements.EffectiveTier(expiredTrial, now));
        Assert.False(Membership(trialExpiresAt: now.AddDays(7)).IsTrialSubscription);

        // A running paid period outranks a claimed trial: the tier is the membership's "pro", and
        // FeatureExpiresAt takes the pro expiry (30 days), or EntitlementExpiresAt when one is set
        // (60 days).
        var paid = Membership(proExpiresAt: now.AddDays(30), trialClaimed: true, trialExpiresAt: now.AddDays(7));
        Assert.False(paid.IsTrialSubscription);
        Assert.Equal("pro", MemberEntitlements.EffectiveTier(paid, now));
        Assert.Equal(now.AddDays(30), paid.FeatureExpiresAt);
        Assert.Equal(now.AddDays(60), (paid with { EntitlementExpiresAt = now.AddDays(60) }).FeatureExpiresAt);

        // The lifetime flag keeps the tier "pro" with no pro expiry, even while a claimed trial
        // runs.
        var lifetime = Membership(lifetime: true, trialClaimed: true, trialExpiresAt: now.AddDays(7));
        Assert.False(lifetime.IsTrialSubscription);
        Assert.Equal("pro", MemberEntitlements.EffectiveTier(lifetime, now));
    }
}
