// The start: runs the game's loop from the InitialScene into the main menu until the game quits.
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        EngineHost.EchoLog = true;
        Host.Setup();
        Host.Start();
        EngineHost.Run(int.MaxValue);
        Debug.Log("The game quit after frame " + Time.frameCount + ".");
    }
}
