using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Text;

using static Prilerex.Core.ZoraStringValidation;

namespace Prilerex.Core;

/// <summary>
/// Represents an <c>sync_uploads</c> request for an immutable encrypted sync object.
/// </summary>
public sealed partial record SyncUploadRequest
{
    /// <summary>
    /// Immutable Zora sync object key with the general format <c>v1/objects/{id}</c>.
    /// </summary>
    public string Key { get; init; } = string.Empty;

    /// <summary>
    /// Encrypted object byte length that MUST match any subsequent upload signature.
    /// </summary>
    public long Length { get; init; }

    /// <summary>
    /// Validates this signed-upload request envelope.
    /// </summary>
    /// <param name="context">Optional message context for callers such as future schema validation APIs.</param>
    /// <returns>An empty enumeration when the request shape is valid.</returns>
    public IEnumerable<ValidationResult> Validate(ValidationContext context)
    {
        _ = context;

        if (!IsSupportedSyncObjectKeyFormat(Key))
        {
            yield return new(Messages.InvalidField(nameof(Key)));
        }

        if (Length < 0)
        {
            yield return new(Messages.InvalidField(nameof(Length)));
        }
    }

    /// <summary>
    /// Computes a deterministic request thumbprint for <c>Idempotency-Key</c> retry protection.
    /// </summary>
    /// <returns>Lower-case SHA-256 thumbprint encoded as hex.</returns>
    public string GetThumbprint()
    {
        // An `sync_uploads` retry protects the immutable sync object key and expected byte length.
        var canonicalRequest = new StringBuilder()
            .Append("Key=").Append(Key).Append('\n')
            .Append("Length=").Append(Length.ToString(CultureInfo.InvariantCulture))
            .ToString();
        return ZoraPasswordHasher.GetSha256Hex(canonicalRequest);
    }

    /// <summary>
    /// Creates the deterministic resource reference for this upload request.
    /// </summary>
    public SyncResourceReference CreateTarget()
    {
        return new($"memberships/{ZoraPasswordHasher.GetSha256Hex(Key)}/objects/{ZoraPasswordHasher.GetSha256Hex(Length.ToString(CultureInfo.InvariantCulture))}");
    }
}

/// <summary>
/// Represents an upload-grant response.
/// </summary>
/// <param name="UploadId">Server-issued upload attempt identifier.</param>
/// <param name="Url">URL for the PUT-only upload.</param>
/// <param name="ExpiresAt">Expiration time for the URL.</param>
public sealed partial record SyncUploadGrant(Guid UploadId, Uri Url, DateTimeOffset ExpiresAt);

/// <summary>
/// Represents an <c>sync_downloads_requests</c> request for an existing immutable encrypted sync object.
/// </summary>
public sealed partial record SyncDownloadRequest
{
    /// <summary>
    /// Immutable Zora sync object key with the general format <c>v1/objects/{id}</c>.
    /// </summary>
    public string Key { get; init; } = string.Empty;

    /// <summary>
    /// Zero-based starting byte offset within the immutable object.
    /// </summary>
    public long Offset { get; init; }

    /// <summary>
    /// Optional byte count beginning at <see cref="Offset"/>; omitted means read to end of object.
    /// </summary>
    public long? Length { get; init; }

    /// <summary>
    /// Validates this signed-download request envelope.
    /// </summary>
    /// <param name="context">Optional message context for callers such as future schema validation APIs.</param>
    /// <returns>An empty enumeration when the request shape is valid.</returns>
    public IEnumerable<ValidationResult> Validate(ValidationContext context)
    {
        _ = context;

        if (!IsSupportedSyncObjectKeyFormat(Key))
        {
            yield return new(Messages.InvalidField(nameof(Key)));
        }

        if (Offset < 0)
        {
            yield return new(Messages.InvalidField(nameof(Offset)));
        }

        if (Length is < 1)
        {
            yield return new(Messages.InvalidField(nameof(Length)));
        }
    }

    /// <summary>
    /// Computes a deterministic request thumbprint for signed-download idempotency.
    /// </summary>
    /// <returns>Lower-case SHA-256 thumbprint encoded as hex.</returns>
    public string GetThumbprint()
    {
        // A `sync_download_requests` retry protects the requested immutable key and byte range.
        var canonicalRequest = new StringBuilder()
            .Append("Key=").Append(Key).Append('\n')
            .Append("Offset=").Append(Offset.ToString(CultureInfo.InvariantCulture)).Append('\n')
            .Append("Length=").Append(Length?.ToString(CultureInfo.InvariantCulture) ?? "omitted").Append("\n")
            .ToString();
        return ZoraPasswordHasher.GetSha256Hex(canonicalRequest);
    }

    /// <summary>
    /// Creates the deterministic resource reference for this download request.
    /// </summary>
    public SyncResourceReference CreateTarget()
    {
        return new($"memberships/{ZoraPasswordHasher.GetSha256Hex(Key)}/range/{GetCanonicalByteRange()}");
    }

    private string GetCanonicalByteRange()
    {
        var endExclusive = Length is null ? "end" : (Offset + Length.Value).ToString(CultureInfo.InvariantCulture);
        return string.Create(CultureInfo.InvariantCulture, $"{Offset.ToString(CultureInfo.InvariantCulture)}-{endExclusive}");
    }
}

/// <summary>
/// Represents a download-grant response.
/// </summary>
/// <param name="Url">URL for the GET-only download.</param>
/// <param name="ExpiresAt">UTC expiration time for the URL.</param>
public sealed partial record SyncDownloadGrant(Uri Url, DateTimeOffset ExpiresAt);

/// <summary>
/// Represents the deterministic resource path that a sync request targets.
/// </summary>
/// <param name="Path">Resource path such as <c>memberships/{key hash}/objects/{length hash}</c>.</param>
public record SyncResourceReference(string Path);
