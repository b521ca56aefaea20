/*
 * Checks small library models: import batch tallies, transfer and conversion percentages, trash
 * item labels, annotation sync progress and preview totals, and how BackgroundTaskContext forwards
 * its reports to the callbacks it was given.
 */
using Prilerex.Core;

namespace Prilerex.Tests;

public class LibraryTests
{
    [Fact]
    public void ImportBatchResult_counts_its_items()
    {
        var batch = new ImportBatchResult();
        batch.Items.Add(new ImportItemResult("a.epub", true, "", new Book(), Added: true));
        batch.Items.Add(new ImportItemResult("b.epub", true, "已存在", new Book()));
        batch.Items.Add(new ImportItemResult("c.txt", true, "", new Book(), Added: true));
        batch.Items.Add(new ImportItemResult("d.pdf", false, "无法读取", new Book(), Added: true));

        // Three items succeed; two of those are flagged Added, since d.pdf failed and its Added
        // flag does not count; one success is a skip; one item fails.
        Assert.Equal((3, 2, 1, 1), (batch.SuccessCount, batch.AddedCount, batch.SkippedCount, batch.FailureCount));
    }

    [Fact]
    public void Progress_percentages()
    {
        // 256 of 1024 gives 25%, and a zero total gives 0 rather than dividing by zero; conversion
        // percentages round 42.6 to 43 and clamp to the range 0..100.
        Assert.Equal(25.0, new TransferProgress(256, 1024, "").Percentage);
        Assert.Equal(0.0, new TransferProgress(256, 0, "").Percentage);
        Assert.Equal(43, new FormatConversionProgress(42.6, "").RoundedPercentage);
        Assert.Equal(100, new FormatConversionProgress(130, "").RoundedPercentage);
        Assert.Equal(0, new FormatConversionProgress(-5, "").RoundedPercentage);
    }

    [Fact]
    public void LibraryTrashItem_labels()
    {
        // The format " .epub " is trimmed, its dot dropped and upper-cased to EPUB; 2048 bytes
        // shows as 2 KB.
        var book = new LibraryTrashItem(Guid.NewGuid(), LibraryTrashItemKind.Book, Guid.NewGuid(), "红楼梦", " .epub ", 2048, DateTimeOffset.UnixEpoch);
        Assert.Equal(("整本书", "EPUB", "红楼梦", "2 KB"), (book.KindLabel, book.FormatLabel, book.DisplayTitle, book.SizeLabel));

        var format = book with { Kind = LibraryTrashItemKind.Format, Size = 3 * 1024 * 1024 };
        // 3 MiB shows with one decimal as 3.0 MB; for a single format, the title appends " · " and
        // the format label.
        Assert.Equal(("单个格式", "红楼梦 · EPUB", "3.0 MB"), (format.KindLabel, format.DisplayTitle, format.SizeLabel));
        // A blank format gives an empty label and the bare title, and size 0 gives an empty size
        // label.
        Assert.Equal(("", "红楼梦", ""), ((format with { Format = " " }).FormatLabel, (format with { Format = " " }).DisplayTitle, (format with { Size = 0 }).SizeLabel));
        Assert.Equal(DateTimeOffset.UnixEpoch.ToLocalTime().ToString("yyyy-MM-dd HH:mm"), book.DeletedAtLabel);
    }

    [Fact]
    public void Kindle_annotation_sync_progress_preview_and_records()
    {
        // Percentage is current over total capped at 100, so 5 of 4 gives 100; a stage with no
        // counts gives null.
        Assert.Equal(25.0, new KindleAnnotationSyncProgress(KindleAnnotationSyncStage.Walking, 1, 4).Percentage);
        Assert.Equal(100.0, new KindleAnnotationSyncProgress(KindleAnnotationSyncStage.Writing, 5, 4).Percentage);
        Assert.Null(new KindleAnnotationSyncProgress(KindleAnnotationSyncStage.EnumeratingDocuments).Percentage);

        var preview = new KindleAnnotationSyncPreview(true, "sig",
        [
            new KindleAnnotationSyncBookSummary(Guid.NewGuid(), "围城", "围城", "documents/a.azw3", 3, 2, 1, 2, 1),
            new KindleAnnotationSyncBookSummary(Guid.NewGuid(), "边城", "边城", "documents/b.azw3", 1, 1, 0, 0, 2),
        ]);
        // The preview totals its book summaries; only one of the two summaries counts toward
        // BookCount, so BookCount is not the list length.
        Assert.Equal((3, 1, 3), (preview.DifferenceCount, preview.BookCount, preview.UnsupportedCount));

        var record = new KindleAnnotationRecord("id", new KindleAnnotationBookIdentity("book", null, null), 0,
            KindleClippingType.Highlight, 0, 10, 1_700_000_000_000, 1_700_000_060_000, "", "");
        // The record's times are Unix milliseconds, read back as whole seconds here.
        Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(1_700_000_000), record.CreatedAt);
        Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(1_700_000_060), record.UpdatedAt);
    }

    [Fact]
    public void BackgroundTaskContext_hands_progress_and_titles_to_its_callbacks()
    {
        var reports = new List<(string?, int?, int?)>();
        IReadOnlyList<string>? titles = null;
        // Each progress report reaches the first callback, and a report with only a stage passes
        // null current and total; book titles go to the second callback.
        var context = new BackgroundTaskContext((stage, current, total) => reports.Add((stage, current, total)), books => titles = books);

        context.ReportProgress("导入", 1, 3);
        context.ReportProgress("完成");
        context.ReportBooks(["围城", "边城"]);

        Assert.Equal([("导入", 1, 3), ("完成", null, null)], reports);
        Assert.Equal(["围城", "边城"], titles);
        // A context built without a books callback must not throw on ReportBooks.
        new BackgroundTaskContext((_, _, _) => { }).ReportBooks(["围城"]);
    }
}
