/*
 * Starts one scene from the command-line arguments, then reads commands from standard input until
 * the input ends or a "quit" line, echoing each as "> line" before Host.Execute's answer.
 */
using System;

/// <summary>
/// dotnet run --project example -- SCENE [--seed N] [--generated], then one command a line.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("usage: SCENE [--seed N] [--generated]; scenes: " + string.Join(", ", Host.SceneNames()));
            return 2;
        }
        int seed = 1;
        int at = Array.IndexOf(args, "--seed");
        // --seed replaces the default of 1 only when a value follows it.
        if (at >= 0 && at + 1 < args.Length) seed = int.Parse(args[at + 1]);
        // This is set before Start, so the maze builder sees it.
        Scenes.generated = Array.IndexOf(args, "--generated") >= 0;
        Host.Start(args[0], seed);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            Console.WriteLine("> " + line);
            Console.WriteLine(Host.Execute(line));
        }
        return 0;
    }
}
