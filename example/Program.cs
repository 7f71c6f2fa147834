using System;

namespace KnifeGo.Example
{
    /// <summary>
    /// The example player: starts the game, prints the screen, then reads commands one a line
    /// (click NAME, wait SECONDS, quit) and prints the screen after each.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var player = Player.Launch();
            Console.WriteLine(player.Screen());
            player.Wait(2f);
            Console.WriteLine(player.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                Console.WriteLine("> " + line.Trim());
                Console.WriteLine(player.Run(line));
                if (line.Trim() == "quit")
                {
                    return;
                }
            }
        }
    }
}
