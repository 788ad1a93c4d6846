using System;
using System.IO;

/// <summary>
/// dotnet run --project example [-- --seed N] [--data DIR]: opens the main menu and reads one
/// command a line from standard input until quit, the end of input or the game's exit.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int? seed = null;
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "blast-training");
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--seed")
            {
                seed = int.Parse(args[++i]);
            }
            else if (args[i] == "--data")
            {
                data = args[++i];
            }
        }
        Shell shell = Shell.Start(seed, data);
        string line;
        while (!shell.Done && (line = Console.ReadLine()) != null)
        {
            string output = shell.Execute(line);
            if (output != "")
            {
                Console.WriteLine(output);
            }
        }
    }
}
