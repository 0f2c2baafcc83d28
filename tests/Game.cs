using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs each test on a fresh engine and save folder, with the scenes the host builds.
public abstract class Game : IDisposable
{
    protected readonly string save;

    protected Game()
    {
        PlayerLoop.Reset();
        save = Directory.CreateTempSubdirectory("save").FullName;
        Scenes.Setup(save);
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        FileIO.CloseDebugLog();
        Directory.Delete(save, true);
    }

    protected static void Click(float x, float y)
    {
        Input.PressMouse(new Vector2(x, y));
        PlayerLoop.Frame();
        Input.ReleaseMouse();
        PlayerLoop.Frame();
    }

    protected static void Wait(float seconds)
    {
        Scenes.Wait(seconds);
    }

    protected static bool Drawn(string text)
    {
        return GUI.lastFrame.Exists(line => line.Contains(text));
    }

    protected static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }

    protected static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    protected static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
    }

    protected static void SaveSlot(string name, float score, int level = 1, int stageIndex = 0)
    {
        FileIO.SaveArcadeGame(new ArcadeData { player_name = name, score = score, player_lvl = level, stageIndex = stageIndex });
    }

    // from the start of the program through the intro and the statement to the start menu
    protected startManager OpenMenu()
    {
        Scenes.Load("start");
        Wait(3.1f);
        Click(960, 1012);
        Wait(3.1f);
        Click(960, 877);
        Wait(0.5f);
        return InstanceFinder.Find<startManager>();
    }

    // from the start of the program through the menu into the game scene with a new character
    protected Player_Control StartGame(string name = "Hero")
    {
        OpenMenu();
        Click(1500, 890);
        Input.TypeText("\b\b\b\b\b\b\b" + name);
        PlayerLoop.Frame();
        Click(1580, 1000);
        Click(757, 742);
        Wait(0.5f);
        return InstanceFinder.Find<Player_Control>();
    }

    // the GUI point where a click hits the tile
    protected static Vector2 TilePoint(Vector2Int tile)
    {
        Vector3 screen = InstanceFinder.Find<Game_Control>().gameCam.GetComponent<Camera>().WorldToScreenPoint(Dungeon_Control.Tile2Pos(tile));
        return new Vector2(screen.x, Screen.height - screen.y);
    }

    protected static void ClickTile(Vector2Int tile)
    {
        Vector2 point = TilePoint(tile);
        Click(point.x, point.y);
    }

    // loads the level kind as a portal does and steps into it
    protected static void EnterLevel(eLevelType type)
    {
        Game_Control game = InstanceFinder.Find<Game_Control>();
        game.LevelLoadingEvent.spawnTypeToLoad = eSpawnType.playerHellgate;
        game.InitLoadDungeon(type);
        PlayerLoop.Frame();
    }
}
