using System;
using Assets.Scripts.Scenes;
using UnityEngine;

/// <summary>
/// Starts the game on the player: registers the scenes and prefabs, opens "Loading" and reads the
/// player's commands from standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Register();
        Player.Run("Loading", Console.In);
    }

    public static void Register()
    {
        Player.RegisterScene("Loading", LoadingScene.Build);
        Player.RegisterScene("guide", GuideScene.Build);
        Player.RegisterScene("game", GameScene.Build);
        Prefabs.Register();
    }
}
