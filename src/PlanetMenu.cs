/*
 * Runs a horizontally scrolling planet picker. Start sizes and places six planet images, two arrow
 * buttons and a row of list buttons from the screen size, then restores the selected index from a
 * SelectedLevel component. The arrow, list and set*th handlers record a start position, a start
 * time and a new index, and move(), called from Update, eases the planet row and the background
 * toward that index each frame. OnGUI draws badge totals, per-planet progress or unlock costs, and
 * the back, shop and reward-video buttons. Every scene change first calls setSelected, so the
 * index is stored where Start reads it back.
 */
using System;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class PlanetMenu : MonoBehaviour {

    private BadgetInfoUI badgetInfo;
    private PlanetProgressInfoUI marsProgress;
    private PlanetProgressInfoUI europaProgress;
    private PlanetProgressInfoUI moonProgress;
    private PlanetProgressInfoUI callistoProgress;
    private PlanetProgressInfoUI trappisProgress;

    /// <summary>
    /// Badge totals needed to unlock each planet after the Moon. The Is*Enabled properties compare
    /// GameManager's total against these, and drawUnlockText shows them on locked planets.
    /// </summary>
    private const int _badgetsToMars = 20;
    private const int _badgetsToEuropa = 45;
    private const int _badgetsToTitan = 60;
    private const int _badgetsToCallisto = 75;
    private const int _badgetsToTrappis = 85;

    private static Texture2D _badgetTex;

    /// <summary>
    /// Indexed in planet order 0..5: Moon, Mars, Europa, Titan, Callisto, Trappis, as OnGUI uses
    /// it. Start indexes this array and buttonList once for each child of planets, so planets must
    /// not have more children than this array holds.
    /// </summary>
    public GameObject[] planetObjects = new GameObject[6];
    /// <summary>
    /// Left and right arrow buttons; only the first two loop iterations in Start place them.
    /// </summary>
    public GameObject[] buttons = new GameObject[2];
    public GameObject[] buttonList = new GameObject[7];

    public Transform highlight, background, planets, planetList;
    public CanvasScaler canvasScaler;

    private float width, height;
    /// <summary>
    /// time is the eased 0..1 interpolation factor used by move(). It starts at 1, so the first
    /// move() call lerps with factor 1 and jumps straight to the restored index without animating.
    /// duration is used for a fresh move; secondDuration is used when checkMove sees a move already
    /// in progress.
    /// </summary>
    private float time = 1f, duration = 1f, secondDuration = .8f;
    private SelectedLevel slctLvl;
    private int selectedPos;
    private GUIStyle unlockStyle;

    private float canvasY;
    /// <summary>
    /// Background x values in world units. Each planet step shifts the background by 0.5.
    /// </summary>
    private float backgroundCurrentPos, backgroundTargetPos, backgroundOrigin;
    private float startTime;
    private float startPos;
    /// <summary>
    /// Target x of the planet row for each selected index, filled in Start.
    /// </summary>
    private float[] positions;
    private float currentPos;
    private float canvasYTen;
    private float HLOrigin;
    private bool isMoving, useSecond;
    private AudioSource Source;
    private AnimatedRect rewardRect;
    public GUISkin BallSkin;

    private void Awake()
    {
        // Screen size is read once here. The layout in Start depends on it and does not follow
        // later resolution changes.
        width = Screen.width;
        height = Screen.height;
    }
    // Use this for initialization
    void Start()
    {
        marsProgress = new PlanetProgressInfoUI();
        moonProgress = new PlanetProgressInfoUI();
        europaProgress = new PlanetProgressInfoUI();
        callistoProgress = new PlanetProgressInfoUI();
        trappisProgress = new PlanetProgressInfoUI();
        // Both origins are captured before the highlight is shifted for the restored index, so
        // moveHL_pos can place it absolutely later.
        backgroundOrigin = background.position.x;
        HLOrigin = highlight.position.x;
        // Needs a scene object named "Testi" with a SelectedLevel component. Its selectedLevel is
        // read below and written back by setSelected.
        slctLvl = GameObject.Find("Testi").GetComponent<SelectedLevel>();
        canvasY = height / 2;
        // Adding 10% puts the planet row slightly above mid-screen: at height 1920, 960 + 96 =
        // 1056.
        canvasYTen = canvasY + canvasY / 100 * 10;
        // Each entry is one screen width left of the previous one: positions[k] = width/2 -
        // k*width. At width 1080 this gives 540, -540, -1620, -2700, -3780, -4860.
        positions = new float[] { width / 2, -(width / 2), -(width * 1.5f), -(width * 2.5f), -(width * 3.5f), -(width * 4.5f) };
        planets.position = new Vector3(positions[0], canvasYTen, 0f);
        GameManager.Instance.CalcBadgets();
        Source = GetComponent<AudioSource>();
        badgetInfo = new BadgetInfoUI(GameManager.Instance.TotalBadgets);

        if(MenuMusicHandler.Instance != null)
        {
            MenuMusicHandler.Instance.PlayMusic();
        }

        // Each planet sits one width to the right of the previous one, so moving the row by -width
        // centres the next planet. Sizes are percentages of screen height: planets 60%, list
        // buttons 6.65% (rounded), arrows 20%.
        for (var i = 0; i < planets.childCount; i++)
        {
            planetObjects[i].transform.position = new Vector3(positions[0] + width * i, canvasYTen, 1f);
            planetObjects[i].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, height / 100 * 60);
            planetObjects[i].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height / 100 * 60);
            buttonList[i].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Round(height / 100 * 6.65f));
            buttonList[i].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Round(height / 100 * 6.65f));

            if(i < 2)
            {
                // The x offset is +45% of width for i=0 and -45% for i=1. At width 1080 the arrows
                // land at 540+486=1026 and 540-486=54, at plain half height rather than the raised
                // planet row.
                buttons[i].transform.position = new Vector2(positions[0] + ((width / 100 * 45) - (width / 100 * 45 * i * 2)), canvasY);
                buttons[i].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height / 100 * 20);
                buttons[i].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, height / 100 * 20);
            }
        }
        // The list sits at 15% of half the height, which is 7.5% of the screen height.
        planetList.position = new Vector3(positions[0], ((canvasY / 100) * 15), 0f);
        selectedPos = slctLvl.selectedLevel;
        // Matches the set*th targets (origin + 0.5 per index), so a restored index 3 puts the
        // background at origin + 1.5.
        backgroundTargetPos = backgroundOrigin + 0.5f * selectedPos;
        // The highlight moves 80 units per index from its scene position, the same spacing that
        // moveHL_left, moveHL_right and moveHL_pos use. Index 0 leaves it unchanged.
        switch (selectedPos)
        {
            case 1:
                highlight.position = new Vector3(highlight.position.x + 80, highlight.position.y, highlight.position.z);
                break;
            case 2:
                highlight.position = new Vector3(highlight.position.x + 160, highlight.position.y, highlight.position.z);
                break;
            case 3:
                highlight.position = new Vector3(highlight.position.x + 240, highlight.position.y, highlight.position.z);
                break;
            case 4:
                highlight.position = new Vector3(highlight.position.x + 320, highlight.position.y, highlight.position.z);
                break;
            case 5:
                highlight.position = new Vector3(highlight.position.x + 400, highlight.position.y, highlight.position.z);
                break;
            case 6:
                highlight.position = new Vector3(highlight.position.x + 480, highlight.position.y, highlight.position.z);
                break;
        }


    }

    /// <summary>
    /// Textures and skins below are loaded from Resources on first access and cached in their
    /// fields. The static ones are shared by all instances.
    /// </summary>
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

    private Texture2D _back;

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

    private Texture2D _shop;
    public Texture2D ShopTexture
    {
        get
        {
            if(_shop == null)
            {
                _shop = Resources.Load<Texture2D>("Textures/shop_icon");
            }
            return _shop;
        }
    }

    private Texture2D _reward;
    public Texture2D RewardTexture
    {
        get
        {
            if(_reward == null)
            {
                _reward = Resources.Load<Texture2D>("Textures/watch");
            }
            return _reward;
        }
    }

    static GUISkin _transparentSkin;
    private static GUISkin Skin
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

    /// <summary>
    /// The Moon is always open. Every other planet opens when the badge total reaches its
    /// threshold, or when saved data has HasUnlockedLevels set. For example, 44 badges opens Mars
    /// but not Europa, which needs 45.
    /// </summary>
    public bool IsMoonEnabled { get { return true; } }
    public bool IsMarsEnabled { get { return GameManager.Instance.TotalBadgets >= _badgetsToMars || GameManager.Instance.SavedData.HasUnlockedLevels; } }
    public bool IsEuropaEnabled { get { return GameManager.Instance.TotalBadgets >= _badgetsToEuropa || GameManager.Instance.SavedData.HasUnlockedLevels; } }
    public bool IsTitanEnabled { get { return GameManager.Instance.TotalBadgets >= _badgetsToTitan || GameManager.Instance.SavedData.HasUnlockedLevels; } }
    public bool IsCallistoEnabled { get { return GameManager.Instance.TotalBadgets >= _badgetsToCallisto || GameManager.Instance.SavedData.HasUnlockedLevels; } }
    public bool IsTrappisEnabled { get { return GameManager.Instance.TotalBadgets >= _badgetsToTrappis || GameManager.Instance.SavedData.HasUnlockedLevels; } }


    void OnGUI()
    {

        GUI.depth = 10;


        // The badge counter is redrawn on every OnGUI pass and is given the frame's delta time.
        badgetInfo.DoUI(GameManager.Instance.TotalBadgets, Time.deltaTime, null, null);
        if (IsMoonEnabled)
        {
            // Progress is drawn below the planet's position, offset by 18.5% of the screen height
            // and 4 units to the right.
            moonProgress.DoUI(planetObjects[0].transform.position.x + 4f, planetObjects[0].transform.position.y + Screen.height * 0.185f, GameManager.PLanetType.Moon);
        }

        // Screen.width and Screen.height are ints, so these divisions truncate. At 1080x1920 the
        // results are min(108, 320) = 108 for the button size and a 2% margin of 21.6 for
        // buttonSpaceX.
        float buttonSize = Mathf.Min(Screen.width / 10, Screen.height / 6);
        float buttonSpaceX = Screen.width / 10f * 0.2f;

        // Colours are reassigned on every OnGUI pass. A planet that becomes unlocked while the
        // screen is open goes from half alpha back to white on the next pass.
        if (IsMarsEnabled)
        {
            // PlanetProgressInfoUI keeps only static cached assets, so one instance can draw
            // several planets; the planet argument selects the data.
            moonProgress.DoUI(planetObjects[1].transform.position.x + 4f, planetObjects[1].transform.position.y + Screen.height * 0.185f, GameManager.PLanetType.Mars);
            planetObjects[1].GetComponentInChildren<Image>().color = Color.white;
        }
        else
        {
            drawUnlockText(planetObjects[1].transform.position.x, planetObjects[1].transform.position.y, _badgetsToMars);
            planetObjects[1].GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0.5f);
        }

        if (IsEuropaEnabled)
        {
            moonProgress.DoUI(planetObjects[2].transform.position.x + 4f, planetObjects[2].transform.position.y + Screen.height * 0.185f, GameManager.PLanetType.Europa);
            planetObjects[2].GetComponentInChildren<Image>().color = Color.white;
        }
        else
        {
            drawUnlockText(planetObjects[2].transform.position.x, planetObjects[2].transform.position.y, _badgetsToEuropa);
            planetObjects[2].GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0.5f);
        }

        if (IsTitanEnabled)
        {
            moonProgress.DoUI(planetObjects[3].transform.position.x + 4f, planetObjects[3].transform.position.y + Screen.height * 0.185f, GameManager.PLanetType.Titan);
            planetObjects[3].GetComponentInChildren<Image>().color = Color.white;
        }
        else
        {
            drawUnlockText(planetObjects[3].transform.position.x, planetObjects[3].transform.position.y, _badgetsToTitan);
            planetObjects[3].GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0.5f);
        }

        if (IsCallistoEnabled)
        {
            callistoProgress.DoUI(planetObjects[4].transform.position.x + 4f, planetObjects[4].transform.position.y + Screen.height * 0.185f, GameManager.PLanetType.Callisto);
            planetObjects[4].GetComponentInChildren<Image>().color = Color.white;
        }
        else
        {
            drawUnlockText(planetObjects[4].transform.position.x, planetObjects[4].transform.position.y, _badgetsToCallisto);
            planetObjects[4].GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0.5f);
        }

        if (IsTrappisEnabled)
        {
            trappisProgress.DoUI(planetObjects[5].transform.position.x + 4f, planetObjects[5].transform.position.y + Screen.height * 0.185f, GameManager.PLanetType.Trappis);
            planetObjects[5].GetComponentInChildren<Image>().color = Color.white;
        }
        else
        {
            drawUnlockText(planetObjects[5].transform.position.x, planetObjects[5].transform.position.y, _badgetsToTrappis);
            planetObjects[5].GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0.5f);
        }


        GUI.skin = BallSkin;
        GUI.color = Color.white;
        // The scene load runs inside the fade callback, after TempSceneName is set. Selection and
        // sound happen immediately on click.
        if (GUI.Button(new Rect(buttonSpaceX, buttonSpaceX, buttonSize, buttonSize), BackTexture))
        {
            setSelected();
            Source.Play();
            Camera.main.GetComponent<FadeInOut>().FadeOut(() => { 
                GameManager.Instance.TempSceneName = "planetMenu";
                SceneManager.LoadScene("menu");
            });
        }

        // Integer division again: height 1920 gives 384.
        float solidButtonSize = Screen.height / 5;

        GUI.skin = Skin;
        // The shop button sits in the bottom-right corner, inset by buttonSpaceX from both edges.
        if (GUI.Button(new Rect(Screen.width - solidButtonSize - buttonSpaceX, Screen.height - solidButtonSize - buttonSpaceX, solidButtonSize, solidButtonSize), ShopTexture))
        {
            setSelected();
            Source.Play();
            Camera.main.GetComponent<FadeInOut>().FadeOut(() => {
                GameManager.Instance.TempSceneName = "planetMenu";
                SceneManager.LoadScene("shop");
            });
        }

        // The animated rect is built lazily on the first OnGUI pass, 1.2 times the shop size, in
        // the bottom-left corner. It then animates at four times frame speed.
        if(rewardRect == null)
        {
            rewardRect = new AnimatedRect(buttonSpaceX, Screen.height - solidButtonSize * 1.2f - buttonSpaceX, solidButtonSize * 1.2f, solidButtonSize * 1.2f);
            rewardRect.IsEnabled = true;
        }

        rewardRect.Animate(Time.deltaTime * 4f);

        // Because of the short-circuit, the button is only drawn and checked when a reward video
        // is available. Music stops before the ad; afterwards it restarts only if the handler is
        // enabled, the screen fades in, and badge totals are recalculated.
        if(GameManager.Instance.SavedData.IsRewardVideoAvailable && GUI.Button(rewardRect.GetRect(), RewardTexture))
        {
            setSelected();
            Source.Play();
            Camera.main.GetComponent<FadeInOut>().FadeOut(() =>
            {
                GameManager.Instance.TempSceneName = "planetMenu";
                MenuMusicHandler.Instance.StopMusic();
                RewardAd.ShowAd(() => 
                {
                    if (MenuMusicHandler.Instance.IsEnabled)
                    {
                        MenuMusicHandler.Instance.PlayMusic();
                    }
                    Camera.main.GetComponent<FadeInOut>().FadeIn(() => {
                        GameManager.Instance.CalcBadgets();
                    });
                }, "rewardedVideo");
            });
        }
    }

    /// <summary>
    /// Lays out a group 10×tx_scale wide and 4×tx_scale tall, centred on x and starting
    /// 2.5×tx_scale above y. "UNLOCK" goes on the first row, and the badge icon and cost go on the
    /// second. At height 1920, tx_scale is 96, so the group is 960 wide.
    /// </summary>
    private void drawUnlockText(float x, float y, int num)
    {

        // The style is built once, from whichever skin is active on the first call, and then
        // reused.
        if(unlockStyle == null)
        {
            unlockStyle = new GUIStyle(GUI.skin.label);
            unlockStyle.alignment = TextAnchor.UpperCenter;
        }

        float tx_scale = Screen.height / 20;
        string text = "UNLOCK";
        float px_width = tx_scale * 10;


        GUI.BeginGroup(new Rect(x - px_width / 2, y - tx_scale * 2.5f, px_width, tx_scale * 4));

        GUI.Label(new Rect(0 , 0, px_width, tx_scale * 1.4f), text, unlockStyle);

        string numText = num.ToString();

        // Estimates the width of the icon plus the digits so the icon can be shifted left of
        // centre. For "45" this is 124.8 + 2×67.2 = 259.2, which puts the icon at 480 - 129.6 =
        // 350.4.
        float size = tx_scale * 1.3f + numText.Length * tx_scale * 0.7f;

        GUI.DrawTexture(new Rect(px_width / 2 - size / 2, tx_scale * 1.3f, tx_scale, tx_scale), BadgetTex);

        GUI.Label(new Rect(tx_scale * 1.3f, tx_scale * 1.2f, px_width - tx_scale * 1.2f, tx_scale * 1.4f), numText, unlockStyle);

        GUI.EndGroup();


    }

    void Update()
    {
        // Escape behaves like the back button but plays no sound.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            setSelected();
            Camera.main.GetComponent<FadeInOut>().FadeOut(() =>
            {
                GameManager.Instance.TempSceneName = "planetMenu";
                SceneManager.LoadScene("menu");
            });
        }


        move();
    }
    /// <summary>
    /// Each Open* handler ignores locked planets. The chosen planet is stored on GameManager inside
    /// the fade callback, just before stageMenu loads.
    /// </summary>
    public void OpenMoon()
    {
        if (IsMoonEnabled)
        {
            setSelected();
            Source.Play();
            Camera.main.GetComponent<FadeInOut>().FadeOut(() => {
                GameManager.Instance.Planet = GameManager.PLanetType.Moon;
                GameManager.Instance.TempSceneName = "planetMenu";
                SceneManager.LoadScene("stageMenu");
            });
        }
    }

    public void OpenMars()
    {
        if (IsMarsEnabled)
        {
            setSelected();
            Source.Play();
            Camera.main.GetComponent<FadeInOut>().FadeOut(() => {
                GameManager.Instance.Planet = GameManager.PLanetType.Mars;
                GameManager.Instance.TempSceneName = "planetMenu";
                SceneManager.LoadScene("stageMenu");
            });
        }
    }

    public void OpenEuropa()
    {
        if (IsEuropaEnabled)
        {
            setSelected();
            Source.Play();
            Camera.main.GetComponent<FadeInOut>().FadeOut(() => {
                GameManager.Instance.Planet = GameManager.PLanetType.Europa;
                GameManager.Instance.TempSceneName = "planetMenu";
                SceneManager.LoadScene("stageMenu");
            });
        }
    }

    public void OpenTitan()
    {
        if (IsTitanEnabled)
        {
            setSelected();
            Source.Play();
            Camera.main.GetComponent<FadeInOut>().FadeOut(() => {
                GameManager.Instance.Planet = GameManager.PLanetType.Titan;
                GameManager.Instance.TempSceneName = "planetMenu";
                SceneManager.LoadScene("stageMenu");
            });
        }
    }

    public void OpenCallisto()
    {
        if (IsCallistoEnabled)
        {
            setSelected();
            Source.Play();
            Camera.main.GetComponent<FadeInOut>().FadeOut(() => {
                GameManager.Instance.Planet = GameManager.PLanetType.Callisto;
                GameManager.Instance.TempSceneName = "planetMenu";
                SceneManager.LoadScene("stageMenu");
            });
        }
    }

    public void OpenTrappis()
    {
        if (IsTrappisEnabled)
        {
            setSelected();
            Source.Play();
            Camera.main.GetComponent<FadeInOut>().FadeOut(() => {
                GameManager.Instance.Planet = GameManager.PLanetType.Trappis;
                GameManager.Instance.TempSceneName = "planetMenu";
                SceneManager.LoadScene("stageMenu");
            });
        }
    }

    /// <summary>
    /// While time is below 0.9999, the first curve applies a sine then the smootherstep
    /// 6t⁵-15t⁴+10t³ over duration. At half the duration, sin(π/4) = 0.707 becomes about 0.846. The
    /// second curve is a clamped sine over secondDuration. Once time reaches 0.9999 it is no longer
    /// recomputed.
    /// </summary>
    public void move()
    {
        currentPos = planets.position.x;
        if (time < .9999f)
        {
            if (useSecond)
            {
                time = Mathf.Clamp01((Time.time - startTime) / secondDuration);
                time = Mathf.Sin(time * Mathf.PI * 0.5f);
            }
            else
            {
                time = (Time.time - startTime) / duration;
                time = Mathf.Sin(time * Mathf.PI * 0.5f);
                time = time * time * time * (time * (6f * time - 15f) + 10f);
            }
        }
        // The row lerps from startPos, captured by setMove, rather than from its current x, and
        // only while it is more than 0.2 units from the target.
        if (Mathf.Abs(currentPos - positions[selectedPos]) > 0.2f)
        {
            if (!isMoving)
            {
                isMoving = true;
            }
            planets.position = Vector3.Lerp(new Vector3(startPos, canvasYTen, 0f), new Vector3(positions[selectedPos], canvasYTen, 0f), time);
            background.position = Vector3.Lerp(new Vector3(backgroundCurrentPos, 0, 0f), new Vector3(backgroundTargetPos, 0, 0f), time);
        }
        else
        {
            // Arriving clears useSecond, so the next move uses the slower first curve unless
            // checkMove switches it again.
            if (isMoving)
            {
                isMoving = false;
                useSecond = false;
            }
        }
    }

    /// <summary>
    /// The order matters. setMove captures the start x and resets time before the index changes.
    /// setBackground captures the background x, then sets the target 0.5 further. checkMove
    /// switches to the short curve if the previous move has not finished.
    /// </summary>
    public void moveRight()
    {
        if (selectedPos < 5)
        {
            setMove();
            selectedPos++;
            moveHL_right();
            setBackground(() => {
                backgroundTargetPos = backgroundCurrentPos + 0.5f;
            });
            checkMove();
        }
    }

    /// <summary>
    /// Mirror of moveRight, bounded at index 0, with the background target 0.5 lower.
    /// </summary>
    public void moveLeft()
    {
        if (selectedPos > 0)
        {
            setMove();
            selectedPos--;
            moveHL_left();
            setBackground(() => {
                backgroundTargetPos = backgroundCurrentPos - 0.5f;
            });
            checkMove();
        }

    }
    /// <summary>
    /// Stores the index in SelectedLevel so Start can restore it. Every scene change in this class
    /// calls this first.
    /// </summary>
    private void setSelected()
    {
        slctLvl.selectedLevel = selectedPos;
    }
    /// <summary>
    /// isMoving reflects the last move() call, so this only fires when a new move starts before the
    /// previous one has arrived.
    /// </summary>
    private void checkMove()
    {
        if (isMoving)
        {
            useSecond = true;
        }
    }

    /// <summary>
    /// setBackgroundLeft's +0.5 target is overwritten by each caller's later setBackground action.
    /// </summary>
    private void setMove()
    {
        startPos = planets.position.x;
        startTime = Time.time;
        time = 0;
        setBackgroundLeft();
    }

    /// <summary>
    /// With no action, only the start x is refreshed and the existing target is kept.
    /// </summary>
    private void setBackground(Action action = null)
    {
        backgroundCurrentPos = background.position.x;

        if(action != null)
        {
            action();
        }
    }

    private void setBackgroundLeft()
    {
        backgroundCurrentPos = background.position.x;
        backgroundTargetPos = backgroundCurrentPos + 0.5f;
    }

    /// <summary>
    /// A relative 80-unit step; it stays in line only if every highlight change uses the same
    /// spacing.
    /// </summary>
    private void moveHL_left()
    {
        highlight.position = new Vector3(highlight.position.x - 80, highlight.position.y, highlight.position.z);
    }
    private void moveHL_right()
    {
        highlight.position = new Vector3(highlight.position.x + 80, highlight.position.y, highlight.position.z);
    }

    /// <summary>
    /// Absolute placement from HLOrigin, so index 3 lands at HLOrigin + 240 regardless of earlier
    /// steps. Any other value leaves the highlight unchanged.
    /// </summary>
    private void moveHL_pos(int i)
    {
        switch (i)
        {
            case 0:
                highlight.position = new Vector3(HLOrigin, highlight.position.y, highlight.position.z);
                break;
            case 1:
                highlight.position = new Vector3(HLOrigin + 80, highlight.position.y, highlight.position.z);
                break;
            case 2:
                highlight.position = new Vector3(HLOrigin + 160, highlight.position.y, highlight.position.z);
                break;
            case 3:
                highlight.position = new Vector3(HLOrigin + 240, highlight.position.y, highlight.position.z);
                break;
            case 4:
                highlight.position = new Vector3(HLOrigin + 320, highlight.position.y, highlight.position.z);
                break;
            case 5:
                highlight.position = new Vector3(HLOrigin + 400, highlight.position.y, highlight.position.z);
                break;
            case 6:
                highlight.position = new Vector3(HLOrigin + 480, highlight.position.y, highlight.position.z);
                break;
        }
    }

    /// <summary>
    /// The set*th handlers jump straight to index k with the background target at origin + 0.5k, so
    /// their targets do not depend on where the row or background currently are.
    /// </summary>
    public void set1th()
    {
        setMove();
        selectedPos = 0;
        moveHL_pos(0);
        setBackground(() => {
            backgroundTargetPos = backgroundOrigin;
        });
        checkMove();
    }

    public void set2th()
    {
        setMove();
        selectedPos = 1;
        moveHL_pos(1);
        setBackground(() => {
            backgroundTargetPos = backgroundOrigin + 0.5f;
        });
        checkMove();
    }

    public void set3th()
    {
        setMove();
        selectedPos = 2;
        moveHL_pos(2);
        setBackground(() => {
                backgroundTargetPos = backgroundOrigin + 1f;
        });
        checkMove();
    }

    public void set4th()
    {
        setMove();
        selectedPos = 3;
        moveHL_pos(3);
        setBackground(() => {
            backgroundTargetPos = backgroundOrigin + 1.5f;
        });
        checkMove();
    }

    public void set5th()
    {
        setMove();
        selectedPos = 4;
        moveHL_pos(4);
        setBackground(() => {
            backgroundTargetPos = backgroundOrigin + 2f;
        });
        checkMove();
    }

    public void set6th()
    {
        setMove();
        selectedPos = 5;
        moveHL_pos(5);
        setBackground(() => {
            backgroundTargetPos = backgroundOrigin + 2.5f;
        });
        checkMove();
    }
}
