/*
 * Finds the [start, end) UTF-16 range of the word at an offset, for selecting a word in the
 * reader. CJK characters and non-word characters yield just their own text element. Letters,
 * digits and combining marks extend in both directions. The range then joins across single
 * connector characters such as "-", "'" or ".", and takes a trailing "%" or "°C"/"°F".
 */
using System.Globalization;
using System.Text;

namespace Prilerex.Core;

public static class ReaderWordSelection
{
    public static (int Start, int End) GetRange(string text, int offset)
    {
        if (string.IsNullOrEmpty(text)) return (0, 0);
        // Offsets past the end select the last character, and an offset on the low half of a
        // surrogate pair moves to its high half.
        offset = Math.Clamp(offset, 0, text.Length - 1);
        if (offset > 0 && char.IsLowSurrogate(text[offset]) && char.IsHighSurrogate(text[offset - 1]))
            offset--;

        var end = TextElementEnd(text, offset);
        var rune = Rune.GetRuneAt(text, offset);
        // Here end is the end of one grapheme cluster, so a base character with combining marks is
        // selected together.
        if (IsCjk(rune.Value) || !IsWordRune(rune)) return (offset, end);

        var anchor = offset;
        while (anchor > 0)
        {
            var previous = PreviousTextElementStart(text, anchor);
            if (!IsWordRune(Rune.GetRuneAt(text, previous))) break;
            anchor = previous;
        }

        while (end < text.Length && IsWordRune(Rune.GetRuneAt(text, end)))
            end += Rune.GetRuneAt(text, end).Utf16SequenceLength;

        // A connector on the left joins only if at least one word rune sits before it. In "e-mail"
        // clicked on "mail", the anchor moves from 2 to 0, while a second consecutive connector
        // stops the walk.
        while (anchor > 0)
        {
            var previous = PreviousTextElementStart(text, anchor);
            if (!IsConnector(Rune.GetRuneAt(text, previous))) break;
            var candidate = previous;
            while (candidate > 0)
            {
                var next = PreviousTextElementStart(text, candidate);
                if (!IsWordRune(Rune.GetRuneAt(text, next))) break;
                candidate = next;
            }
            if (candidate == previous) break;
            anchor = candidate;
        }

        while (end < text.Length)
        {
            var rune2 = Rune.GetRuneAt(text, end);
            var next = end + rune2.Utf16SequenceLength;
            if (rune2.Value == '%') { end = next; continue; }
            // A degree sign absorbs exactly one following C or F, as in "20°C".
            if (rune2.Value == '°' && next < text.Length && text[next] is 'C' or 'F') { end = next + 1; continue; }
            // On the right, a connector is kept only when a word rune follows it, so "end." keeps
            // its period out.
            if (!IsConnector(rune2) || next >= text.Length || !IsWordRune(Rune.GetRuneAt(text, next))) break;
            end = next;
            while (end < text.Length)
            {
                rune2 = Rune.GetRuneAt(text, end);
                if (!IsWordRune(rune2)) break;
                end += rune2.Utf16SequenceLength;
            }
        }
        return (anchor, end);
    }

    private static int TextElementEnd(string text, int start)
    {
        var enumerator = StringInfo.GetTextElementEnumerator(text, start);
        if (!enumerator.MoveNext()) return Math.Min(text.Length, start + 1);
        // The result is at least one character past start and never beyond the string.
        return Math.Min(text.Length, start + Math.Max(1, enumerator.GetTextElement().Length));
    }

    private static int PreviousTextElementStart(string text, int index)
    {
        index--;
        // Steps back over a whole surrogate pair when index lands on its low half.
        if (index > 0 && char.IsLowSurrogate(text[index]) && char.IsHighSurrogate(text[index - 1])) index--;
        return index;
    }

    /// <summary>
    /// CJK is excluded so ideographs and kana never merge with neighbouring letters into one word.
    /// </summary>
    private static bool IsWordRune(Rune rune)
        => !IsCjk(rune.Value)
           && (Rune.IsLetterOrDigit(rune)
               || Rune.GetUnicodeCategory(rune) is UnicodeCategory.NonSpacingMark
                   or UnicodeCategory.SpacingCombiningMark or UnicodeCategory.EnclosingMark);

    private static bool IsConnector(Rune rune)
        => rune.Value is '&' or '\'' or '’' or '+' or ',' or '-' or '–' or '—' or '.' or '/' or ':';

    /// <summary>
    /// The ranges cover kana, the main and supplementary Han ideograph areas, Hangul syllables and
    /// CJK compatibility ideographs.
    /// </summary>
    private static bool IsCjk(int value)
        => value is >= 0x3040 and <= 0x30FF or >= 0x3400 and <= 0x9FFF
            or >= 0xAC00 and <= 0xD7AF
            or >= 0xF900 and <= 0xFAFF or >= 0x20000 and <= 0x323AF;
}
