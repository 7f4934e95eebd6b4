using UnityEngine;

/// <summary>
/// Budget and damage at the top centre of the stage, while building and while running, and a hint
/// while the vehicle has no motor wheel.
/// </summary>
public class GameInfoUI
{
    private static GUISkin _skin;
    private GUIStyle _style;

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

    public void DoUI(int budget, int damage, bool hasMotoredWheel)
    {
        if (_style == null)
        {
            // A copy, so centring does not change the shared skin's label.
            _style = new GUIStyle(Skin.label);
            _style.alignment = TextAnchor.UpperCenter;
        }
        float ph = Screen.height / 20;
        _style.fontSize = (int)ph;

        float width = Screen.width / 2;
        float x = (Screen.width - width) / 2;

        GUI.Label(new Rect(x, ph * 0.5f, width, ph * 1.4f), "Budget: " + budget, _style);
        GUI.Label(new Rect(x, ph * 1.9f, width, ph * 1.4f), "Damage: " + damage + "%", _style);
        if (!hasMotoredWheel)
        {
            GUI.Label(new Rect(x, ph * 3.3f, width, ph * 1.4f), "Add a motor wheel to drive", _style);
        }
    }
}
