/*
 * Immutable positional records describing a book's annotations and bookmarks, plus a result type
 * that groups one book's bookmarks under its id and title. They hold data only, with record value
 * equality.
 */
using Prilerex.Core;

namespace Prilerex.McpServer;

/// <summary>
/// StartOffset and EndOffset are unchecked ints, so no ordering or range is enforced.
/// </summary>
public sealed record BookAnnotationInfo(
    Guid Id,
    Guid BookFileId,
    string? Format,
    string? ChapterPath,
    string? Fragment,
    int StartOffset,
    int EndOffset,
    string SelectedText,
    string? Prefix,
    string? Suffix,
    string Color,
    string UnderlineStyle,
    string? Note,
    DateTimeOffset CreatedAt,
    DateTimeOffset UpdatedAt
);

/// <summary>
/// TotalCount is passed separately from Bookmarks, so nothing here ties it to the list's length.
/// </summary>
public sealed record BookBookmarksResult(
    Guid BookId,
    string Title,
    int TotalCount,
    IReadOnlyList<BookBookmarkInfo> Bookmarks
);

public sealed record BookBookmarkInfo(
    Guid Id,
    Guid BookFileId,
    string? Format,
    string? ChapterPath,
    string? Fragment,
    int ChapterIndex,
    int? ScrollPosition,
    int FlowMode,
    string? Title,
    string Quote,
    DateTimeOffset CreatedAt,
    ReaderContentPosition? ContentPosition
);
