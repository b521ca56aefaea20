/*
 * Checks reader text search, word selection at an offset, and reading medal progress. Search
 * matches are reported as offsets and lengths in the raw text, even when whitespace runs or
 * excluded ranges make the raw span longer than the query.
 */
using Prilerex.Core;

namespace Prilerex.Tests;

public class ReaderTests
{
    [Fact]
    public void FindMatches_finds_each_match_at_its_raw_offsets()
    {
        const string text = "春眠不觉晓，处处闻啼鸟。Spring   Dawn\nspring  dawn";

        var matches = ReaderSearchTextPolicy.FindMatches(text, "spring dawn");

        // The query's single space matches any whitespace run, and case is ignored: "Spring
        // Dawn" spans 13 raw characters from 12, and "spring  dawn" after the newline spans 12
        // from 26.
        Assert.Equal([new ReaderSearchMatch(12, 13), new ReaderSearchMatch(26, 12)], matches);
        Assert.Equal("Spring   Dawn", text.Substring(matches[0].Start, matches[0].Length));
        Assert.Equal([new ReaderSearchMatch(7, 2)], ReaderSearchTextPolicy.FindMatches(text, "处闻"));
    }

    [Fact]
    public void FindMatches_skips_excluded_ranges_and_empty_input()
    {
        const string text = "note[1] note note";

        // Excluded ranges are (start, length): the "note" at 8 lies inside (4, 9) and is not
        // reported, while the text of "[1]" at (2, 3) is skipped inside a match, so "abcd" matches
        // 7 raw characters; null text or a blank query gives no matches.
        Assert.Equal([0, 13], ReaderSearchTextPolicy.FindMatches(text, "note", [(4, 9)]).Select(match => match.Start));
        Assert.Equal([new ReaderSearchMatch(0, 7)], ReaderSearchTextPolicy.FindMatches("ab[1]cd", "abcd", [(2, 3)]));
        Assert.Empty(ReaderSearchTextPolicy.FindMatches((string?)null, "note"));
        Assert.Empty(ReaderSearchTextPolicy.FindMatches(text, "  "));
    }

    [Fact]
    public void FindBestMatchOffset_prefers_the_context_then_the_offset_hint()
    {
        const string text = "他说：好。她说：好吧。他又说：好。";

        // The context "说：好吧" picks the 好 at 8, a context that is not found falls back to the first
        // match at 3, offsetHint 14 picks the match at 15, and a query with no match gives -1.
        Assert.Equal(8, ReaderSearchTextPolicy.FindBestMatchOffset(text, "好", "说：好吧"));
        Assert.Equal(3, ReaderSearchTextPolicy.FindBestMatchOffset(text, "好", "没有的上下文"));
        Assert.Equal(15, ReaderSearchTextPolicy.FindBestMatchOffset(text, "好", null, offsetHint: 14));
        Assert.Equal(-1, ReaderSearchTextPolicy.FindBestMatchOffset(text, "坏", "说：好吧"));
    }

    /// <summary>
    /// Words take in digits and inner '-', '.', apostrophes, '%' and '°', but not a trailing period
    /// after "U.S"; in CJK text one character is selected, and an offset on punctuation selects
    /// only that mark.
    /// </summary>
    [Theory]
    [InlineData("read books", 2, "read")]
    [InlineData("读书人", 1, "书")]
    [InlineData("send an e-mail now", 10, "e-mail")]
    [InlineData("the U.S. army", 6, "U.S")]
    [InlineData("rock'n'roll", 0, "rock'n'roll")]
    [InlineData("up 50% today", 3, "50%")]
    [InlineData("it is 20°C out", 6, "20°C")]
    [InlineData("a, b", 0, "a")]
    [InlineData("你好, 世界", 2, ",")]
    public void GetRange_selects_the_word_at_an_offset(string text, int offset, string word)
    {
        var (start, end) = ReaderWordSelection.GetRange(text, offset);

        Assert.Equal(word, text[start..end]);
    }

    [Fact]
    public void GetRange_keeps_surrogate_pairs_whole()
    {
        // Ranges are in UTF-16 units: offset 2 inside the surrogate pair of 𠀀 widens to (1, 3),
        // two astral letters form one word of four units, and empty text gives (0, 0).
        Assert.Equal((1, 3), ReaderWordSelection.GetRange("读𠀀书", 2));
        Assert.Equal((0, 4), ReaderWordSelection.GetRange("𝐀𝐁 c", 3));
        Assert.Equal((0, 0), ReaderWordSelection.GetRange("", 0));
    }

    [Fact]
    public void ReadingMedal_unlocks_at_its_target()
    {
        // Fraction is value over target, so 1 of 4 gives 0.25, capped at 1.0; the medal unlocks
        // once the value reaches the target.
        var started = new ReadingMedal("书虫", "读 4 本书", 1, 4, "📖");
        Assert.Equal((false, 0.25), (started.IsUnlocked, started.Fraction));
        Assert.Equal((true, 1.0), ((started with { Value = 4 }).IsUnlocked, (started with { Value = 6 }).Fraction));
    }
}
