/*
 * Lets the game run from a console: Main reads name-value arguments into Engine and Scenes
 * settings, builds the first scene through Scenes.Start, then reads one command per line until
 * quit or end of input. Execute picks a Controls or Engine call by the line's first word, then
 * runs a tenth of a second of frames so the effect shows before the next line is read. A command
 * that throws is printed as an error and the loop goes on, so one bad line never ends the session.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: what the Unity player does for these scripts. It builds the scenes, runs the frame
/// loop and turns typed commands into the player's input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Arguments are taken in pairs: i + 1 < args.Length drops a trailing name that has no
        // value, and an unknown name is skipped together with its value. For example, "--debug on
        // --data saves" sets debug mode and the data folder.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                // Enum.Parse matches the name case-sensitively and throws on an unknown platform,
                // which ends Main before any scene is built.
                case "--platform": Engine.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]); break;
                case "--data": Engine.DataFolder = args[i + 1]; break;
                // Any value other than exactly "on" leaves debug mode off.
                case "--debug": Scenes.WithDebugMode = args[i + 1] == "on"; break;
            }
        }
        Scenes.Start();
        Console.WriteLine("Type help for the commands.");
        string line;
        // QuitRequested is tested first, so no further line is read after quit; ReadLine gives
        // null at the end of piped input, which also ends the loop.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                if (!Execute(line))
                {
                    Console.WriteLine("Unknown command: " + line);
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine("Error: " + exception.Message);
            }
        }
        return 0;
    }

    /// <summary>
    /// Runs one typed command, then a tenth of a second of frames so its effects show.
    /// </summary>
    public static bool Execute(string line)
    {
        // Runs of spaces collapse, so "press   Play" gives the two words press and Play.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            // A blank line counts as handled, so nothing is printed and no frames run.
            return true;
        }
        // All words after the command, rejoined with single spaces, so a control name may contain
        // spaces.
        string argument = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "help":
                Console.WriteLine(Help);
                return true;
            case "screen":
                Console.Write(Controls.Print());
                return true;
            case "press":
                Controls.Press(argument);
                break;
            case "mouse":
                // Two words that start with a number mean pixel coordinates: "mouse 10 20" moves
                // to (10, 20). Anything else names a control, so "mouse Play" moves over Play.
                if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
                {
                    Engine.MousePosition = new Vector3(x, ParseFloat(words[2]), 0);
                    Controls.Move();
                }
                else
                {
                    Controls.MoveTo(argument);
                }
                break;
            case "down":
                // "right" only counts after a control name: [down, Item, right] takes the one
                // middle word and presses Item with the right button, while "down right" presses a
                // control named right.
                bool right = words.Last() == "right" && words.Length > 2;
                Controls.Down(right ? string.Join(" ", words.Skip(1).Take(words.Length - 2)) : argument, right);
                break;
            case "set":
                // The last word is the value and everything between is the name: "set Music Volume
                // 0.5" sets "Music Volume" to 0.5.
                Controls.Set(string.Join(" ", words.Skip(1).Take(words.Length - 2)), ParseFloat(words.Last()));
                break;
            case "up":
                Controls.Up();
                break;
            case "wheel":
                Controls.Wheel(string.Join(" ", words.Skip(1).Take(words.Length - 2)), ParseFloat(words.Last()));
                break;
            case "key":
                // The final true ignores case, so "key escape" gives KeyCode.Escape.
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), argument, true));
                break;
            case "axis":
                Engine.SetAxis(words[1], ParseFloat(words[2]));
                break;
            case "wait":
                // Returns before the 0.1 s run below, so wait runs exactly the given time.
                Engine.Run(ParseFloat(argument));
                return true;
            case "quit":
                // The player closes the app, also on iOS where Application.Quit does nothing.
                Application.Quit();
                // Ends Main's loop once this command returns.
                Engine.QuitRequested = true;
                return true;
            default:
                return false;
        }
        // Only commands that act on the game reach this; help and screen return earlier and run no
        // frames.
        Engine.Run(0.1f);
        return true;
    }

    private static float ParseFloat(string text)
    {
        // The invariant culture makes "0.5" parse the same under any system locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    public const string Help = @"Commands:
  screen               print the texts and buttons on screen
  press <control>      press a button or event trigger by name, path end or label
  mouse <x> <y>        move the mouse (screen pixels), dragging what is held
  mouse <control>      move the mouse over a control
  down <control> [right] press the mouse on a control (drag source or pointer down)
  set <control> <value> set a slider
  up                   release the mouse where it is (drop)
  wheel <control> <d>  scroll the wheel over a control
  key <KeyCode>        press and release a key (Escape, Space, ...)
  axis <name> <value>  hold an input axis (Horizontal, Vertical; 0 releases)
  wait <seconds>       let the game run
  quit                 quit the game";
}
