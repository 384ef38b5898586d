/*
 * Drives one level with no scene file: the name is mapped to Level.Build before loading, then
 * every letter in the arguments becomes a key press whose outcome is printed. Each key is held for
 * one frame. Frames then run while Player.waitCounter stays positive, and four more follow before
 * Describe reads the players and goals. The loop stops early once the goal manager's onIsDone has
 * fired.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: builds one level in code from the project's components, loads it, presses each
/// key given on the command line and prints where the player stands and which goals are lit.
/// </summary>
public static class Program
{
    const string LevelName = "Level1";

    public static int Main(string[] args)
    {
        Engine.Reset();
        Engine.scenes[LevelName] = Level.Build;
        SceneManager.LoadScene(LevelName);
        Engine.Frame(2);

        bool complete = false;
        Goal.Mananger.onIsDone.AddListener(() => complete = true);
        foreach (string arg in args)
        {
            foreach (char c in arg.ToUpperInvariant())
            {
                KeyCode key;
                // Non-letters are rejected before parsing because Enum.TryParse also accepts
                // numeric text, so "5" would parse as the KeyCode whose value is 5.
                if (!char.IsLetter(c) || !Enum.TryParse(c.ToString(), out key))
                {
                    Console.WriteLine("unknown key " + c);
                    continue;
                }
                UnityEngine.Input.Press(key);
                Engine.Frame();
                UnityEngine.Input.Release(key);
                // The wait is capped at 600 frames, so a counter that never reaches zero cannot
                // hang the run.
                for (int i = 0; i < 600 && Player.waitCounter > 0; i++)
                {
                    Engine.Frame();
                }
                Engine.Frame(4);
                Console.WriteLine("{0}: {1}", key, Describe());
                if (complete)
                {
                    Console.WriteLine("level complete");
                    return 0;
                }
            }
        }
        return 0;
    }

    static string Describe()
    {
        var parts = new List<string>();
        foreach (Player player in Player.activePlayers)
        {
            parts.Add(string.Format("player {0} at {1} {2}", player.index, player.currentLocation.name, player.transform.position));
        }
        foreach (Goal goal in Goal.Mananger.goals)
        {
            parts.Add(string.Format("goal at {0} {1}", goal.location.name, goal.state ? "lit" : "unlit"));
        }
        return string.Join(", ", parts);
    }
}
