/*
 * Starts external programs with extra environment variables and hands back their standard output,
 * turning a hang or a non-zero exit into an exception. Run and RunAndDecode call
 * EFaturaConsole.exe under mono, and RunAndDecode turns the printed Base64 into a result object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using EFaturaContracts;

namespace Program.Tests.EFatura
{
    /// <summary>
    /// Runs EFaturaConsole.exe under Mono as its caller does and reads what it prints.
    /// </summary>
    internal static class ConsoleRunner
    {
        public static string ConsolePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EFaturaConsole.exe");

        public static string Run(IDictionary<string, string> environment, params string[] args)
        {
            // Trimming drops the trailing newline, so the text can be compared as is or decoded as
            // Base64.
            return RunTool("mono", environment, new[] { ConsolePath }.Concat(args).ToArray()).Trim();
        }

        public static T RunAndDecode<T>(IDictionary<string, string> environment, params string[] args)
        {
            // The cast throws InvalidCastException when the console printed a different result
            // type than the test expects.
            return (T)Helpers.ByteArrayToObject(Convert.FromBase64String(Run(environment, args)));
        }

        public static string RunTool(string file, IDictionary<string, string> environment, params string[] args)
        {
            // Each argument is wrapped in double quotes with inner quotes escaped, so a path with
            // spaces stays one argument.
            var info = new ProcessStartInfo(file, string.Join(" ", args.Select(a => "\"" + a.Replace("\"", "\\\"") + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            // A null environment adds nothing, and caller entries are set after MONO_IOMAP, so
            // they can override it.
            foreach (var pair in environment ?? new Dictionary<string, string>())
                info.EnvironmentVariables[pair.Key] = pair.Value;

            using (var process = Process.Start(info))
            {
                // Standard error drains in the background while standard output is read; reading
                // both one after the other could block once the unread pipe fills.
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                    throw new TimeoutException(file + " did not end");
                }
                if (process.ExitCode != 0)
                    throw new Exception(file + " exited " + process.ExitCode + ": " + error.Result + output);
                return output;
            }
        }

        /// <summary>
        /// Runs C# code in Mono's csharp (the registry tool of the README); under load csharp now and
        /// then aborts while it starts, so it gets three tries.
        /// </summary>
        public static void RunCsharp(IDictionary<string, string> environment, string code)
        {
            // The filter swallows failures of attempts 1 and 2 so the loop tries again; the third
            // failure reaches the caller.
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    RunTool("csharp", environment, "-e", code);
                    return;
                }
                catch (Exception) when (attempt < 3)
                {
                }
            }
        }

        public static string NewTempFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "efatura-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
