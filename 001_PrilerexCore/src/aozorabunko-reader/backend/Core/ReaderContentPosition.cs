namespace Prilerex.Core;

/// <summary>A position in a book's content that the reader returns to.</summary>
public sealed class ReaderContentPosition;
