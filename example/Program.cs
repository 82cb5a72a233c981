// Starts the game as Unity would, then plays the commands of a script file (or standard input),
// printing after each what the screen shows.
using System;
using System.IO;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Commands.Launch(Path.Combine(Directory.GetCurrentDirectory(), "ringgame.prefs.json"));
            TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
            Console.WriteLine(Commands.Status());
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                try
                {
                    Console.WriteLine(Commands.Run(line));
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + (e.InnerException ?? e).Message);
                }
            }
            return 0;
        }
    }
}
