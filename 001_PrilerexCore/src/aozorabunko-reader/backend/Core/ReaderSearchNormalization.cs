/*
 * Searches reader text by first normalizing it: excluded ranges are dropped, each run of
 * whitespace becomes one space, and leading and trailing whitespace is removed. For every
 * normalized character it records the index it came from in the raw string. Queries are normalized
 * the same way and matched case-insensitively, and each hit is mapped back to a raw start and
 * length. FindBestMatchOffset first places the query by finding its surrounding context text. If
 * that finds nothing it falls back to plain matches, then returns the candidate nearest to an
 * optional offset hint.
 */
namespace Prilerex.Core;

public readonly record struct ReaderSearchMatch(int Start, int Length);

public static class ReaderSearchTextPolicy
{
    public static IReadOnlyList<ReaderSearchMatch> FindMatches(string? text, string query,
        IReadOnlyList<(int Start, int Length)>? excludedRanges = null)
        => FindMatches(Prepare(text, excludedRanges), query);

    public static PreparedSearchText Prepare(string? text,
        IReadOnlyList<(int Start, int Length)>? excludedRanges = null)
        => Normalize(text, excludedRanges);

    public static IReadOnlyList<ReaderSearchMatch> FindMatches(
        PreparedSearchText normalizedText, string query)
    {
        // The query gets the same whitespace collapsing as the text but no excluded ranges, so "a
        // b" in a query still matches "a b".
        var normalizedQuery = Normalize(query).Text;
        if (normalizedText.Text.Length == 0 || normalizedQuery.Length == 0)
            return Array.Empty<ReaderSearchMatch>();

        var matches = new List<ReaderSearchMatch>();
        var offset = 0;
        while (offset < normalizedText.Text.Length)
        {
            var index = normalizedText.Text.IndexOf(normalizedQuery, offset, StringComparison.OrdinalIgnoreCase);
            if (index < 0) break;

            var endIndex = index + normalizedQuery.Length - 1;
            // The span is taken from the raw index of the first and last normalized characters.
            // For raw "a  b", normalized "a b" has offsets [0,1,3], so query "a b" maps to start 0
            // and length 4, covering both spaces.
            var start = normalizedText.RawOffsets[index];
            var end = normalizedText.RawOffsets[endIndex] + 1;
            matches.Add(new ReaderSearchMatch(start, end - start));
            // Resuming after the whole match makes the matches non-overlapping: "aa" in "aaa" is
            // found once.
            offset = index + Math.Max(1, normalizedQuery.Length);
        }
        return matches;
    }

    public static int FindBestMatchOffset(string? text, string query, string? context, int offsetHint = -1,
        IReadOnlyList<(int Start, int Length)>? excludedRanges = null)
    {
        var normalizedText = Normalize(text, excludedRanges);
        var normalizedQuery = Normalize(query).Text;
        if (normalizedText.Text.Length == 0 || normalizedQuery.Length == 0) return -1;

        var candidates = new List<int>();
        var normalizedContext = Normalize(context).Text;
        if (normalizedContext.Length > 0)
        {
            // This is where the query sits inside the context, and it is added to each place the
            // context is found.
            var queryIndex = normalizedContext.IndexOf(normalizedQuery, StringComparison.OrdinalIgnoreCase);
            if (queryIndex >= 0)
            {
                var offset = 0;
                while (offset < normalizedText.Text.Length)
                {
                    offset = normalizedText.Text.IndexOf(normalizedContext, offset, StringComparison.OrdinalIgnoreCase);
                    if (offset < 0) break;
                    var target = offset + queryIndex;
                    // The added offset is the raw index of the query's first character; the bound
                    // check keeps the query's last character within the text.
                    if (target + normalizedQuery.Length - 1 < normalizedText.RawOffsets.Count)
                        candidates.Add(normalizedText.RawOffsets[target]);
                    // Skipping the whole context length means overlapping occurrences of the
                    // context are not counted.
                    offset += Math.Max(1, normalizedContext.Length);
                }
            }
        }
        if (candidates.Count == 0)
            candidates.AddRange(FindMatches(text, query, excludedRanges).Select(match => match.Start));
        if (candidates.Count == 0) return -1;
        if (offsetHint >= 0)
            return candidates.OrderBy(candidate => Math.Abs((long)candidate - offsetHint)).ThenBy(candidate => candidate).First();
        return candidates[0];
    }

    private static PreparedSearchText Normalize(string? value,
        IReadOnlyList<(int Start, int Length)>? excludedRanges = null)
    {
        var source = value ?? string.Empty;
        var builder = new System.Text.StringBuilder(source.Length);
        var rawOffsets = new List<int>(source.Length);
        var pendingWhitespace = -1;
        // Ranges are clipped to the string, and empty or fully outside ranges are dropped. On a
        // 10-character string, (Start -2, Length 5) becomes [0,3).
        var excluded = (excludedRanges ?? Array.Empty<(int Start, int Length)>())
            .Where(range => range.Length > 0 && range.Start < source.Length && (long)range.Start + range.Length > 0)
            .Select(range => (Start: Math.Max(0, range.Start), End: (int)Math.Min(source.Length, (long)range.Start + range.Length)))
            .OrderBy(range => range.Start)
            .ToArray();
        var excludedIndex = 0;
        for (var i = 0; i < source.Length; i++)
        {
            while (excludedIndex < excluded.Length && i >= excluded[excludedIndex].End) excludedIndex++;
            if (excludedIndex < excluded.Length && i >= excluded[excludedIndex].Start)
            {
                // Jumping to End-1 lets the loop's i++ land just past the range. Pending
                // whitespace survives the jump, so "a [x] b" with "[x]" excluded becomes "a b".
                i = excluded[excludedIndex].End - 1;
                continue;
            }
            if (char.IsWhiteSpace(source[i]))
            {
                // Only the first index of a whitespace run is kept, and whitespace before any kept
                // character is ignored.
                if (builder.Length > 0 && pendingWhitespace < 0) pendingWhitespace = i;
                continue;
            }
            if (pendingWhitespace >= 0)
            {
                builder.Append(' ');
                rawOffsets.Add(pendingWhitespace);
                pendingWhitespace = -1;
            }
            builder.Append(source[i]);
            rawOffsets.Add(i);
        }
        return new PreparedSearchText(builder.ToString(), rawOffsets);
    }

    /// <summary>
    /// Text and RawOffsets always have equal length; RawOffsets[k] is the raw index behind Text[k].
    /// </summary>
    public sealed class PreparedSearchText
    {
        internal PreparedSearchText(string text, IReadOnlyList<int> rawOffsets)
        {
            Text = text;
            RawOffsets = rawOffsets;
        }

        public string Text { get; }
        public IReadOnlyList<int> RawOffsets { get; }
    }
}
