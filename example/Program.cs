/*
 * Takes a text file and a query as its two arguments, and prints each search match with its offset
 * and the whole word around the match start.
 */
using Prilerex.Core;

if (args.Length != 2)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- <text file> <query>");
    return 1;
}

var text = File.ReadAllText(args[0]);
foreach (var match in ReaderSearchTextPolicy.FindMatches(text, args[1]))
{
    var (start, end) = ReaderWordSelection.GetRange(text, match.Start);
    Console.WriteLine($"{match.Start}: {text.Substring(match.Start, match.Length)} (word: {text[start..end]})");
}
return 0;
