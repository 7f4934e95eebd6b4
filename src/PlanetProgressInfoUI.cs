/*
 * Draws a badge icon followed by an "earned/32" label for one planet, placed around the given x.
 * Only static cached assets are kept, so one instance can draw for any planet.
 */
using UnityEngine;

public class PlanetProgressInfoUI {

    private static Texture2D _badgetTex;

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


    static GUISkin _skin;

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

    public void DoUI(float x, float y, GameManager.PLanetType planet) {
        int badgets = GameManager.Instance.CalcBadgets(planet);
        // The denominator is fixed at 32 for every planet.
        int totalBadgets = 32;

        GUI.color = Color.white;

        GUI.skin = Skin;

        float ph = Screen.height / 20;

        // This sets the font size on the shared TransparentSkin label style, which PlanetMenu also
        // loads for its shop button.
        GUI.skin.label.fontSize = (int)ph;

        string text = badgets + "/" + totalBadgets;


        // Estimated width of the icon plus the text. At ph 96 and "12/32" this is 115.2 + 312 =
        // 427.2, so the icon starts 213.6 left of x and the label 115.2 after it.
        float size = ph * 1.2f + text.Length * ph * 0.65f;

        GUI.DrawTexture(new Rect(x - size / 2, y, ph, ph), BadgetTex);
        GUI.Label(new Rect(x - size / 2 + ph * 1.2f, y - ph * 0.1f, size * 1.2f, ph * 1.4f), text);
    }
}
