/*
 * Defines four immutable result and listing shapes: a device's library with its book entries, a
 * single book entry on a device, the outcome of an eject request, and the outcome of a send
 * request. Each record spells out a constructor and a matching Deconstruct, so it can be built and
 * taken apart positionally, like a positional record. The init-only setters also allow copies with
 * `with` expressions. No member validates its input: values pass through exactly as the caller
 * supplies them.
 */
using System;
using System.Collections.Generic;

namespace Prilerex.McpServer
{
    /// <summary>
    /// Groups one device's identity and root path with the books listed under it. Record equality
    /// compares Books with the list's own Equals, which for arrays and List&lt;T&gt; means
    /// reference identity, so two instances with equal contents in different lists are unequal.
    /// </summary>
    public sealed record DeviceLibraryInfo
    {
        public string DeviceId { get; init; }
        public string DeviceName { get; init; }
        public string RootPath { get; init; }
        public IReadOnlyList<DeviceBookInfo> Books { get; init; }

        public DeviceLibraryInfo(
            string DeviceId,
            string DeviceName,
            string RootPath,
            IReadOnlyList<DeviceBookInfo> Books)
        {
            this.DeviceId = DeviceId;
            this.DeviceName = DeviceName;
            this.RootPath = RootPath;
            this.Books = Books;
        }

        /// <summary>
        /// The out parameters follow constructor order, so `var (id, name, root, books) = info;`
        /// works. Because the first three are all strings, reordering them would still compile but
        /// would silently swap values at call sites.
        /// </summary>
        public void Deconstruct(
            out string DeviceId,
            out string DeviceName,
            out string RootPath,
            out IReadOnlyList<DeviceBookInfo> Books)
        {
            DeviceId = this.DeviceId;
            DeviceName = this.DeviceName;
            RootPath = this.RootPath;
            Books = this.Books;
        }
    }

    /// <summary>
    /// One book entry, carrying its path text, descriptive fields, byte size, hash string, optional
    /// modification time and a management flag.
    /// </summary>
    public sealed record DeviceBookInfo
    {
        public string RelativePath { get; init; }
        public string Title { get; init; }
        public string Authors { get; init; }
        public string Format { get; init; }
        public long Size { get; init; }
        public string Sha256 { get; init; }
        /// <summary>
        /// Nullable, so every consumer has to handle the absent case instead of assuming a
        /// timestamp.
        /// </summary>
        public DateTimeOffset? ModifiedAt { get; init; }
        public bool IsManagedByPrilerex { get; init; }

        /// <summary>
        /// Stores each argument unchanged, so a negative Size or null strings are kept as given.
        /// </summary>
        public DeviceBookInfo(
            string RelativePath,
            string Title,
            string Authors,
            string Format,
            long Size,
            string Sha256,
            DateTimeOffset? ModifiedAt,
            bool IsManagedByPrilerex)
        {
            this.RelativePath = RelativePath;
            this.Title = Title;
            this.Authors = Authors;
            this.Format = Format;
            this.Size = Size;
            this.Sha256 = Sha256;
            this.ModifiedAt = ModifiedAt;
            this.IsManagedByPrilerex = IsManagedByPrilerex;
        }

        /// <summary>
        /// Eight outs in constructor order. RelativePath, Title, Authors and Format are consecutive
        /// strings, so their order is the only guard against mix-ups.
        /// </summary>
        public void Deconstruct(
            out string RelativePath,
            out string Title,
            out string Authors,
            out string Format,
            out long Size,
            out string Sha256,
            out DateTimeOffset? ModifiedAt,
            out bool IsManagedByPrilerex)
        {
            RelativePath = this.RelativePath;
            Title = this.Title;
            Authors = this.Authors;
            Format = this.Format;
            Size = this.Size;
            Sha256 = this.Sha256;
            ModifiedAt = this.ModifiedAt;
            IsManagedByPrilerex = this.IsManagedByPrilerex;
        }
    }

    /// <summary>
    /// DryRun and Ejected are independent flags, and nothing here stops them from both being true.
    /// Actions is a caller-supplied list of step descriptions.
    /// </summary>
    public sealed record EjectDeviceResult
    {
        public string DeviceId { get; init; }
        public string DeviceName { get; init; }
        public bool DryRun { get; init; }
        public bool Ejected { get; init; }
        public IReadOnlyList<string> Actions { get; init; }

        public EjectDeviceResult(
            string DeviceId,
            string DeviceName,
            bool DryRun,
            bool Ejected,
            IReadOnlyList<string> Actions)
        {
            this.DeviceId = DeviceId;
            this.DeviceName = DeviceName;
            this.DryRun = DryRun;
            this.Ejected = Ejected;
            this.Actions = Actions;
        }

        public void Deconstruct(
            out string DeviceId,
            out string DeviceName,
            out bool DryRun,
            out bool Ejected,
            out IReadOnlyList<string> Actions)
        {
            DeviceId = this.DeviceId;
            DeviceName = this.DeviceName;
            DryRun = this.DryRun;
            Ejected = this.Ejected;
            Actions = this.Actions;
        }
    }

    /// <summary>
    /// Channel, SourcePath and Actions are declared without `?`, while the remaining reference and
    /// Guid members are optional. These annotations only guide the compiler and are not checked at
    /// runtime.
    /// </summary>
    public sealed record SendToKindleResult
    {
        public string Channel { get; init; }
        public bool DryRun { get; init; }
        public bool Sent { get; init; }
        public Guid? BookId { get; init; }
        public string? Title { get; init; }
        public string SourcePath { get; init; }
        public string? Format { get; init; }
        public string? DeviceId { get; init; }
        public string? DeviceName { get; init; }
        public string? Recipient { get; init; }
        public string? Sender { get; init; }
        public IReadOnlyList<string> Actions { get; init; }

        /// <summary>
        /// Twelve positional parameters, with five adjacent `string?` ones from Format to Sender.
        /// Swapped arguments among those still compile, so named arguments make call sites safer.
        /// </summary>
        public SendToKindleResult(
            string Channel,
            bool DryRun,
            bool Sent,
            Guid? BookId,
            string? Title,
            string SourcePath,
            string? Format,
            string? DeviceId,
            string? DeviceName,
            string? Recipient,
            string? Sender,
            IReadOnlyList<string> Actions)
        {
            this.Channel = Channel;
            this.DryRun = DryRun;
            this.Sent = Sent;
            this.BookId = BookId;
            this.Title = Title;
            this.SourcePath = SourcePath;
            this.Format = Format;
            this.DeviceId = DeviceId;
            this.DeviceName = DeviceName;
            this.Recipient = Recipient;
            this.Sender = Sender;
            this.Actions = Actions;
        }

        /// <summary>
        /// Mirrors the constructor's order exactly. Any change to one must be made to the other, or
        /// positional deconstruction will bind values to the wrong names.
        /// </summary>
        public void Deconstruct(
            out string Channel,
            out bool DryRun,
            out bool Sent,
            out Guid? BookId,
            out string? Title,
            out string SourcePath,
            out string? Format,
            out string? DeviceId,
            out string? DeviceName,
            out string? Recipient,
            out string? Sender,
            out IReadOnlyList<string> Actions)
        {
            Channel = this.Channel;
            DryRun = this.DryRun;
            Sent = this.Sent;
            BookId = this.BookId;
            Title = this.Title;
            SourcePath = this.SourcePath;
            Format = this.Format;
            DeviceId = this.DeviceId;
            DeviceName = this.DeviceName;
            Recipient = this.Recipient;
            Sender = this.Sender;
            Actions = this.Actions;
        }
    }
}
