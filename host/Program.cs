using System;
using UnityEngine;

/// <summary>
/// Does Unity's part: registers the scenes, loads Splash and plays typed commands from standard
/// input until quit or the end of input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Game.Start();
        string line;
        while ((line = Console.ReadLine()) != null && Game.Do(line)) { }
    }
}
