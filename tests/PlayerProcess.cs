// Runs the Player as a new start (its own process and build folder) with commands on standard input.
using System;
using System.Diagnostics;
using System.IO;

static class PlayerProcess
{
    /// <summary>A fresh build folder for one test; reuse it across Run calls for "the next start".</summary>
    public static string NewRoot()
    {
        var root = Path.Combine(Path.GetTempPath(), "airhockey-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(root);
        return root;
    }

    /// <summary>Runs the Player in root with the given commands (one per line) and returns what it printed.</summary>
    public static string Run(string root, params string[] commands)
    {
        var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Player.exe");
        var psi = new ProcessStartInfo("mono", "\"" + exe + "\" --root \"" + root + "\"")
        {
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        psi.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (var p = Process.Start(psi))
        {
            var err = p.StandardError.ReadToEndAsync();
            var output = p.StandardOutput.ReadToEndAsync();
            foreach (var c in commands) p.StandardInput.WriteLine(c);
            p.StandardInput.Close();
            if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException("Player did not end:\n" + output.Result); }
            return output.Result + err.Result;
        }
    }
}
