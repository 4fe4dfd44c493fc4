using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the player as its own process, as a person starts it, typing the commands; returns what it printed.
public static class PlayerRun
{
    public static string NewDataFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "jar-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Run(string dataFolder, params string[] commands)
    {
        return RunIn(Environment.CurrentDirectory, dataFolder, commands);
    }

    // The player started in a working folder of its own (the game reads assets/GameOptions.txt there).
    public static string RunIn(string workingFolder, string dataFolder, params string[] commands)
    {
        string player = Path.Combine(AppContext.BaseDirectory, "Player.dll");
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + player + "\" --data \"" + dataFolder + "\"");
        start.WorkingDirectory = workingFolder;
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        start.RedirectStandardError = true;
        using (Process process = Process.Start(start))
        {
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(300000), "the player did not end");
            return output;
        }
    }

    public static string[] Commands(params IEnumerable<string>[] parts)
    {
        return parts.SelectMany(p => p).ToArray();
    }

    // Drops in short form: "t" closes a tutorial, "U" drops at U across the jar, "sU" swaps the marbles first.
    public static IEnumerable<string> Drops(string drops)
    {
        foreach (string drop in drops.Split(' '))
        {
            if (drop == "t")
            {
                yield return "click CloseTutorialButton";
                continue;
            }
            string u = drop;
            if (u.StartsWith("s"))
            {
                yield return "click SwapButton";
                u = u.Substring(1);
            }
            yield return "click PlayField " + u + " 0.5";
            yield return "wait 0.6";
        }
    }

    // What each `screen` printed, in order.
    public static List<string> Screens(string output)
    {
        return output.Split("\nscene ").Skip(1).Select(s => "scene " + s).ToList();
    }

    // The number an object shows, e.g. ScoreText "38,400".
    public static int Number(string screen, string name)
    {
        string line = screen.Split('\n').First(l => l.StartsWith(name + " "));
        string text = line.Substring(line.IndexOf('"')).Trim('"', '+', '\r');
        return int.Parse(text.Replace(",", ""));
    }
}
