// Stand-in for the Unity player: loads the Menu scene, drives the frame loop and lets a person play in a terminal,
// one line a tap: a button's name, "tap" for the screen, "quit" to end.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        PlayerPrefs.FilePath = args.Length > 0 ? args[0] : Path.GetFullPath("tohojinro.sav.json");
        var quit = false;
        Application.quitting += () => quit = true;
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        FrameLoop.Settle();
        Console.WriteLine(Terminal.Render());

        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "quit") break;
            if (line == "tap") Terminal.Tap();
            else if (line.Length > 0 && !Terminal.Press(line)) Console.WriteLine("No button \"" + line + "\" on screen.");
            if (!quit) Console.WriteLine(Terminal.Render());
        }
    }
}
