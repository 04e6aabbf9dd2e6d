using System;

/// <summary>
/// Runs the game in a console: does the host's part (loads the scene, runs the frames, takes the
/// player's input) and reads the player's commands from standard input. Argument: the save folder.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Player player = new Player(args.Length > 0 ? args[0] : "save");
        Console.WriteLine(Player.Help);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            try
            {
                Console.Write(player.Do(line));
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("bad command: " + line);
            }
        }
    }
}
