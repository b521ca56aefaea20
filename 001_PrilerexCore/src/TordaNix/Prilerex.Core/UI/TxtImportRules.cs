/*
 * Options for splitting a plain-text import into chapters: text encoding, heading detection by
 * preset or custom pattern, volume recognition and per-line corrections. A record describes each
 * chapter shown in the preview.
 */
using System;
using System.Collections.Generic;

namespace Prilerex.Core;

public enum TxtTextEncoding
{
    Auto,
    Utf8,
    Gb18030
}

public enum TxtHeadingRulePreset
{
    Auto,
    Custom
}

public sealed record TxtImportRules
{
    public TxtTextEncoding Encoding { get; init; }

    public TxtHeadingRulePreset HeadingPreset { get; init; }

    public string? CustomHeadingPattern { get; init; }

    // New TXT split rules are volume-aware by default.
    public bool RecognizeVolumes { get; init; } = true;

    /// <summary>
    /// Starts as an empty array rather than null, so readers can enumerate it without a null check
    /// unless a caller sets null.
    /// </summary>
    public IReadOnlyList<TxtChapterCorrection> Corrections { get; init; } = Array.Empty<TxtChapterCorrection>();

    /// <summary>
    /// A single shared instance; because properties are init-only, variants are made with `with`
    /// copies.
    /// </summary>
    public static TxtImportRules Default { get; } = new();
}

public sealed record TxtChapterCorrection(
    int LineNumber,
    bool? IsHeading = null,
    string? Title = null,
    bool? IsVolume = null);

public sealed record TxtChapterPreviewItem(
    int Number,
    int StartLine,
    string Title,
    bool IsVolume,
    int CharacterCount);
