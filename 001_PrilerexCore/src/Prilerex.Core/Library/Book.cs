namespace Prilerex.Core;

/// <summary>A book of the library.</summary>
public sealed class Book;
