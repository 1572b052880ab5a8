using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh start with only the given saved values, played through the start's
/// commands; a test fails on any exception that the engine logs.
/// </summary>
public abstract class PlayTest : IDisposable
{
    static readonly List<string> s_Log = new List<string>();
    static readonly List<string> s_Exceptions = new List<string>();

    static PlayTest()
    {
        Scenes.Register();
        Console.SetError(TextWriter.Null);
        Application.logMessageReceived += (message, stackTrace, type) =>
        {
            s_Log.Add(message);
            if (type == LogType.Exception)
                s_Exceptions.Add(message + "\n" + stackTrace);
        };
    }

    protected static void Start(string scene, params (string key, int value)[] saved)
    {
        foreach (GameObject root in Engine.roots)
            UnityEngine.Object.Destroy(root);
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in saved)
            PlayerPrefs.SetInt(key, value);
        Application.quitting = false;
        s_Log.Clear();
        SceneManager.LoadScene(scene);
        Engine.Frame();
        Engine.Frame();
    }

    protected static string Run(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string command in commands)
            Commands.Run(command, output);
        return output.ToString();
    }

    /// <summary>
    /// Pull back, turn by that many steps (one a frame; a positive turn is to the right), let go.
    /// </summary>
    protected static void Launch(int turn = 0)
    {
        Run("touch 540 1200", "move 540 1400 5");
        if (turn != 0)
            Run("move " + (540 - 7 * turn) + " 1400 " + Math.Abs(turn));
        Run("up");
    }

    /// <summary>
    /// Stage 1 in three turns: north to the corner, east, then north to the end.
    /// </summary>
    protected static void DriveStageOne()
    {
        Launch();
        Run("wait 2.4");
        Launch(75);
        Run("wait 3");
        Launch(-75);
        Run("wait 4");
    }

    protected static bool Logged(string text) => s_Log.Any(l => l.Contains(text));

    /// <summary>
    /// The active object of that name, or null.
    /// </summary>
    protected static GameObject Find(string name) => Engine.roots.SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

    protected static bool Shown(string name) => Find(name) != null;
    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;
    protected static AudioSource Source(string name) => Find(name).GetComponent<AudioSource>();
    protected static T Get<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>().Single();
    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static Transform Car => GameManager.instance.car.transform;
    protected static float Heading => (Car.eulerAngles.y + 180f) % 360f - 180f;

    public void Dispose()
    {
        var exceptions = s_Exceptions.ToList();
        s_Exceptions.Clear();
        Assert.Empty(exceptions);
    }
}
