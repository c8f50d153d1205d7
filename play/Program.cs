using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part for the game's scripts. It reads one command a line and
/// prints what the screen shows after each (see README.md).
/// </summary>
public static class Host
{
    public static void Main()
    {
        Console.WriteLine(Start());
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine(Run(line));
        }
    }

    /// <summary>
    /// Opens the menu, scene 0, and runs its first frame.
    /// </summary>
    public static string Start()
    {
        SceneManager.builders[0] = Scenes.Menu;
        SceneManager.builders[1] = Scenes.Maze;
        if (SceneLoader.instance != null)
        {
            UnityEngine.Object.DestroyImmediate(SceneLoader.instance.gameObject);
        }
        Application.quitRequested = false;
        SceneManager.LoadScene(0);
        return Run("1");
    }

    public static string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int Count(int at) => words.Length > at ? int.Parse(words[at]) : 1;
        float Number(int at) => float.Parse(words[at], CultureInfo.InvariantCulture);
        try
        {
            switch (words[0])
            {
                case "key":
                    var key = Enum.Parse<KeyCode>(words[1]);
                    Input.held.Add(key);
                    Input.down.Add(key);
                    Frames(Count(2));
                    Input.held.Remove(key);
                    break;
                case "mouse":
                    Input.mouse = new Vector2(Number(1), Number(2));
                    Frames(Count(3));
                    Input.mouse = Vector2.zero;
                    break;
                case "click":
                    // A click takes a player a tenth of a second; the button fires as it is let go.
                    Frames(5);
                    var button = GameObject.Find(words[1])?.GetComponent<Button>();
                    if (button == null)
                        return "no button " + words[1] + " on the screen";
                    button.onClick.Invoke();
                    break;
                case "slide":
                    var slider = GameObject.Find(words[1] == "sens" ? "Sens" : "Volume")?.GetComponent<Slider>();
                    if (slider == null)
                        return "no slider " + words[1] + " on the screen";
                    slider.value = Number(2);
                    break;
                case "where":
                    return Where();
                default:
                    Frames(int.Parse(words[0]));
                    break;
            }
        }
        catch (Exception e) when (e is FormatException or ArgumentException or IndexOutOfRangeException)
        {
            return "commands: N, key NAME [N], mouse DX DY [N], click NAME, slide sens|volume V, where, quit";
        }
        return Status();
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count && !Application.quitRequested; i++)
        {
            PlayerLoop.Frame();
        }
    }

    public static string Status()
    {
        var status = $"scene {SceneManager.GetActiveScene().buildIndex} | {Stats.instance?.gameState}";
        if (Player.instance != null)
        {
            status += $" | player {Player.instance.transform.position} emitters {Player.instance.emmiters} lidar {(Player.instance.lidar_ps.emission.enabled ? "on" : "off")}";
        }
        var open = Scenes.panels.Where(p => p != null && p.activeInHierarchy).Select(p => p.name);
        var stack = UILayer.instance?.layers.Select(l => l.name) ?? Enumerable.Empty<string>();
        return status + $" | panels [{string.Join(" ", open)}] stack [{string.Join(" ", stack)}]"
            + $" | volume {AudioListener.volume:0.00}{(AudioListener.pause ? " paused" : "")} | cursor {Cursor.lockState}"
            + $" | sens {Data.globalSensetivity:0.00} | sound {AudioSource.lastPlayed ?? "-"}";
    }

    static string Where()
    {
        var lines = UnityEngine.Object.FindObjectsOfType<Finish>().Select(f => $"exit {f.transform.position}")
            .Concat(UnityEngine.Object.FindObjectsOfType<EmmiterPickUp>().Select(e => $"emitter {e.transform.position}"))
            .Concat(UnityEngine.Object.FindObjectsOfType<Emmiter>().Select(e => $"thrown emitter {e.transform.position}"))
            .Concat(UnityEngine.Object.FindObjectsOfType<Bot>().Select(b => $"creature {b.transform.position} {b.state}"));
        return string.Join(Environment.NewLine, lines);
    }
}
