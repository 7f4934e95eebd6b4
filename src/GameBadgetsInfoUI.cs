using UnityEngine;

/// <summary>
/// Panel with the current stage's four badges: completed, and the time, damage and budget limits
/// with the best results kept. Drawn while the badge button is held.
/// </summary>
public class GameBadgetsInfoUI
{
    private static Texture2D _badget;
    private static Texture2D _dimmedBadget;
    private static GUISkin _skin;

    private static Texture2D BadgetTexture
    {
        get
        {
            if (_badget == null)
            {
                _badget = Resources.Load<Texture2D>("Textures/completed_badge_small");
            }
            return _badget;
        }
    }

    private static Texture2D DimmedBadgetTexture
    {
        get
        {
            if (_dimmedBadget == null)
            {
                _dimmedBadget = Resources.Load<Texture2D>("Textures/uncomplete_badge_small");
            }
            return _dimmedBadget;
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

    public void DoUI()
    {
        var game = GameManager.Instance;
        var planet = game.Planet;
        var stage = game.Stage;
        int timeLimit = game.GetTimeLimit(planet, stage);
        int damageLimit = game.GetDamageLimit(planet, stage);
        int budgetLimit = game.GetBudgetLimit(planet, stage);
        int? bestTime = game.SavedData.GetBestTime(planet, stage);
        int? bestDamage = game.SavedData.GetBestDamage(planet, stage);
        int? bestBudget = game.SavedData.GetBestBudget(planet, stage);

        // Four rows of a twelfth of the screen height, centred on the screen.
        float row = Screen.height / 12;
        float width = row * 9;
        float height = row * 5;

        GUI.BeginGroup(new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height));
        GUI.color = new Color(1, 1, 1, 0.7f);
        GUI.DrawTexture(new Rect(0, 0, width, height), Texture2D.blackTexture);
        GUI.color = Color.white;

        GUI.skin = Skin;
        GUI.skin.label.fontSize = (int)(row * 0.5f);

        // A best result at or under the limit meets it; no best yet (null) does not.
        DrawBadge(0, row, game.SavedData.IsStageCompleted(planet, stage), "Completed");
        DrawBadge(1, row, bestTime <= timeLimit, "Time " + timeLimit + " s (best " + Best(bestTime) + ")");
        DrawBadge(2, row, bestDamage <= damageLimit, "Damage " + damageLimit + "% (best " + Best(bestDamage) + ")");
        DrawBadge(3, row, bestBudget <= budgetLimit, "Budget " + budgetLimit + " (best " + Best(bestBudget) + ")");
        GUI.EndGroup();
    }

    private static void DrawBadge(int index, float row, bool isMet, string text)
    {
        float y = row * 0.5f + index * row;
        GUI.DrawTexture(new Rect(row * 0.5f, y + row * 0.1f, row * 0.8f, row * 0.8f), isMet ? BadgetTexture : DimmedBadgetTexture);
        GUI.Label(new Rect(row * 1.6f, y, row * 7, row), text);
    }

    private static string Best(int? best)
    {
        return best.HasValue ? best.ToString() : "-";
    }
}
