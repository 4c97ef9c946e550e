/*
 * Drives the game from text commands. Main registers the player, loads the logo scene and steps
 * one frame, then reads standard input line by line until end of input, when Engine.Quit runs.
 * Blank lines and lines starting with # are skipped. Run dispatches each command with the rest of
 * its line, and any FormatException prints the command list before reading goes on.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Starts the game as the Unity player does and runs it at 60 frames a second, reading device input
/// from standard input, one command a line; end of input quits.
/// </summary>
public static class Program
{
    const string HELP = "commands: wait SECONDS | down X Y | move X Y | up X Y | key NAME | click NAME | screen W H | show";

    public static void Main()
    {
        Player.Register();
        SceneManager.LoadScene(Player.LOGO_SCENE);
        Engine.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splitting into at most two parts keeps the rest of the line whole, e.g. "down 10 20"
            // gives "down" and "10 20".
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
            try
            {
                Run(words[0], argument);
            }
            catch (FormatException)
            {
                Console.WriteLine(HELP);
            }
        }
        Engine.Quit();
    }

    static void Run(string command, string argument)
    {
        switch (command)
        {
            case "wait":
                // wait and show return before the frame step at the end; every other command acts
                // and then calls Engine.Step once.
                Engine.Run(Number(argument, 0));
                return;
            case "down":
                Engine.PointerDown(Number(argument, 0), Number(argument, 1));
                break;
            case "move":
                Engine.PointerMove(Number(argument, 0), Number(argument, 1));
                break;
            case "up":
                Engine.PointerUp(Number(argument, 0), Number(argument, 1));
                break;
            case "key":
                if (!Enum.TryParse(argument, out KeyCode key)) throw new FormatException();
                Engine.PressKey(key);
                break;
            case "click":
                Click(argument);
                break;
            case "screen":
                // The casts truncate, so "screen 800.9 600" sets 800 by 600; canvases are refitted
                // before the frame step.
                Engine.SetScreen((int)Number(argument, 0), (int)Number(argument, 1));
                Player.FitCanvases();
                break;
            case "show":
                Console.Write(Player.Show());
                return;
            default:
                throw new FormatException();
        }
        Engine.Step();
    }

    static float Number(string argument, int index)
    {
        // Words past the needed index are ignored, and a missing word throws FormatException for
        // Main to report. The invariant culture reads "1.5" the same on any locale.
        string[] parts = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (index >= parts.Length) throw new FormatException();
        return float.Parse(parts[index], CultureInfo.InvariantCulture);
    }

    static void Click(string name)
    {
        Button button = Player.Press(name);
        if (button == null) Console.WriteLine("no button " + name + " on screen");
        else if (!button.interactable) Console.WriteLine(name + " is not interactable");
    }
}
