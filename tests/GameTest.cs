using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as example/ does, in a save folder of the test's own, and drives it with the
/// same typed commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string save = Path.Combine(Path.GetTempPath(), "brick-test-" + Guid.NewGuid().ToString("N"));
    protected Player player;

    protected GManager Game => player.scene.game;
    protected PlayerInfo Info => Game.playerInfo;
    protected Board Board => Board.Instance;

    /// <summary>Starts with these saved PlayerPrefs (a returning player unless said otherwise).</summary>
    protected void Start(Dictionary<string, string> prefs = null)
    {
        Directory.CreateDirectory(save);
        prefs ??= Prefs();
        File.WriteAllText(Path.Combine(save, "playerprefs.json"), JsonSerializer.Serialize(prefs));
        Relaunch();
    }

    /// <summary>Quits and starts again on the same save folder.</summary>
    protected void Relaunch()
    {
        // The store controller is static in Purchaser, as it lives across scene loads in a game.
        typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        player = new Player(save);
    }

    /// <summary>A returning player's saved data, with these keys added.</summary>
    protected static Dictionary<string, string> Prefs(params string[] pairs) =>
        Enumerable.Range(0, pairs.Length / 2).ToDictionary(i => pairs[2 * i], i => pairs[2 * i + 1])
            .Concat(new Dictionary<string, string> { ["key_first_open"] = "1", ["key_daily_gift"] = DateTime.Now.Day.ToString() })
            .GroupBy(p => p.Key).ToDictionary(g => g.Key, g => g.First().Value);

    protected string Do(params string[] commands) => string.Concat(commands.Select(c => player.Do(c)));

    protected bool Open(PopupName popup) => player.scene.popups.Find(p => p.name == popup.ToString()).activeSelf;

    protected Block At(int x, int y) => Board.blocks.Find(b => b.x == x && b.y == y);

    /// <summary>Lays out the board with these rows, top first, the last one at row 5.</summary>
    protected void Lay(params string[] rows) => Board.Setup(rows);

    /// <summary>What the stand-ins print while the action runs (ads shown, store logs).</summary>
    protected static string Printed(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter text = new StringWriter();
        Console.SetOut(text);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return text.ToString();
    }

    public void Dispose()
    {
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Directory.Delete(save, true);
    }
}
