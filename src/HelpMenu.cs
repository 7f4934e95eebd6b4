using UnityEngine;

/// <summary>
/// Help screen of the scene "HelpScene", shown once before the first stage ever played. Its play
/// button marks the help as shown and goes on to the stage that was picked.
/// </summary>
public class HelpMenu : MonoBehaviour
{
    private static Texture2D _helpTex;
    private static Texture2D _playTex;
    private static GUISkin _ballSkin;

    private static Texture2D HelpTexture
    {
        get
        {
            if (_helpTex == null)
            {
                _helpTex = Resources.Load<Texture2D>("Textures/help");
            }
            return _helpTex;
        }
    }

    private static Texture2D PlayTexture
    {
        get
        {
            if (_playTex == null)
            {
                _playTex = Resources.Load<Texture2D>("Textures/play");
            }
            return _playTex;
        }
    }

    private static GUISkin BallSkin
    {
        get
        {
            if (_ballSkin == null)
            {
                _ballSkin = Resources.Load<GUISkin>("Styles/BallSkin");
            }
            return _ballSkin;
        }
    }

    private void Start()
    {
        Camera.main.GetComponent<FadeInOut>().FadeIn(null);
    }

    private void OnGUI()
    {
        GUI.depth = 10;
        GUI.color = Color.white;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), HelpTexture);

        // A tenth of the width, a fifth of that from the bottom right corner.
        float buttonSize = Screen.width / 10;
        float gap = buttonSize * 0.2f;

        GUI.skin = BallSkin;
        if (GUI.Button(new Rect(Screen.width - buttonSize - gap, Screen.height - buttonSize - gap, buttonSize, buttonSize), PlayTexture))
        {
            // Saved before the fade, so PlayStage goes straight to the stage instead of back here.
            GameManager.Instance.SavedData.IsHelpShown = true;
            Camera.main.GetComponent<FadeInOut>().FadeOut(() =>
            {
                GameManager.Instance.PlayStage(GameManager.Instance.Stage, this);
            });
        }
    }
}
