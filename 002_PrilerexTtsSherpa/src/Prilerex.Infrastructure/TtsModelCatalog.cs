/*
 * Splits a voice id at its last colon into the package id before it and the speaker number after
 * it; when either part is invalid, both outputs are reset and false is returned.
 */
using System.Globalization;

namespace Prilerex.Infrastructure;

public static class TtsModelCatalog
{
    /// <summary>Reads a voice id of the form "{packageId}:{speakerId}".</summary>
    public static bool TryParseVoiceId(string voiceId, out string? packageId, out int speakerId)
    {
        var separator = voiceId.LastIndexOf(':');
        // separator > 0 refuses an empty package id, and NumberStyles.None refuses signs and
        // spaces, so "a:-1" and "a: 3" fail.
        if (separator > 0 && int.TryParse(voiceId.AsSpan(separator + 1), NumberStyles.None, CultureInfo.InvariantCulture, out speakerId))
        {
            packageId = voiceId[..separator];
            return true;
        }
        packageId = null;
        speakerId = 0;
        return false;
    }
}
