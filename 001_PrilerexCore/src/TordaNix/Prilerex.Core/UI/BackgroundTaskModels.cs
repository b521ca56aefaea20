/*
 * Shared models for background work such as archive and PDF import or export. Task code gets a
 * BackgroundTaskContext to report its stage, progress counts and book titles. Listeners receive
 * change events carrying only a task id. State is exposed as immutable BackgroundTaskSnapshot
 * records, and a handle pairs the id with the task's completion Task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Prilerex.Core;

public enum BackgroundTaskKind
{
    ArchiveExport,
    ArchiveImport,
    PdfExport,
    PdfImport,
    Other
}

public enum BackgroundTaskStatus
{
    Pending,
    Running,
    Completed,
    Failed,
    Cancelled,
    Abandoned
}

/// <summary>
/// Progress counts and Stage are nullable so a stage can be reported without numbers, and
/// BookTitles is null unless supplied.
/// </summary>
public sealed record BackgroundTaskSnapshot(
    Guid Id,
    string Title,
    BackgroundTaskKind Kind,
    BackgroundTaskStatus Status,
    DateTimeOffset CreatedAtUtc,
    DateTimeOffset UpdatedAtUtc,
    string? Stage,
    int? ProgressCurrent,
    int? ProgressTotal,
    string? Error,
    bool CanCancel,
    bool CanRetry,
    bool IsFromPreviousRun,
    IReadOnlyList<string>? BookTitles = null);

public sealed class BackgroundTaskChangedEventArgs(Guid taskId) : EventArgs
{
    public Guid TaskId { get; } = taskId;
}

/// <summary>
/// ReportProgress forwards directly to the required callback, while ReportBooks silently does
/// nothing when no book callback was given.
/// </summary>
public sealed class BackgroundTaskContext(
    Action<string?, int?, int?> report,
    Action<IReadOnlyList<string>>? reportBooks = null)
{
    private readonly Action<string?, int?, int?> _report = report;
    private readonly Action<IReadOnlyList<string>>? _reportBooks = reportBooks;

    public void ReportProgress(string? stage, int? current = null, int? total = null)
        => _report(stage, current, total);

    public void ReportBooks(IReadOnlyList<string> titles)
        => _reportBooks?.Invoke(titles);
}

public sealed record BackgroundTaskHandle(Guid Id, Task Completion);
