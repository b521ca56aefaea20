namespace Prilerex.Core;

/// <summary>
/// Shape checks for strings that Zora sync requests carry.
/// </summary>
public static class ZoraStringValidation
{
    private const string SyncObjectKeyPrefix = "v1/objects/";

    /// <summary>
    /// Whether <paramref name="key"/> has the sync object key format <c>v1/objects/{id}</c>: that prefix and one non-empty id segment.
    /// </summary>
    public static bool IsSupportedSyncObjectKeyFormat(string? key)
    {
        return key is not null
            && key.Length > SyncObjectKeyPrefix.Length
            && key.StartsWith(SyncObjectKeyPrefix, StringComparison.Ordinal)
            && key.IndexOf('/', SyncObjectKeyPrefix.Length) < 0;
    }
}

/// <summary>
/// Validation messages of the sync request envelopes.
/// </summary>
public static class Messages
{
    /// <summary>
    /// The message for a field whose value is invalid.
    /// </summary>
    public static string InvalidField(string fieldName)
    {
        return $"The {fieldName} field is invalid.";
    }
}
