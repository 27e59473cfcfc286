using System;

/// <summary>
/// The start: dotnet run --project example -- SAVE_FOLDER, then one command a line on standard input.
/// </summary>
static class Program
{
	static int Main(string[] args)
	{
		Runner runner = new Runner(args.Length > 0 ? args[0] : "save", Console.WriteLine);
		string line;
		while (!runner.Done && (line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			runner.Run(line);
		}
		return 0;
	}
}
