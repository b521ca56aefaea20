/*
 * Holds the settings for the built-in MCP server: whether it runs, which transport it uses, the
 * HTTP port, the access token and a switch for each feature. Callers can pass possibly null or raw
 * values to Normalize, which returns a copy with the transport, port and token cleaned up. Copies
 * are made through the private copy constructor. Most switches default to on. The two delete
 * switches and CollectionManageEnabled default to off.
 */
namespace Prilerex.Core;

/// <summary>内蔵 MCP サーバーの設定。</summary>
public sealed record McpServerSettings
{
    /// <summary>
    /// Declaring any constructor removes the implicit parameterless one, so this is needed for `new
    /// McpServerSettings()` and object initializers. The property initializers supply the defaults.
    /// </summary>
    public McpServerSettings() { }

    /// <summary>
    /// `with` expressions, including the one in Normalize, clone through this constructor. Because
    /// it does not chain to another constructor, property initializers run first. A new property
    /// that is not copied here would therefore silently reset to its initializer default in every
    /// clone.
    /// </summary>
    private McpServerSettings(McpServerSettings original)
    {
        Enabled = original.Enabled;
        Transport = original.Transport;
        HttpPort = original.HttpPort;
        AccessToken = original.AccessToken;
        BookLibraryEnabled = original.BookLibraryEnabled;
        SearchBooksEnabled = original.SearchBooksEnabled;
        BookMetadataEnabled = original.BookMetadataEnabled;
        ReadingProgressEnabled = original.ReadingProgressEnabled;
        RecentBooksEnabled = original.RecentBooksEnabled;
        TagsEnabled = original.TagsEnabled;
        CollectionsEnabled = original.CollectionsEnabled;
        BookFileEnabled = original.BookFileEnabled;
        DeviceListEnabled = original.DeviceListEnabled;
        DeviceStatusEnabled = original.DeviceStatusEnabled;
        DeviceLibraryEnabled = original.DeviceLibraryEnabled;
        EjectDeviceEnabled = original.EjectDeviceEnabled;
        SendToKindleEnabled = original.SendToKindleEnabled;
        ConvertBookEnabled = original.ConvertBookEnabled;
        ImportBookEnabled = original.ImportBookEnabled;
        DeleteBookEnabled = original.DeleteBookEnabled;
        DeleteDeviceBookEnabled = original.DeleteDeviceBookEnabled;
        CollectionManageEnabled = original.CollectionManageEnabled;
        SearchBookContentEnabled = original.SearchBookContentEnabled;
        AnnotationsEnabled = original.AnnotationsEnabled;
        BookmarksEnabled = original.BookmarksEnabled;
        ReadingDashboardEnabled = original.ReadingDashboardEnabled;
    }
    /// <summary>サーバー全体のオン/オフ（既定: オン）。</summary>
    public bool Enabled { get; init; } = true;

    /// <summary>"stdio" | "http"（既定: stdio）。</summary>
    public string Transport { get; init; } = "stdio";

    /// <summary>HTTP Streamable transport 用ポート（1024–65535 推奨）。</summary>
    public int HttpPort { get; init; } = 8765;

    /// <summary>HTTP 接続時のアクセストークン。</summary>
    public string AccessToken { get; init; } = string.Empty;

    /// <summary>
    /// These feature switches default to on. Each is copied unchanged by the copy constructor and
    /// by Normalize.
    /// </summary>
    public bool BookLibraryEnabled { get; init; } = true;
    public bool SearchBooksEnabled { get; init; } = true;
    public bool BookMetadataEnabled { get; init; } = true;
    public bool ReadingProgressEnabled { get; init; } = true;
    public bool RecentBooksEnabled { get; init; } = true;
    public bool TagsEnabled { get; init; } = true;
    public bool CollectionsEnabled { get; init; } = true;
    public bool BookFileEnabled { get; init; } = true;
    public bool DeviceListEnabled { get; init; } = true;
    public bool DeviceStatusEnabled { get; init; } = true;
    public bool DeviceLibraryEnabled { get; init; } = true;
    public bool EjectDeviceEnabled { get; init; } = true;
    public bool SendToKindleEnabled { get; init; } = true;
    public bool ConvertBookEnabled { get; init; } = true;
    public bool ImportBookEnabled { get; init; } = true;
    /// <summary>
    /// These three have no initializer, so they default to false. Deleting books and managing
    /// collections stay off unless explicitly enabled.
    /// </summary>
    public bool DeleteBookEnabled { get; init; }
    public bool DeleteDeviceBookEnabled { get; init; }
    public bool CollectionManageEnabled { get; init; }

    public bool SearchBookContentEnabled { get; init; } = true;
    public bool AnnotationsEnabled { get; init; } = true;
    public bool BookmarksEnabled { get; init; } = true;
    public bool ReadingDashboardEnabled { get; init; } = true;


    /// <summary>トランスポート名・ポート範囲・トークンを補正。</summary>
    public static McpServerSettings Normalize(McpServerSettings? settings)
    {
        // A null argument yields a settings object with all defaults, which then passes through
        // the same normalization.
        settings ??= new McpServerSettings();
        // Transport is trimmed and lower-cased. Only "stdio" and "http" are kept, so " HTTP "
        // becomes "http", while "ws" or null becomes "stdio". HttpPort is clamped to 1–65535, so 0
        // becomes 1 and 70000 becomes 65535; ports below the recommended 1024 are not rejected. A
        // null AccessToken becomes empty and any other token is trimmed. The switch assignments
        // only restate the values the clone already carries.
        return settings with
        {
            Transport = (settings.Transport ?? "stdio").Trim().ToLowerInvariant() is "stdio" or "http"
                ? (settings.Transport ?? "stdio").Trim().ToLowerInvariant()
                : "stdio",
            HttpPort = Math.Clamp(settings.HttpPort, 1, 65535),
            AccessToken = (settings.AccessToken ?? string.Empty).Trim(),
            BookLibraryEnabled = settings.BookLibraryEnabled,
            SearchBooksEnabled = settings.SearchBooksEnabled,
            BookMetadataEnabled = settings.BookMetadataEnabled,
            ReadingProgressEnabled = settings.ReadingProgressEnabled,
            RecentBooksEnabled = settings.RecentBooksEnabled,
            TagsEnabled = settings.TagsEnabled,
            CollectionsEnabled = settings.CollectionsEnabled,
            BookFileEnabled = settings.BookFileEnabled,
            DeviceListEnabled = settings.DeviceListEnabled,
            DeviceStatusEnabled = settings.DeviceStatusEnabled,
            DeviceLibraryEnabled = settings.DeviceLibraryEnabled,
            EjectDeviceEnabled = settings.EjectDeviceEnabled,
            SendToKindleEnabled = settings.SendToKindleEnabled,
            ConvertBookEnabled = settings.ConvertBookEnabled,
            ImportBookEnabled = settings.ImportBookEnabled,
            DeleteBookEnabled = settings.DeleteBookEnabled,
            DeleteDeviceBookEnabled = settings.DeleteDeviceBookEnabled,
            CollectionManageEnabled = settings.CollectionManageEnabled,
            SearchBookContentEnabled = settings.SearchBookContentEnabled,
            AnnotationsEnabled = settings.AnnotationsEnabled,
            BookmarksEnabled = settings.BookmarksEnabled,
            ReadingDashboardEnabled = settings.ReadingDashboardEnabled
        };
    }
}
