namespace Prilerex.Core;

/// <summary>Managed font metadata.</summary>
public sealed record ManagedFont(
    string Id,
    string DisplayName,
    string CssFamily,
    string RelativePath,
    DateTimeOffset ImportedAt);
