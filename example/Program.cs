using System;
using System.IO;

namespace Example
{
    /// <summary>
    /// Starts the game at its main menu and reads commands, one a line, from standard input or from
    /// the file named as the first argument.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fishing-game");
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            bool echo = args.Length > 0 || Console.IsInputRedirected;
            var host = new Host(Console.Out, dataPath);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (echo) Console.WriteLine("> " + line);
                if (!host.Execute(line)) break;
            }
            return 0;
        }
    }
}
