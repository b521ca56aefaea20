/*
 * Checks SherpaVoiceCatalog: which voices each engine id yields, and that the ids it lists parse
 * back into package id and speaker number.
 */
using Prilerex.Core;
using Prilerex.Tts.Sherpa;

namespace Prilerex.Tests;

public class SherpaVoiceCatalogTests
{
    [Fact]
    public void GetVoices_lists_each_engine_s_voices()
    {
        var kokoro = SherpaVoiceCatalog.GetVoices(new TtsModelPackage("kokoro-v1", "sherpa-kokoro", "Kokoro"));
        // sherpa-kokoro yields 103 voices with ids "{packageId}:{index}" and names "{package name}
        // · {speaker}"; culture varies by speaker, and 100 of them are zh-CN.
        Assert.Equal(103, kokoro.Count);
        Assert.Equal(new TtsVoiceInfo("kokoro-v1:0", "Kokoro · af_maple", "en-US"), kokoro[0]);
        Assert.Equal(new TtsVoiceInfo("kokoro-v1:2", "Kokoro · bf_vale", "en-GB"), kokoro[2]);
        Assert.Equal(new TtsVoiceInfo("kokoro-v1:102", "Kokoro · zm_100", "zh-CN"), kokoro[102]);
        Assert.Equal(100, kokoro.Count(voice => voice.Culture == "zh-CN"));
        Assert.Equal(103, kokoro.Select(voice => voice.Id).Distinct().Count());

        var melo = SherpaVoiceCatalog.GetVoices(new TtsModelPackage("melo-zh", "sherpa-melo", "Melo"));
        Assert.Equal(new TtsVoiceInfo("melo-zh:0", "Melo · 中文女声", "zh-CN"), Assert.Single(melo));

        // An unlisted engine id, and a differently cased one, list no voices.
        Assert.Empty(SherpaVoiceCatalog.GetVoices(new TtsModelPackage("vits", "sherpa-vits", "VITS")));
        Assert.Empty(SherpaVoiceCatalog.GetVoices(new TtsModelPackage("kokoro", "Sherpa-Kokoro", "Kokoro")));
    }

    [Fact]
    public void TryParseVoiceId_reads_the_listed_ids()
    {
        var voice = SherpaVoiceCatalog.GetVoices(new TtsModelPackage("kokoro-v1", "sherpa-kokoro", "Kokoro"))[57];

        Assert.True(SherpaVoiceCatalog.TryParseVoiceId(voice.Id, out var packageId, out var speakerId));
        Assert.Equal(("kokoro-v1", 57), (packageId, speakerId));
    }

    /// <summary>
    /// Each refused id leaves packageId null: no colon, an empty speaker or package, a non-number,
    /// a sign, or a leading space.
    /// </summary>
    [Theory]
    [InlineData("")]
    [InlineData("kokoro-v1")]
    [InlineData("kokoro-v1:")]
    [InlineData(":3")]
    [InlineData("kokoro-v1:x")]
    [InlineData("kokoro-v1:-1")]
    [InlineData("kokoro-v1: 3")]
    public void TryParseVoiceId_refuses_malformed_ids(string voiceId)
    {
        Assert.False(SherpaVoiceCatalog.TryParseVoiceId(voiceId, out var packageId, out _));
        Assert.Null(packageId);
    }
}
