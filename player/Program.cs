/*
 * Parses the command line, boots a PlayerHost, then feeds it standard input one line at a time
 * until input ends or Execute returns false; the exit code is always 0.
 */
using System;
using System.IO;

// The start: runs the game headless, one typed command a line from standard input.
public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".marblejar");
        bool log = false;
        for (int i = 0; i < args.Length; i++)
        {
            // A trailing --data with no value after it is ignored, so the default folder is kept.
            if (args[i] == "--data" && i + 1 < args.Length)
                data = args[++i];
            else if (args[i] == "--log")
                log = true;
        }

        PlayerHost host = new PlayerHost(data, log, Console.Out);
        host.Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!host.Execute(line))
                break;
        }
        return 0;
    }
}
