/*
 * Records that carry library import, trash, file-transfer and format-conversion data, with
 * computed properties that turn raw values into display labels and percentages. Labels localize
 * through UiText.Get, and ImportBatchResult derives every count from its one Items list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prilerex.Core
{
	public enum LibraryTrashItemKind
	{
		Book,
		Format
	}

	public sealed record ImportBookConflict(string SourcePath, Book ExistingBook, string Title, string Authors, string Format);

	public sealed record LibraryTrashItem(
		Guid Id,
		LibraryTrashItemKind Kind,
		Guid BookId,
		string Title,
		string Format,
		long Size,
		DateTimeOffset DeletedAt)
	{
		public string KindLabel => Kind == LibraryTrashItemKind.Book ? UiText.Get("整本书") : UiText.Get("单个格式");
		/// <summary>
		/// Trims whitespace and leading dots, then upper-cases, so " .epub" becomes "EPUB"; a blank
		/// format gives an empty label.
		/// </summary>
		public string FormatLabel => string.IsNullOrWhiteSpace(Format) ? string.Empty : Format.Trim().TrimStart('.').ToUpperInvariant();
		public string DisplayTitle => Kind == LibraryTrashItemKind.Book || FormatLabel.Length == 0 ? Title : UiText.Get("{0} · {1}", Title, FormatLabel);
		/// <summary>
		/// Under 1 MiB shows rounded kilobytes, so 1536 bytes gives "2 KB"; zero or negative sizes
		/// show nothing.
		/// </summary>
		public string SizeLabel => Size <= 0 ? string.Empty : Size < 1024 * 1024 ? $"{Size / 1024d:0} KB" : $"{Size / 1024d / 1024d:0.0} MB";
		public string DeletedAtLabel => DeletedAt.ToLocalTime().ToString("yyyy-MM-dd HH:mm");
	}

	public sealed record ImportItemResult(string SourcePath, bool Succeeded, string Message, Book Book, bool Added = false, Guid? BookId = null);
	public sealed class ImportBatchResult
	{
		public List<ImportItemResult> Items { get; } = new();
		public bool BookDetailsAvailable { get; set; } = true;
		public int SuccessCount => Items.Count(x => x.Succeeded);
		public int AddedCount => Items.Count(x => x.Succeeded && x.Added);
		/// <summary>
		/// A success that was not added counts as skipped, so SuccessCount equals AddedCount plus
		/// SkippedCount.
		/// </summary>
		public int SkippedCount => Items.Count(x => x.Succeeded && !x.Added);
		public int FailureCount => Items.Count(x => !x.Succeeded);
	}
	public sealed record TransferProgress(long BytesCopied, long TotalBytes, string Message)
	{
		public double Percentage => TotalBytes > 0 ? BytesCopied * 100.0 / TotalBytes : 0;
	}

	public sealed record FormatConversionProgress(double Percentage, string Message)
	{
		/// <summary>
		/// Rounds and then clamps, so 103.7 shows 100 and -2 shows 0.
		/// </summary>
		public int RoundedPercentage => Math.Clamp((int)Math.Round(Percentage), 0, 100);
	}

	public sealed record FormatConversionMetadata(string Title, string Authors, string? CoverPath = null);
}
