using System;

/// <summary>
/// The start: builds the scene, opens UILogin and runs the frame loop in real time. Each line of
/// standard input is a player's command (see Commands); its output is the screen.
/// </summary>
public static class Program
{
    public static void Main()
    {
        using var player = new Player();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit")
                break;
            var output = player.Run(line);
            if (output.Length > 0)
                Console.WriteLine(output);
        }
    }
}
