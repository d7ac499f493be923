/*
 * Wraps one Game that runs text commands and writes its replies into output, so tests can chain Do
 * calls and search the scene by name. The assembly attribute turns off parallel tests, because
 * GameObject.Find searches one global scene that every Play shares.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the example's scene through its command interpreter, as `dotnet run --project example` would.
public class Play
{
    public readonly StringWriter output = new StringWriter();
    public readonly Game game;

    public Play(params string[] lines)
    {
        game = new Game(output, 7);
        // The constructor's lines run right after the game is built, so new Play(a) and new
        // Play().Do(a) behave alike.
        Do(lines);
    }

    public Play Do(params string[] lines)
    {
        // Lines go to Game.Run one by one in order. Returning this lets calls chain.
        foreach (string line in lines) game.Run(line);
        return this;
    }

    /// <summary>
    /// Types the name Ann; the save test expects this name in the file.
    /// </summary>
    public Play Login() => Do("type ChatName Ann", "key return down", "wait 0.1", "key return up");

    /// <summary>
    /// The extra 0.04 s wait lets the scene run on after the release.
    /// </summary>
    public Play Key(string key, float seconds) => Do($"key {key} down", $"wait {seconds}", $"key {key} up", "wait 0.04");

    /// <summary>
    /// Throws if no active object has the name; GetComponent gives null if the object lacks T.
    /// </summary>
    public static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
    public static Character Soldier => Get<Character>("soldier");
    public static script2 Scri => Get<script2>("soldier");
    public static string Text(string name) => Get<Text>(name).text;
    /// <summary>
    /// Returns false for missing and inactive objects alike.
    /// </summary>
    public static bool Shown(string name) => GameObject.Find(name) != null;
}
