using System;

namespace Prilerex.Core;

public static class MemberEntitlements
{
    /// <summary>
    /// The tier in force at <paramref name="now"/>: the membership's tier while a paid period holds,
    /// "trial" while a claimed trial runs, and the free tier otherwise.
    /// </summary>
    public static string EffectiveTier(AccountMembership membership, DateTimeOffset now)
    {
        if (membership.HasLifetimeFeatures || membership.ProExpiresAt > now)
            return membership.Tier;
        if (membership.TrialClaimed && membership.TrialExpiresAt > now)
            return "trial";
        return MembershipTiers.Free;
    }
}
