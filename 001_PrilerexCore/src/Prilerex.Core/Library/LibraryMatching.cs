/*
 * Immutable records for library lookup results: a matched book with its files and hashes, plus a
 * lighter book summary for display.
 */
using System;
using System.Collections.Generic;

namespace Prilerex.Core;

public sealed record LibraryFileMatch(string RelativePath, string Sha256);

public sealed record LibraryBookMatch(
    Guid Id,
    string Title,
    string? Authors,
    IReadOnlyList<LibraryFileMatch> Files)
{
    /// <summary>
    /// Because Isbn sits outside the positional parameters, it is set only by an object initializer
    /// and is left out of the generated Deconstruct.
    /// </summary>
    public string? Isbn { get; init; }
}

public sealed record LibraryBookDisplayInfo(
    Guid Id,
    string Title,
    string? CoverPath,
    bool IsDeleted = false);
