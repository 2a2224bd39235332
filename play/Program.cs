using System;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// The start: the engine's player. It opens Home, or the scene named as argument, and runs the
    /// commands typed on standard input.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Scenes.Start(args.Length > 0 ? args[0] : "Home", "PlayerPrefs.txt");
            string line;
            while ((line = Console.ReadLine()) != null && Commands.Run(line))
            {
            }
        }
    }
}
