/*
 * Managed records that carry MTP values out of native memory: a raw device's bus location, device
 * number and ids, a storage's description and capacity, and a folder or file entry.
 */
namespace Prilerex.Platform.MacOS.Mtp;

internal sealed record MtpRawDevice(
    uint BusLocation,
    byte DevNum,
    ushort VendorId,
    ushort ProductId,
    byte[] Template);

internal sealed record MtpStorageInfo(
    uint Id,
    string Description,
    long FreeBytes,
    long TotalBytes);

/// <summary>
/// Required members must be set in the object initializer. Size and ModifiedAt may be left out,
/// which leaves them at 0 and null.
/// </summary>
internal sealed class MtpEntry
{
    public required uint ItemId { get; init; }
    public required uint ParentId { get; init; }
    public required uint StorageId { get; init; }
    public required string Name { get; init; }
    public required string RelativePath { get; init; }
    public required bool IsFolder { get; init; }
    public long Size { get; init; }
    public DateTimeOffset? ModifiedAt { get; init; }
}
