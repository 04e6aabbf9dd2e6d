/*
 * Turns text commands into actions on the GameScene it owns, and builds a plain-text picture of
 * what is on screen. Do splits a line and dispatches it. Most actions end with Host.Frame, or
 * Host.Run for waits, after acting directly on scene objects. Show lists open popups, the level
 * map, the board grid and the bars. Describe and Tokens flatten any UI subtree into one line per
 * text-bearing object. Visibility is always judged by activeSelf or activeInHierarchy, and the map
 * is recognised as popups[0].
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's input and screen as typed commands: clicks, drags and the pointer in, and what a
/// player would see out.
/// </summary>
public class Player
{
    public const string Help = "commands: show, click NAME, level N, unlock N, scroll DY, shoot X Y, wait S, quit";
    public readonly GameScene scene;

    /// <summary>Opens the save folder, loads the scene and runs its first frames.</summary>
    public Player(string saveFolder)
    {
        // The save folder is passed to the host before the scene is built, and the scene is built
        // before any frames run.
        Host.Reset(saveFolder);
        scene = new GameScene();
        Host.Run(0.1f);
    }

    /// <summary>
    /// Words are split on spaces with empty entries dropped, and a missing argument becomes "". A
    /// blank line gives a null first word and an empty reply. A bad number makes the parse throw
    /// FormatException, and "shoot X" without Y throws IndexOutOfRangeException from words[2];
    /// Program catches both.
    /// </summary>
    public string Do(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1] : "";
        switch (words.FirstOrDefault())
        {
            case null:
                return "";
            case "show":
                return Show();
            case "click":
                // Searches the whole tree, hidden objects included, for buttons with exactly this
                // name. When names repeat, sorting true before false picks one that is active in
                // hierarchy. With no match, Press gets null and answers "no button".
                return Press(All(scene.root).Select(go => go.GetComponent<Button>())
                    .Where(b => b != null && b.gameObject.name == arg)
                    .OrderByDescending(b => b.gameObject.activeInHierarchy).FirstOrDefault(), arg);
            case "level":
            case "unlock":
                // Only buttons currently inside the map window can be clicked by level number.
                ButtonSelectLevel level = VisibleLevels().FirstOrDefault(l => l.id == int.Parse(arg));
                if (level == null)
                {
                    return $"level {arg} is not on the map now\n";
                }
                return words[0] == "level" ? Press(level.GetComponent<Button>(), "level " + arg) : Press(level.Ad.GetComponent<Button>(), "ad icon of level " + arg);
            case "scroll":
                return Scroll(Number(arg));
            case "shoot":
                return Shoot(Number(arg), Number(words[2]));
            case "wait":
                Host.Run(Number(arg));
                return "";
            default:
                return Help + "\n";
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same on every locale.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// Pre-order walk: each object comes before its children, depth first.
    /// </summary>
    public static IEnumerable<GameObject> All(GameObject go) => new[] { go }.Concat(go.Children().SelectMany(All));

    private IEnumerable<GameObject> OpenPopups() => scene.popups.Where(p => p.activeSelf);

    private bool MapOpen => scene.popups[0].activeSelf;

    /// <summary>
    /// Refuses, in this order, a missing, hidden or non-interactable button. Otherwise it invokes
    /// the listeners and runs one frame.
    /// </summary>
    private string Press(Button button, string name)
    {
        if (button == null)
        {
            return $"no button {name}\n";
        }
        if (!button.gameObject.activeInHierarchy)
        {
            return $"{name} is hidden\n";
        }
        if (!button.interactable)
        {
            return $"{name} is greyed\n";
        }
        button.onClick.Invoke();
        Host.Frame();
        return "";
    }

    /// <summary>Drags the map as a scroll view would: a positive DY moves on to higher levels.</summary>
    private string Scroll(float dy)
    {
        if (!MapOpen)
        {
            return "the map is not open\n";
        }
        RectTransform content = scene.mapContent;
        // The lowest allowed position shows the top of the content. For example, a content height
        // of 3000 against the 1760 window gives -1240, and positions are clamped to [lowest, 0].
        float lowest = -(content.sizeDelta.y - GameScene.MapViewTop);
        // Moves at most 200 per frame. For dy = 450 the steps are 200, 200 and 50, three frames in
        // all. The last step subtracts left from itself, so the loop ends at exactly 0.
        for (float left = dy; left != 0; left -= Math.Clamp(left, -200, 200))
        {
            Vector2 position = content.anchoredPosition;
            position.y = Math.Clamp(position.y - Math.Clamp(left, -200, 200), lowest, 0);
            content.anchoredPosition = position;
            Host.Frame();
        }
        return "";
    }

    /// <summary>Presses the slider, moves the pointer to a world point for a frame, releases.</summary>
    private string Shoot(float x, float y)
    {
        // Shooting is refused while any popup is open, the map included.
        if (OpenPopups().Any())
        {
            return "a popup is open\n";
        }
        scene.slider.OnPointerDown(new PointerEventData());
        // The pointer is set between press and release, with one frame run on each side so the
        // slider sees the aim before the release.
        Input.mousePosition = new Vector3(x, y);
        Host.Frame();
        scene.slider.OnPointerUp(new PointerEventData());
        Host.Frame();
        return "";
    }

    /// <summary>
    /// Empty while the map is closed. Otherwise it takes the active ButtonSelectLevel children of
    /// the map content whose world y lies in [0, MapViewTop].
    /// </summary>
    public IEnumerable<ButtonSelectLevel> VisibleLevels() => !MapOpen ? Enumerable.Empty<ButtonSelectLevel>() :
        scene.mapContent.gameObject.Children().Where(go => go.activeSelf).Select(go => go.GetComponent<ButtonSelectLevel>())
            .Where(l => l != null && l.transform.position.y >= 0 && l.transform.position.y <= GameScene.MapViewTop);

    private string Show()
    {
        StringBuilder text = new StringBuilder();
        foreach (GameObject popup in OpenPopups())
        {
            text.AppendLine("== " + popup.name + " ==");
            if (popup == scene.popups[0])
            {
                // Buttons sharing an exact world y form one line, top line first and left to
                // right. For example, level 12 with sprite passed, two active stars, no ad and the
                // right arrow active prints "[12 passed ** >]".
                foreach (var row in VisibleLevels().GroupBy(l => l.transform.position.y).OrderByDescending(r => r.Key))
                {
                    text.AppendLine("  " + string.Join(" ", row.OrderBy(l => l.transform.position.x).Select(l =>
                        $"[{l.id} {l.imageBG.sprite.name}{(l.stars.Any(s => s.activeSelf) ? " " : "")}{new string('*', l.stars.Count(s => s.activeSelf))}" +
                        $"{(l.Ad.activeSelf ? " ad" : "")} {l.narrows.FirstOrDefault(a => a.activeSelf)?.name.Substring(5)}]")));
                }
            }
            Describe(popup, text);
        }
        if (!MapOpen)
        {
            Board board = Board.Instance;
            text.AppendLine("== Level " + scene.game.currentMap + " ==");
            // Counts blocks at or above visibleRows, which the grid below does not draw.
            int waiting = board.blocks.Count(b => b.y >= board.visibleRows);
            if (waiting > 0)
            {
                text.AppendLine($"  {waiting} blocks wait above the board");
            }
            // Runs from the top visible row down to row 0. If a block sits below 0, it runs down
            // to that block's row, printing those rows as "defeat".
            for (int y = board.visibleRows - 1; y >= Math.Min(0, board.blocks.Select(b => b.y).DefaultIfEmpty(0).Min()); y--)
            {
                text.Append(y < 0 ? "  defeat " : $"  row {y}: ");
                for (int x = 0; x < board.width; x++)
                {
                    Block block = board.blocks.FirstOrDefault(b => b.x == x && b.y == y);
                    // Numbered blocks print as id:count and others as just the id, each padded to
                    // 6 characters.
                    text.Append((block == null ? "." : Board.IsNormal(block) ? $"{block.id}:{block.GetCount()}" : block.id.ToString()).PadRight(6));
                }
                text.AppendLine();
            }
            if (scene.game.ballAnchor.gameObject.activeSelf)
            {
                text.AppendLine($"  ready to aim from x = {scene.game.GetAnchorPos().x:0.00}");
            }
            Describe(scene.gameBar, text);
        }
        Describe(scene.topBar, text);
        text.AppendLine("  banner ad: " + (BannerView.AnyShowing ? "showing" : "none"));
        return text.ToString();
    }

    /// <summary>
    /// One line for each object that shows a text, button or picture, holding what its children show
    /// too; objects that show nothing leave each child its own line.
    /// </summary>
    private void Describe(GameObject go, StringBuilder text)
    {
        // The map content is skipped because Show already printed its buttons as level rows.
        if (!go.activeSelf || go == scene.mapContent.gameObject)
        {
            return;
        }
        // An object that has any of these components is printed as one line covering its whole
        // subtree.
        if (go.GetComponent<Button>() != null || go.GetComponent<Text>() != null || go.GetComponent<Image>() != null || go.GetComponent<CanvasGroup>() != null)
        {
            List<string> tokens = new List<string>();
            Tokens(go, tokens);
            text.AppendLine("  " + string.Join(" ", tokens));
            return;
        }
        foreach (GameObject child in go.Children())
        {
            Describe(child, text);
        }
    }

    private static void Tokens(GameObject go, List<string> tokens)
    {
        if (!go.activeSelf)
        {
            return;
        }
        Button button = go.GetComponent<Button>();
        Text label = go.GetComponent<Text>();
        Image image = go.GetComponent<Image>();
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        if (button != null)
        {
            // A button's own Text goes inside its brackets, and "(greyed)" follows when it is not
            // interactable.
            tokens.Add($"[{go.name}{(label != null && label.text != "" ? ": " + label.text : "")}]{(button.interactable ? "" : " (greyed)")}");
        }
        else if (label != null)
        {
            tokens.Add($"{go.name}: {label.text}");
        }
        if (image?.sprite != null)
        {
            // A partial fill is printed as a percentage: fillAmount 0.35 gives "(score progress
            // 35%)".
            tokens.Add($"({image.sprite.name}{(image.fillAmount < 1 ? $" {image.fillAmount * 100:0}%" : "")})");
        }
        if (group != null && group.alpha < 1)
        {
            tokens.Add("(dim)");
        }
        // Marks as today a CanvasGroup object whose world x equals that of a sibling named Tick.
        if (group != null && go.transform.parent.gameObject.Children().Any(c => c.name == "Tick" && c.transform.position.x == go.transform.position.x))
        {
            tokens.Add("<- today");
        }
        foreach (GameObject child in go.Children())
        {
            Tokens(child, tokens);
        }
    }
}
