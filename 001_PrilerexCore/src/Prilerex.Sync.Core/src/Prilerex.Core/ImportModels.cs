/*
 * Immutable records holding imported dictionary entries, dictionary metadata, extracted PDF page
 * text and PDF search hits.
 */
namespace Prilerex.Core;

public sealed record DictionaryEntry(string Term, string Definition, string DictionaryName, string? Html = null, string? Stylesheet = null);
/// <summary>
/// Enabled defaults to true and SourceFormat to null when a caller omits them.
/// </summary>
public sealed record DictionaryDefinition(string Id, string Name, string RelativePath, int EntryCount, DateTimeOffset ImportedAt, bool Enabled = true, string? SourceFormat = null);
public sealed record PdfPageText(int PageNumber, string Text);
public sealed record PdfSearchResult(int PageNumber, string Excerpt, int MatchIndex);
