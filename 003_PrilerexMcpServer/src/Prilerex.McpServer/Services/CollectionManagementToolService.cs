/*
 * Defines immutable result records for collection membership changes, full-text search inside a
 * book, and annotation listings, meant for MCP tool responses. Each positional property carries a
 * Description attribute, so the schema shown to clients explains every field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using ModelContextProtocol.Server;

namespace Prilerex.McpServer;

/// <summary>
/// Done reports whether the book's membership in the collection has reached the requested state,
/// and Actions lists only the steps actually taken in this call.
/// </summary>
public sealed record CollectionBookOperationResult(
    [property: Description("书籍 ID")] Guid BookId,
    [property: Description("书箱 ID")] Guid CollectionId,
    [property: Description("书箱名称")] string CollectionName,
    [property: Description("是否已按目标状态收敛")] bool Done,
    [property: Description("本次实际执行的操作")] IReadOnlyList<string> Actions);

public sealed record BookContentSearchResult(
    [property: Description("书籍 ID")] Guid BookId,
    [property: Description("书籍标题")] string Title,
    [property: Description("检索词")] string Query,
    [property: Description("命中总数")] int TotalCount,
    [property: Description("命中片段列表")] IReadOnlyList<BookContentMatch> Matches);

/// <summary>
/// Offsets form a half-open range, so StartOffset 10 with EndOffset 15 covers five characters. A
/// ChapterIndex of -1 marks plain text without chapters. A lower, more negative Rank means a more
/// relevant match.
/// </summary>
public sealed record BookContentMatch(
    [property: Description("书籍文件 ID")] Guid BookFileId,
    [property: Description("文件格式，如 txt、epub")] string Format,
    [property: Description("章节索引，从 0 开始；-1 表示纯文本")] int ChapterIndex,
    [property: Description("章节标题")] string ChapterTitle,
    [property: Description("章节路径，如 EPUB 章节 href 或 TXT 章节编号")] string ChapterPath,
    [property: Description("正文起始字符偏移，从 0 开始")] int StartOffset,
    [property: Description("正文结束字符偏移，开区间")] int EndOffset,
    [property: Description("命中的正文片段")] string Content,
    [property: Description("FTS5 相关性评分，负数越小越相关")] double Rank);

/// <summary>
/// Carries one book's annotations together with their total count.
/// </summary>
public sealed record BookAnnotationsResult(
    [property: Description("书籍 ID")] Guid BookId,
    [property: Description("书籍标题")] string Title,
    [property: Description("批注总数")] int TotalCount,
    [property: Description("批注列表")] IReadOnlyList<BookAnnotationInfo> Annotations);
