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
}
