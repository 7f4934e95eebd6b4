/*
 * Draws the stage-selection screen with immediate-mode GUI: a dimmed planet background, a
 * staggered grid of eight stage buttons with result badges, and back, shop and reward-video
 * buttons, plus a badge counter. Lock state and badges are read again from GameManager's saved
 * data and limits on every OnGUI call. Each navigation plays the tap sound and runs inside the
 * camera's FadeOut callback, setting TempSceneName to "stageMenu" first. Start fades in,
 * recalculates badges and starts the menu music; Escape returns to the planet menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageMenu : MonoBehaviour {

    public GUISkin CompletedSkin;
    public GUISkin DisabledSkin;
    public GUISkin OpenSkin;
    public GUISkin BallSkin;

    private AudioSource TapSound;
    private Texture2D _tex;
    private Texture2D _reward;
    private Texture2D _back;
    private Texture2D _badget;
    private Texture2D _dimmedbadget;
    private Texture2D _shop;
    /// <summary>
    /// Static, so one loaded skin is shared by every instance.
    /// </summary>
    private static GUISkin _transparentSkin;
    private BadgetInfoUI BadgetInfo;
    private AnimatedRect rewardRect;

    public Texture2D BgTexture
    {
        get
        {
            if (_tex == null)
            {
                // Unlike the lazily loaded textures below, this path depends on the planet; the
                // planet name is used as ToString returns it.
                _tex = Resources.Load<Texture2D>("Stages/BG1_" + GameManager.Instance.Planet);
            }
            return _tex;
        }
    }

    public Texture2D RewardTexture
    {
        get
        {
            if (_reward == null)
            {
                _reward = Resources.Load<Texture2D>("Textures/watch");
            }
            return _reward;
        }
    }

    public Texture2D BackTexture
    {
        get
        {
            if (_back == null)
            {
                _back = Resources.Load<Texture2D>("Textures/back");
            }
            return _back;
        }
    }

    public Texture2D BadgetTexture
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

    public Texture2D DimmedBadgetTexture
    {
        get
        {
            if (_dimmedbadget == null)
            {
                _dimmedbadget = Resources.Load<Texture2D>("Textures/uncomplete_badge_small");
            }
            return _dimmedbadget;
        }
    }

    public Texture2D ShopTexture
    {
        get
        {
            if (_shop == null)
            {
                _shop = Resources.Load<Texture2D>("Textures/shop_icon");
            }
            return _shop;
        }
    }

    private static GUISkin TransparentSkin
    {
        get
        {
            if (_transparentSkin == null)
            {
                _transparentSkin = Resources.Load<GUISkin>("Styles/TransparentSkin");
            }
            return _transparentSkin;
        }
    }

    private void OnGUI()
    {
        GUI.depth = 10;
        GUI.color = new Color(1, 1, 1, 0.6f);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), BgTexture);
        GUI.color = Color.white;
		// Screen.width / 10 is integer division before the float conversion. At 1920x1080,
		// buttonSize = 192, sizeReduction = 38.4, rowOffset = 105.6, startX = 576, startY = 295.2,
		// and the back button is min(192, 180) = 180.
		float backButtonSize = Mathf.Min (Screen.width / 10, Screen.height / 6);
        float buttonSize = Screen.width / 10;
        var sizeReduction = buttonSize * 0.2f;
        var rowOffset = buttonSize / 2 + sizeReduction / 4;
        var startX = (Screen.width - 4 * buttonSize) / 2;
        var startY = (Screen.height - 2 * buttonSize - rowOffset) / 2;

        for (var j = 0; j < 2; j++)
        {
            for (var i = 0; i < 4; i++)
            {
                // The column step is buttonSize - sizeReduction/2 (172.8 at 1920 wide), so
                // neighbours overlap horizontally. Odd columns are pushed down by rowOffset to
                // form a zig-zag. Stages 1–4 fill the top row and 5–8 the bottom row.
                var x = startX + i * (buttonSize - sizeReduction / 2);
                var y = startY + j * (buttonSize + sizeReduction / 4) + (i % 2) * rowOffset;
                var stage = j * 4 + i + 1;
                
                // A completed stage is shown as completed. Stage 1, a stage whose predecessor is
                // completed, or any stage once HasUnlockedLevels is set is open. All others are
                // drawn disabled, and their click is ignored because isEnabled stays false.
                bool isEnabled = false;
                if (GameManager.Instance.SavedData.IsStageCompleted(GameManager.Instance.Planet, stage))
                {
                    GUI.skin = CompletedSkin;
                    isEnabled = true;
                }
                else if (stage <= 1 || GameManager.Instance.SavedData.IsStageCompleted(GameManager.Instance.Planet, stage - 1) || GameManager.Instance.SavedData.HasUnlockedLevels)
                {
                    GUI.skin = OpenSkin;
                    isEnabled = true;
                }
                else
                {
                    GUI.skin = DisabledSkin;
                }

                // GetStyle hands back the skin's own style, so the 60% font size (115 for a
                // 192-pixel button) and bold are written into the skin every call.
                GUIStyle buttonStyle = GUI.skin.GetStyle("Button");
                buttonStyle.fontSize = (int)(buttonSize * 0.6f);
                buttonStyle.fontStyle = FontStyle.Bold;
                // Inside the group, rects are relative to the button's top-left corner.
                GUI.BeginGroup(new Rect(x, y, buttonSize, buttonSize));
                if (GUI.Button(new Rect(0, 0, buttonSize, buttonSize), stage.ToString(), buttonStyle) && isEnabled)
                {
                    TapSound.Play();
                    Camera.main.GetComponent<FadeInOut>().FadeOut(() =>
                    {
                        GameManager.Instance.TempSceneName = "stageMenu";
                        GameManager.Instance.PlayStage(stage, this);
                    });
                }
                // Badge icons are a fifth of the button, placed at x = btnSize/2 + k*btnSize for k
                // = 0..3 and centred vertically. At btnSize 38.4 they start at 19.2, 57.6, 96 and
                // 134.4 and end at 172.8, inside the 192-pixel button. The first icon marks
                // completion; the next three are bright when the best damage, budget and time are
                // each at or under their limits.
                var btnSize = buttonSize / 5;
                if (GameManager.Instance.SavedData.IsStageCompleted(GameManager.Instance.Planet, stage))
                {
                    GUI.DrawTexture(new Rect(btnSize / 2, buttonSize / 2 - btnSize / 2, btnSize, btnSize), BadgetTexture);
                    bool isOk = GameManager.Instance.SavedData.GetBestBudget(GameManager.Instance.Planet, stage) <=
                                GameManager.Instance.GetBudgetLimit(GameManager.Instance.Planet, stage);
                    bool isSpeedOk = GameManager.Instance.SavedData.GetBestTime(GameManager.Instance.Planet, stage) <=
                                GameManager.Instance.GetTimeLimit(GameManager.Instance.Planet, stage);
                    bool isDamageOk = GameManager.Instance.SavedData.GetBestDamage(GameManager.Instance.Planet, stage) <=
                                GameManager.Instance.GetDamageLimit(GameManager.Instance.Planet, stage);
                    GUI.DrawTexture(new Rect(btnSize/2 + btnSize, buttonSize/2 - btnSize/2, btnSize, btnSize), isDamageOk ? BadgetTexture : DimmedBadgetTexture);
                    GUI.DrawTexture(new Rect(btnSize / 2 + (btnSize * 2), buttonSize / 2 - btnSize / 2, btnSize, btnSize), isOk ? BadgetTexture : DimmedBadgetTexture);
                    GUI.DrawTexture(new Rect(btnSize / 2 + (btnSize * 3), buttonSize / 2 - btnSize / 2, btnSize, btnSize), isSpeedOk ? BadgetTexture : DimmedBadgetTexture);
                }
                GUI.EndGroup();
            }
        }

        // The back button sits at the top-left, inset by sizeReduction.
        GUI.skin = BallSkin;
        if (GUI.Button(new Rect(sizeReduction, sizeReduction, backButtonSize, backButtonSize), BackTexture))
        {
            TapSound.Play();
            Camera.main.GetComponent<FadeInOut>().FadeOut(() =>
            {
                GameManager.Instance.TempSceneName = "stageMenu";
                SceneManager.LoadScene("planetMenu");
            });
        }
        // The shop button's side is Screen.height / 5 in integer division, placed at the
        // bottom-right with the same inset.
        float shopButtonSize = Screen.height / 5;
        GUI.skin = TransparentSkin;
        if (GUI.Button(new Rect(Screen.width - shopButtonSize - sizeReduction, Screen.height - shopButtonSize - sizeReduction, shopButtonSize, shopButtonSize), ShopTexture))
        {
            TapSound.Play();
            Camera.main.GetComponent<FadeInOut>().FadeOut(() =>
            {
                GameManager.Instance.TempSceneName = "stageMenu";
                SceneManager.LoadScene("shop");
            });
        }
        // Created on the first OnGUI call with the screen size at that moment, then reused. It is
        // 1.2 times the shop button and sits at the bottom-left.
        if (rewardRect == null)
        {
            rewardRect = new AnimatedRect(sizeReduction, Screen.height - shopButtonSize * 1.2f - sizeReduction, shopButtonSize * 1.2f, shopButtonSize * 1.2f)
            {
                IsEnabled = true
            };
        }
        rewardRect.Animate(Time.deltaTime * 4);
        // The button is only drawn, and so only clickable, while saved data reports a reward video
        // as available.
        if (GameManager.Instance.SavedData.IsRewardVideoAvailable && GUI.Button(rewardRect.GetRect(), RewardTexture))
        {
            TapSound.Play();
            Camera.main.GetComponent<FadeInOut>().FadeOut(() =>
            {
                GameManager.Instance.TempSceneName = "stageMenu";
                // Music stops before the ad. The ad's callback restarts the music only if it is
                // enabled, then fades in and recalculates badges.
                MenuMusicHandler.Instance.StopMusic();
                RewardAd.ShowAd(() =>
                {
                    if (MenuMusicHandler.Instance.IsEnabled)
                    {
                        MenuMusicHandler.Instance.PlayMusic();
                    }
                    Camera.main.GetComponent<FadeInOut>().FadeIn(() => GameManager.Instance.CalcBadgets());
                }, "rewardedVideo");
            });
        }

        // Built once with the current badge total; DoUI receives the total again each call.
        if (BadgetInfo == null)
        {
            BadgetInfo = new BadgetInfoUI(GameManager.Instance.TotalBadgets);
        }
        BadgetInfo.DoUI(GameManager.Instance.TotalBadgets, Time.deltaTime, null, null);
    }
    /// <summary>
    /// Badges are recalculated before the first OnGUI draws the grid and counter.
    /// </summary>
    private void Start()
    {
        Camera.main.GetComponent<FadeInOut>().FadeIn(null);
        GameManager.Instance.CalcBadgets();
        TapSound = GetComponent<AudioSource>();
        if (MenuMusicHandler.Instance != null)
        {
            MenuMusicHandler.Instance.PlayMusic();
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Camera.main.GetComponent<FadeInOut>().FadeOut(() =>
            {
                GameManager.Instance.TempSceneName = "stageMenu";
                SceneManager.LoadScene("planetMenu");
            });
        }
    }
}
