using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

/// <summary>
/// Runs the built example (the start, as a player starts it) as its own process, with its own saved-values file.
/// </summary>
public sealed class Game
{
    /// <summary>
    /// Each Game gets a new file, so games run in parallel through Task.Run never share saved
    /// values.
    /// </summary>
    public readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
    public readonly Dictionary<string, string> Env = new Dictionary<string, string>
    {
        ["UNITY_PLATFORM"] = "LinuxPlayer", ["TJ_CHANNEL"] = "", ["TJ_ADOPEN"] = "false", ["LANG"] = "zh_CN.UTF-8",
    };

    public Game(string savedJson = null)
    {
        if (savedJson != null)
        {
            File.WriteAllText(PrefsFile, savedJson);
        }
    }

    /// <summary>
    /// Starts the game in MODE, types the commands (then quit), returns what it printed.
    /// </summary>
    public string Run(string mode, params string[] commands)
    {
        var psi = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            StandardOutputEncoding = Encoding.UTF8, StandardInputEncoding = new UTF8Encoding(false),
        };
        psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        psi.ArgumentList.Add(mode);
        psi.Environment["UNITY_PREFS"] = PrefsFile;
        foreach (var kv in Env)
        {
            psi.Environment[kv.Key] = kv.Value;
        }
        using (Process p = Process.Start(psi))
        {
            // Standard error is read asynchronously before standard input is written and standard
            // output is read to the end. Reading both pipes one after the other could fill the
            // unread pipe and stall the child and this test together.
            var errors = p.StandardError.ReadToEndAsync();
            // A trailing quit is always sent, and closing standard input gives the child
            // end-of-file, so the process ends even when the typed commands don't end it.
            p.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output + errors.Result;
        }
    }

    public string Saved
    {
        get { return File.Exists(PrefsFile) ? File.ReadAllText(PrefsFile) : ""; }
    }
}
