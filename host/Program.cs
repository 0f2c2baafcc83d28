/*
 * Runs the game from a script. Main loads the start scene, then reads standard input until it ends
 * and turns each line into mouse, keyboard or timing input, each followed by the frames it needs,
 * or prints the world or the last GUI frame.
 */
using System;
using System.Globalization;
using UnityEngine;

// Does the Unity player's part: builds the scenes, runs the frames and feeds the input
// read from standard input, one command a line (see README).
static class Program
{
    static void Main(string[] args)
    {
        Scenes.Setup(args.Length > 0 ? args[0] : "save");
        Scenes.Load("start");

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] word = line.Trim().Split(' ', 2);
            string[] number = word.Length > 1 ? word[1].Split(' ') : new string[0];
            switch (word[0])
            {
                // A click spends two frames, pressed and then released, so the press and the
                // release each show up in a frame of their own.
                case "click":
                    Input.PressMouse(Point(number));
                    PlayerLoop.Frame();
                    Input.ReleaseMouse();
                    PlayerLoop.Frame();
                    break;
                case "press":
                    Input.PressMouse(Point(number));
                    PlayerLoop.Frame();
                    break;
                case "drag":
                    Input.MoveMouse(Point(number));
                    PlayerLoop.Frame();
                    break;
                case "world":
                    foreach (string seen in Scenes.World()) Console.WriteLine(seen);
                    break;
                case "release":
                    Input.ReleaseMouse();
                    PlayerLoop.Frame();
                    break;
                case "type":
                    // The two characters backslash and b become a backspace character, so typed
                    // text can delete.
                    Input.TypeText(word.Length > 1 ? word[1].Replace("\\b", "\b") : "");
                    PlayerLoop.Frame();
                    break;
                case "wait":
                    Scenes.Wait(float.Parse(number[0], CultureInfo.InvariantCulture));
                    break;
                case "screen":
                    foreach (string drawn in GUI.lastFrame) Console.WriteLine(drawn);
                    break;
                case "pause":
                    PlayerLoop.ApplicationPause(true);
                    break;
                // quit returns at once, so the ApplicationQuit after the loop, which is reached
                // only when input ends, is not called a second time.
                case "quit":
                    PlayerLoop.ApplicationQuit();
                    return;
                case "":
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
        PlayerLoop.ApplicationQuit();
    }

    /// <summary>
    /// Point needs two numbers in invariant format; fewer than two throw IndexOutOfRangeException
    /// and bad text throws FormatException, and nothing in Main catches either.
    /// </summary>
    static Vector2 Point(string[] number)
    {
        return new Vector2(float.Parse(number[0], CultureInfo.InvariantCulture), float.Parse(number[1], CultureInfo.InvariantCulture));
    }
}
