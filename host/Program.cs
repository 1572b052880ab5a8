using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: registers the scenes and stages, loads the first scene, then runs one typed command
/// a line until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        string scene = args.Length > 0 ? args[0] : "MainMenu";
        if (!Scenes.Names.Contains(scene))
        {
            Console.WriteLine("unknown scene " + scene + "; scenes: " + string.Join(", ", Scenes.Names));
            return 2;
        }
        SceneManager.LoadScene(scene);
        // The first frame loads the scene, the second is the scene's own first frame.
        Engine.Frame();
        Engine.Frame();
        string line;
        while (!Application.quitting && (line = Console.ReadLine()) != null)
        {
            Commands.Run(line, Console.Out);
        }
        PlayerPrefs.Save();
        return 0;
    }
}
