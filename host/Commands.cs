/*
 * Turns one typed line into engine frames. The first word picks the command and the later words
 * give its numbers or a name. Each command runs one or more Engine.Frame calls carrying the finger
 * and key it implies. The finger is kept in two static fields between lines, so touch, move and up
 * can span several commands. While the finger is down, every frame in between (including those run
 * by key, wait and tap) reports it as Stationary. show runs no frame and only prints the tree. Bad
 * numbers, missing words and unknown key names are reported instead of thrown.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using ProBuilder2.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The player's typed commands: a finger, keys, button taps, time passing, and a look at the
/// screen.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Shared by all commands: touch sets both, move changes only the position, up clears the flag
    /// but keeps the position for the next move.
    /// </summary>
    static bool s_FingerDown;
    static Vector2 s_Finger;

    public static void Run(string line, TextWriter output)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        // Parses the word at that index with the invariant culture, so "0.5" works whatever the
        // machine's locale. A missing word gives the fallback; a non-number throws
        // FormatException, which the catch below reports.
        float Number(int index, float fallback) => words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : fallback;
        try
        {
            switch (words[0])
            {
                case "tap":
                    Tap(string.Join(" ", words.Skip(1)), output);
                    break;
                case "touch":
                    s_FingerDown = true;
                    s_Finger = new Vector2(Number(1, 0), Number(2, 0));
                    Engine.Frame(new Touch { phase = TouchPhase.Began, position = s_Finger });
                    break;
                case "move":
                    Vector2 from = s_Finger, to = new Vector2(Number(1, 0), Number(2, 0));
                    // Moves in equal steps from the last finger position. For example, from (0,0),
                    // "move 100 200 4" sends frames at (25,50), (50,100), (75,150) and (100,200).
                    // A count below 1 becomes 1, so the last frame always lands on the target.
                    int steps = Math.Max(1, (int)Number(3, 1));
                    for (int i = 1; i <= steps; i++)
                    {
                        s_Finger = new Vector2(from.x + (to.x - from.x) * i / steps, from.y + (to.y - from.y) * i / steps);
                        Engine.Frame(new Touch { phase = TouchPhase.Moved, position = s_Finger });
                    }
                    break;
                case "up":
                    s_FingerDown = false;
                    Engine.Frame(new Touch { phase = TouchPhase.Ended, position = s_Finger });
                    break;
                case "key":
                    // A missing name throws IndexOutOfRangeException and an unknown one throws
                    // ArgumentException, and both end as "cannot read". After the key is held for
                    // the given time, one frame without it lets a key-up be seen.
                    KeyCode key = Enum.Parse<KeyCode>(words[1]);
                    for (int i = 0; i < Frames(Number(2, 0)); i++)
                        Engine.Frame(Finger(), key);
                    Engine.Frame(Finger());
                    break;
                case "wait":
                    for (int i = 0; i < Frames(Number(1, 0)); i++)
                        Engine.Frame(Finger());
                    break;
                case "show":
                    Show(output);
                    break;
                default:
                    output.WriteLine("unknown command: " + line);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            output.WriteLine("cannot read: " + line);
        }
    }

    /// <summary>
    /// Converts seconds to 60-per-second frames, rounded, with a minimum of one. For example, 0.5
    /// gives 30, and both 0 and 0.001 give 1, so "wait" with no number still advances a frame.
    /// </summary>
    static int Frames(float seconds) => Math.Max(1, (int)Math.Round(seconds * 60));

    /// <summary>
    /// A finger that stays down gives Stationary while frames run.
    /// </summary>
    static Touch? Finger() => s_FingerDown ? new Touch { phase = TouchPhase.Stationary, position = s_Finger } : null;

    static void Tap(string name, TextWriter output)
    {
        // The button is looked up inside the frame, at the point where a tap is handled, so it
        // sees the objects as they are in that frame. Only buttons on active objects are found,
        // and when names repeat the first in creation order wins.
        Engine.Frame(Finger(), tap: () =>
        {
            Button button = Engine.roots.SelectMany(r => r.GetComponentsInChildren<Button>()).FirstOrDefault(b => b.gameObject.name == name);
            if (button == null)
                output.WriteLine("no button " + name + " on the screen");
            else if (!button.interactable)
                output.WriteLine(name + " cannot be tapped");
            else
            {
                try
                {
                    button.onClick.Invoke();
                }
                catch (Exception e)
                {
                    // An exception from a click listener is logged and the frame carries on.
                    Debug.LogException(e);
                }
            }
        });
    }

    /// <summary>
    /// The active scene, then each active object by depth with what it shows.
    /// </summary>
    static void Show(TextWriter output)
    {
        output.WriteLine("scene " + SceneManager.GetActiveScene().name);
        foreach (GameObject root in Engine.roots)
            Show(root.transform, 0, output);
    }

    static void Show(Transform t, int depth, TextWriter output)
    {
        GameObject go = t.gameObject;
        // An inactive object hides its whole subtree, so none of its children are printed.
        if (!go.activeInHierarchy)
            return;
        // Indents two spaces per level of depth.
        string line = new string(' ', depth * 2) + go.name;
        if (go.GetComponent<Text>() is Text text)
            line += " \"" + text.text + "\"";
        if (go.GetComponent<Image>() is Image image)
            line += " fill " + image.fillAmount.ToString("F2", CultureInfo.InvariantCulture);
        if (go.GetComponent<Button>() is Button button)
            line += button.interactable ? " [button]" : " [button, cannot be tapped]";
        if (go.GetComponent<AudioSource>() is AudioSource audio)
        {
            if (audio.isPlaying)
                line += " playing " + audio.playingName + (audio.pitch != 1f ? " pitch " + audio.pitch.ToString("F2", CultureInfo.InvariantCulture) : "");
            if (audio.mute)
                line += " muted";
        }
        if (t.position != Vector3.zero)
            line += " at " + t.position;
        Vector3 angles = t.rotation.eulerAngles;
        // eulerAngles gives values from 0 to 360, so the code accepts closeness to either end. A
        // tilt within 0.05 degrees on x and z counts as flat, and only the heading is printed. A
        // heading of 359.6 rounds to 360, and % 360 turns that into 0, so no heading is shown.
        bool flat = Math.Min(angles.x, 360 - angles.x) < 0.05f && Math.Min(angles.z, 360 - angles.z) < 0.05f;
        int heading = (int)Math.Round(angles.y) % 360;
        if (!flat)
            line += " turned " + angles;
        else if (heading != 0)
            line += " heading " + heading;
        if (go.GetComponent<pb_Object>() is pb_Object pb)
            line += " coloured faces: " + string.Join(", ", Enumerable.Range(0, pb.faces.Length).Where(i => pb.colors[pb.faces[i].distinctIndices[0]] != Color.white));
        output.WriteLine(line);
        foreach (Transform child in t)
            Show(child, depth + 1, output);
    }
}
