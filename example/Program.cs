/*
 * Console driver for the game: it starts a Game on the given save folder, then passes each input
 * line to Game.Command and prints any output, until the game ends or input runs out.
 */
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- SAVE_FOLDER");
            return 2;
        }
        Game game = new Game(args[0]);
        game.Start();
        string line;
        while (!game.Ended && (line = Console.ReadLine()) != null)
        {
            string output = game.Command(line);
            if (output.Length > 0)
                Console.Write(output);
        }
        return 0;
    }
}
