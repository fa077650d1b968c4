// Runs the Host (the stand-in for VRChat with MelonLoader, stubs/Host) as a person would: a new
// process in its own game folder, commands on standard input, everything it prints returned. The
// mod writes its data under <folder>/UserData/App/, so a second run in the same folder is the
// next start of the game.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace App.Tests
{
    public sealed class HostSession
    {
        public string GameFolder { get; }

        public string DataFolder => Path.Combine(GameFolder, "UserData", "App");

        public HostSession()
        {
            GameFolder = Path.Combine(Path.GetTempPath(), "app-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(GameFolder);
        }

        /// <summary>
        /// Starts the game, sends the commands and "quit", and returns what it printed.
        /// </summary>
        public string Run(params string[] commands)
        {
            string host = typeof(StandIn.HostProgram.Program).Assembly.Location;
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "exec \"" + host + "\"")
            {
                WorkingDirectory = GameFolder,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            using (Process process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEndAsync();
                foreach (string command in commands.Concat(new[] { "quit" }))
                {
                    process.StandardInput.WriteLine(command);
                }
                process.StandardInput.Close();
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                    throw new TimeoutException("the Host did not finish");
                }
                return output.Result + error.Result;
            }
        }

        public string ReadData(string fileName)
        {
            return File.ReadAllText(Path.Combine(DataFolder, fileName));
        }

        /// <summary>
        /// The lines printed after the command line "> command" (its output and what the
        /// following frames printed), up to the next command.
        /// </summary>
        public static string After(string output, string command)
        {
            int start = output.IndexOf("> " + command + "\n", StringComparison.Ordinal);
            if (start < 0)
            {
                return string.Empty;
            }
            start += command.Length + 3;
            int end = output.IndexOf("\n> ", start - 1, StringComparison.Ordinal);
            return end < 0 ? output.Substring(start) : output.Substring(start, end - start + 1);
        }
    }
}
