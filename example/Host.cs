using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: loads the first scene, runs frames of 1/60 s and turns typed commands into
/// pointer, key and physics events. After each command it shows the screen as text.
/// </summary>
public static class Host
{
    public const float FrameTime = 1f / 60;

    public static void Start()
    {
        PlayerLoop.Reset();
        Scenes.Register();
        SceneManager.LoadScene("menu");
        PlayerLoop.Frame(FrameTime);
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count && !PlayerLoop.QuitRequested; i++)
        {
            PlayerLoop.Frame(FrameTime);
        }
    }

    private static void Point(string x, string y)
    {
        // GUI pixels are from the top left, the pointer from the bottom left.
        Input.mousePosition = new Vector3(float.Parse(x, CultureInfo.InvariantCulture), UnityEngine.Screen.height - float.Parse(y, CultureInfo.InvariantCulture), 0);
    }

    /// <summary>Runs one command and returns the screen after it.</summary>
    public static string Execute(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "click":
                Point(words[1], words[2]);
                Input.SetMouseButton(true);
                Frames(1);
                Input.SetMouseButton(false);
                Frames(1);
                break;
            case "press":
                Point(words[1], words[2]);
                Input.SetMouseButton(true);
                Frames(1);
                break;
            case "move":
                Point(words[1], words[2]);
                Frames(1);
                break;
            case "release":
                Input.SetMouseButton(false);
                Frames(1);
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                Frames(1);
                break;
            case "wait":
                Frames((int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime));
                break;
            case "send":
                var error = Send(words[1], words[2], words.Length > 3 ? words[3] : null);
                if (error != null)
                {
                    return error + "\n";
                }
                Frames(1);
                break;
            case "quit":
                Application.Quit();
                return string.Empty;
            default:
                return "commands: click X Y, press X Y, move X Y, release, key escape, wait SECONDS, send OBJECT MEMBER [VALUE], quit\n";
        }
        return Show();
    }

    /// <summary>
    /// Calls what a scene's UI button or the physics engine would call on an object's components:
    /// a method or a property setter by name, with a number, true/false or another object's name.
    /// </summary>
    private static string Send(string objectName, string member, string value)
    {
        var target = GameObject.Find(objectName);
        if (target == null)
        {
            return "no object " + objectName;
        }
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (var component in target.GetComponents<Component>())
        {
            var type = component.GetType();
            var method = type.GetMethods(flags).FirstOrDefault(m => m.Name == member && m.GetParameters().Length == (value == null ? 0 : 1));
            if (method != null)
            {
                method.Invoke(component, value == null ? null : new[] { Convert(value, method.GetParameters()[0].ParameterType) });
                return null;
            }
            var property = type.GetProperty(member, flags);
            if (property != null && property.CanWrite && value != null)
            {
                property.SetValue(component, Convert(value, property.PropertyType));
                return null;
            }
        }
        return "no member " + member + " on " + objectName;
    }

    private static object Convert(string value, Type type)
    {
        if (type == typeof(bool))
        {
            return bool.Parse(value);
        }
        if (type == typeof(Vector2))
        {
            return new Vector2(float.Parse(value, CultureInfo.InvariantCulture), 0);
        }
        if (type.IsPrimitive)
        {
            return System.Convert.ChangeType(float.Parse(value, CultureInfo.InvariantCulture), type);
        }
        var other = GameObject.Find(value);
        if (type == typeof(GameObject))
        {
            return other;
        }
        if (type == typeof(Collision2D))
        {
            return new Collision2D(other, new Vector2(5, 0));
        }
        return typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(type).Invoke(other, null);
    }

    /// <summary>The scene, each GUI control drawn in the last frame and each sprite shown.</summary>
    public static string Show()
    {
        var text = new StringBuilder("scene " + PlayerLoop.SceneName + "\n");
        foreach (var control in GUI.Drawn.OrderByDescending(c => c.Depth))
        {
            // A button shows the skin it is drawn with: a stage menu's skins tell open and locked stages apart.
            var skin = control.Kind.EndsWith("Button") ? " [" + control.Skin + "]" : string.Empty;
            text.AppendLine("  " + control.Kind + " " + Format(control.Rect) + " " + control.Content + skin);
        }
        var camera = UnityEngine.Camera.main;
        foreach (var renderer in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.enabled && r.sprite != null))
        {
            var min = camera.WorldToScreenPoint(renderer.bounds.min);
            var max = camera.WorldToScreenPoint(renderer.bounds.max);
            text.AppendLine("  Sprite " + Format(new Rect(min.x, UnityEngine.Screen.height - max.y, max.x - min.x, max.y - min.y)) + " " + renderer.sprite.name);
        }
        foreach (var image in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.enabled && i.sprite != null))
        {
            // A screen-space canvas places UI in pixels from the bottom left, centred on the position.
            var p = image.transform.position;
            var size = ((RectTransform)image.transform).sizeDelta;
            text.AppendLine("  Image " + Format(new Rect(p.x - size.x / 2, UnityEngine.Screen.height - p.y - size.y / 2, size.x, size.y)) + " " + image.sprite.name);
        }
        return text.ToString();
    }

    private static string Format(Rect r)
    {
        return string.Join(" ", new[] { r.x, r.y, r.width, r.height }.Select(v => Math.Round(v).ToString(CultureInfo.InvariantCulture)));
    }
}
