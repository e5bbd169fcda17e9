// The example plays the engine's part: it builds the battle scene and then the ad scene from the game's own
// classes, runs frames on the engine stand-in and prints what happens.
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Engine.Reset();
        BattleScene.Run();
        Engine.Reset();
        AdScene.Run();
        System.Console.WriteLine("Device side was asked: " + string.Join("; ", AndroidDevice.Device.Calls));
    }
}
