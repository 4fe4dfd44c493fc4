using System;
using System.Diagnostics;
using System.IO;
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
}
