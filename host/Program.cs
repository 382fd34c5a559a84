// The start: does Unity's and the device's part. It builds the first scene's objects, builds each scene the game
// loads from a short table, runs frames on a simulated clock, and reads standard input as the device.
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var game = new Game();
            game.Start(args.Length > 0 ? args[0] : null);
            TextReader input = Console.In;
            string line;
            while (!game.Quit && (line = input.ReadLine()) != null)
            {
                try
                {
                    Console.Out.Write(game.Command(line));
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
                {
                    Console.Out.Write("can't read the command: " + line + "\n");
                }
            }
            if (game.Quit && !game.QuitTyped)
            {
                Console.Out.Write("(the game has quit)\n");
            }
            return 0;
        }
    }
}
