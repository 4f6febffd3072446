// The start: builds the game's scenes in code (Unity would load scene files), loads the scene
// named on the command line and plays the commands typed on standard input, one a line.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        Commands.Run("load " + (args.Length > 0 ? args[0] : "menu"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Commands.Run(line);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
            }
        }
    }
}
