/*
 * Runs a host session from the command line. It reads an offline flag and an optional data folder,
 * then passes each line from a named file, or else from standard input, to the session. It stops
 * at the end of input or at a line that trims to 'quit', and calls Quit before exiting.
 */
using System;
using System.IO;
using System.Linq;

namespace TelteZo.Host
{
    /// <summary>
    /// The program's start: TelteZo.Host [--offline] [--data DIR] [FILE]. Actions are read from FILE,
    /// else from standard input, one a line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var offline = args.Contains("--offline");
            var dataIndex = Array.IndexOf(args, "--data");
            // A --data with no argument after it leaves dataPath null.
            var dataPath = dataIndex >= 0 && dataIndex + 1 < args.Length ? Path.GetFullPath(args[dataIndex + 1]) : null;
            // The file is the first argument not starting with --, skipping the value after
            // --data; for example, '--data d run.txt' picks run.txt, not d.
            var file = args.Where((a, i) => !a.StartsWith("--") && (dataIndex < 0 || i != dataIndex + 1)).FirstOrDefault();

            using (var input = file == null ? Console.In : new StreamReader(file))
            using (var session = new HostSession(offline, dataPath))
            {
                Console.WriteLine("TelteZo host " + (offline ? "offline" : "online") + "; commands: " + string.Join(", ", session.CommandNames) + "; 'quit' ends");
                string line;
                while ((line = input.ReadLine()) != null && line.Trim() != "quit")
                {
                    // Commands read from a file are echoed so the output shows what ran. Blank and
                    // # lines are not echoed but still reach Execute.
                    if (file != null && line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
                    {
                        Console.WriteLine("> " + line.Trim());
                    }
                    session.Execute(line);
                }
                session.Quit();
            }
            return 0;
        }
    }
}
