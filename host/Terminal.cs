// Stand-in for the phone's screen and touch: shows what is on screen as text and taps buttons by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Terminal
{
    /// <summary>A panel at or beyond this position on either axis is slid off screen.</summary>
    private const float OffScreen = 540;

    /// <summary>The buttons on screen by the names the user types, in hierarchy order.</summary>
    public static Dictionary<string, Button> Buttons()
    {
        var buttons = new Dictionary<string, Button>();
        var found = OnScreen().Select(g => g.GetComponent<Button>()).Where(b => b != null).ToList();
        foreach (var group in found.GroupBy(b => b.name.Replace("(Clone)", "")))
        {
            int i = 0;
            foreach (var b in group) buttons.Add(group.Count() == 1 ? group.Key : group.Key + ++i, b);
        }
        return buttons;
    }

    /// <summary>The scene's name, then what is on screen in hierarchy order: a button's name with what it holds, an image's sprite, a text.</summary>
    public static string Render()
    {
        var names = Buttons().ToDictionary(p => p.Value, p => p.Key);
        var screen = new StringBuilder("== " + SceneManager.GetActiveScene().name + " ==" + Environment.NewLine);
        var inButton = new HashSet<GameObject>();
        foreach (var g in OnScreen().Where(g => !inButton.Contains(g)))
        {
            var button = g.GetComponent<Button>();
            var parts = Parts(g);
            if (button != null)
            {
                var held = Visible(g, 0, 0).ToList();
                inButton.UnionWith(held);
                parts = new[] { "<" + names[button] + ">" }.Concat(held.SelectMany(Parts));
            }
            var line = string.Join(" ", parts);
            if (line.Length > 0) screen.AppendLine(line);
        }
        return screen.ToString();
    }

    private static IEnumerable<string> Parts(GameObject g)
    {
        var image = g.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null) yield return "[" + image.sprite.name + "]";
        var text = g.GetComponent<Text>();
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) yield return text.text.TrimEnd();
    }

    /// <summary>Taps the named button on screen, then lets the frames settle; false if there is none.</summary>
    public static bool Press(string name)
    {
        if (!Buttons().TryGetValue(name, out var button)) return false;
        button.onClick.Invoke();
        FrameLoop.Settle();
        return true;
    }

    /// <summary>Taps the screen (Talk and Description), then lets the frames settle.</summary>
    public static void Tap()
    {
        FrameLoop.Tap();
        FrameLoop.Step();
        FrameLoop.Settle();
    }

    private static IEnumerable<GameObject> OnScreen()
    {
        return SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(r => Visible(r, 0, 0));
    }

    private static IEnumerable<GameObject> Visible(GameObject g, float x, float y)
    {
        x += g.transform.localPosition.x;
        y += g.transform.localPosition.y;
        if (!g.activeSelf || Math.Abs(x) >= OffScreen || Math.Abs(y) >= OffScreen) yield break;
        yield return g;
        foreach (Transform child in g.transform)
            foreach (var v in Visible(child.gameObject, x, y)) yield return v;
    }
}
