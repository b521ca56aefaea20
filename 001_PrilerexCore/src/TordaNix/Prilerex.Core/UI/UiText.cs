using System;
using System.Globalization;

namespace Prilerex.Core;

/// <summary>UI text for a source string. No translation ships, so the source text is the UI text.</summary>
public static class UiText
{
    public static string Get(string text)
        => text;

    public static string Get(string format, params object?[] args)
        => string.Format(CultureInfo.CurrentCulture, Get(format), args);
}
