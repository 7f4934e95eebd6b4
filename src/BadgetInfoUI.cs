using UnityEngine;

/// <summary>
/// Badge icon and badge total at the top right of a menu. When the total changes, the number shown
/// counts toward it over about a second.
/// </summary>
public class BadgetInfoUI
{
    private static Texture2D _badgetTex;
    private static GUISkin _skin;

    private float _shown;
    private int _target;
    private float _speed;

    static Texture2D BadgetTex
    {
        get
        {
            if (_badgetTex == null)
            {
                _badgetTex = Resources.Load<Texture2D>("Textures/badget");
            }
            return _badgetTex;
        }
    }

    private static GUISkin Skin
    {
        get
        {
            if (_skin == null)
            {
                _skin = Resources.Load<GUISkin>("Styles/TransparentSkin");
            }
            return _skin;
        }
    }

    public BadgetInfoUI(int total)
    {
        _shown = total;
        _target = total;
    }

    /// <summary>
    /// Draws at position (the icon's top left) when given, else at the top right.
    /// </summary>
    public void DoUI(int total, float deltaTime, Vector2? position, GUIStyle style)
    {
        // A new total sets the speed that covers the whole gap in one second.
        if (total != _target)
        {
            _target = total;
            _speed = Mathf.Abs(total - _shown);
        }
        _shown = Mathf.MoveTowards(_shown, total, _speed * deltaTime);

        float ph = Screen.height / 20;
        if (style == null)
        {
            // Same size as the planet progress counters, which use this skin's label too.
            style = Skin.label;
            style.fontSize = (int)ph;
        }

        string text = Mathf.RoundToInt(_shown).ToString();
        // Icon plus text width, as PlanetProgressInfoUI measures it.
        float size = ph * 1.2f + text.Length * ph * 0.65f;
        Vector2 at = position ?? new Vector2(Screen.width - size - ph, ph * 0.5f);

        GUI.DrawTexture(new Rect(at.x, at.y, ph, ph), BadgetTex);
        GUI.Label(new Rect(at.x + ph * 1.2f, at.y - ph * 0.1f, size * 1.2f, ph * 1.4f), text, style);
    }
}
