using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, with saved data in a folder of its own, and plays it through
/// the host's commands, clicking the GUI where a player would.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        Restart();
    }

    /// <summary>A new run of the program: the game manager loads the saved data again.</summary>
    protected void Restart()
    {
        typeof(GameManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        InputManager.Instance.rocket = false;
        Host.Start();
    }

    public void Dispose()
    {
        if (Directory.Exists(DataPath))
        {
            Directory.Delete(DataPath, true);
        }
    }

    protected static GameManager Game
    {
        get { return GameManager.Instance; }
    }

    protected static string Scene
    {
        get { return PlayerLoop.SceneName; }
    }

    /// <summary>The building handler of the open stage.</summary>
    protected static BuildingHandler Handler
    {
        get { return GameObject.Find("Stage").GetComponent<BuildingHandler>(); }
    }

    /// <summary>A world point at this offset from the robot.</summary>
    protected static Vector3 NearBot(float x, float y)
    {
        return GameObject.Find("Bot").transform.position + new Vector3(x, y, 0);
    }

    protected static string Do(string command)
    {
        return Host.Execute(command);
    }

    /// <summary>Whether a control showing this texture or text was drawn in the last frame.</summary>
    protected static bool Shows(string content)
    {
        return GUI.Drawn.Any(c => c.Content == content);
    }

    protected static Rect RectOf(string content)
    {
        return GUI.Drawn.First(c => c.Content == content).Rect;
    }

    /// <summary>Clicks the middle of the control showing this texture or text.</summary>
    protected static string Click(string content)
    {
        var r = RectOf(content);
        return Do("click " + (int)(r.x + r.width / 2) + " " + (int)(r.y + r.height / 2));
    }

    /// <summary>Clicks where a world point is on screen.</summary>
    protected static string Tap(Vector3 world)
    {
        var p = UnityEngine.Camera.main.WorldToScreenPoint(world);
        return Do("click " + (int)Math.Round(p.x) + " " + (int)Math.Round(UnityEngine.Screen.height - p.y));
    }

    /// <summary>From the main menu to the planet menu.</summary>
    protected static void OpenPlanetMenu()
    {
        Do("wait 1");
        Click("start");
        Do("wait 1");
    }

    /// <summary>From the main menu through the planet menu to a planet's stage menu.</summary>
    protected static void OpenStageMenu(string planet)
    {
        OpenPlanetMenu();
        Do("send PlanetMenu Open" + planet);
        Do("wait 1");
    }

    /// <summary>From the main menu, through the planet and stage menus (and help), into a stage.</summary>
    protected static void OpenStage(string planet, int stage)
    {
        OpenStageMenu(planet);
        Click(stage.ToString());
        Do("wait 1");
        if (Scene == "HelpScene")
        {
            Click("play");
            Do("wait 1");
        }
        Do("wait 1");
    }
}
