using System;
using UnityEngine;

/// <summary>
/// Starts the game at the main menu and reads one command a line from standard input; after
/// each command it prints the screen. Application.Quit or the end of input ends it.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Start();
        Console.Write(Host.Show());
        string line;
        while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.Write(Host.Execute(line));
        }
    }
}
