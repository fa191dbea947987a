using System;
using UnityEngine;

/// <summary>
/// The start: does the host's part and no more. It registers the scene builders, opens the title
/// and runs the commands typed on standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Host.LoadScene("01Title");
        Host.Run(Console.In);
    }
}
