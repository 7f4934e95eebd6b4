/*
 * Draws the shop with immediate-mode GUI on every OnGUI pass: three purchase buttons with prices,
 * a back button and a message line. Clicks go to the Purchaser on the same GameObject. The busy
 * flag blocks further clicks until the Purchaser raises PurchaseFinished, whose message is then
 * shown below the buttons. Buttons are dimmed and ignored once the saved data shows that product
 * already applied.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShopMenu : MonoBehaviour
{

    public GUISkin BallSkin;
    public GUISkin Skin;

    AudioSource TapSource;
    public Texture2D RemoveAdsTex;
    public Texture2D BuyCoinsTex;
    public Texture2D UnlockAllLevels;
    public Texture2D BgTexture;
    public Texture2D RestorePurchases;
    public Texture2D BackTexture;
    string ErrorNote = string.Empty;
    /// <summary>
    /// Set on any purchase click and cleared only by PurchaseFinished, so this screen starts at
    /// most one purchase at a time.
    /// </summary>
    bool busy = false;

    void OnGUI()
    {

        GUI.depth = 10;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), BgTexture);


        // Layout scales with screen height. At 1080 px, minXY is 216 and gap is 43.2, so the
        // centered group is 734.4 wide and 324 high. The buttons sit at x 0, 259.2 and 518.4, with
        // their price labels 216 below.
        float minXY = Screen.height / 5;
        float gap = minXY * 0.2f;
        GUI.BeginGroup(new Rect(Screen.width / 2 - minXY * 1.5f - gap, Screen.height / 2 - minXY / 2, minXY * 3 + gap * 2, minXY * 1.5f));
        {
            GUI.skin = Skin;

            Skin.label.fontSize = (int)(minXY * 0.3f);
            Skin.label.alignment = TextAnchor.MiddleCenter;
            ///////////////:::::: 1st Button --> Buy No Ads

            Skin.button.normal.background = RemoveAdsTex;
            Skin.button.hover.background = RemoveAdsTex;
            Skin.button.active.background = RemoveAdsTex;


            // GUI.color only dims the button, and GUI.Button still reports clicks, so each if
            // statement repeats the busy and saved-data checks to ignore them.
            GUI.color = busy || GameManager.Instance.SavedData.HasRemovedAds ? new Color(1, 1, 1, .4f) : Color.white;

            string removePrice = GetComponent<Purchaser>().GetAdsPrice();
            if (GUI.Button(new Rect(0, 0, minXY, minXY), string.Empty) && !busy && !GameManager.Instance.SavedData.HasRemovedAds)
            {
                TapSource.Play();
                busy = true;
                ErrorNote = string.Empty;
                GetComponent<Purchaser>().RemoveAds();
            }
            GUI.Label(new Rect(0, minXY, minXY, minXY * .5f), removePrice);


            ///////////////:::::: 2nd Button --> Coin

            Skin.button.normal.background = BuyCoinsTex;
            Skin.button.hover.background = BuyCoinsTex;
            Skin.button.active.background = BuyCoinsTex;

            // The coin pack counts as used once any purchased coins were added or the levels were
            // unlocked.
            GUI.color = busy || GameManager.Instance.SavedData.HasUnlockedLevels || GameManager.Instance.SavedData.AddedCoins > 0 ? new Color(1, 1, 1, .4f) : Color.white;
            if (GUI.Button(new Rect(minXY + gap, 0, minXY, minXY), string.Empty) && !busy && !GameManager.Instance.SavedData.HasUnlockedLevels && GameManager.Instance.SavedData.AddedCoins == 0)
            {
                TapSource.Play();
                busy = true;
                ErrorNote = string.Empty;
                GetComponent<Purchaser>().BuyCoins();
            }
            GUI.Label(new Rect(minXY + gap, minXY, minXY, minXY * .5f), GetComponent<Purchaser>().GetCoinsPrice());
            /////////////// 3rd Button --> Unlocked Levels

            Skin.button.normal.background = UnlockAllLevels;
            Skin.button.hover.background = UnlockAllLevels;
            Skin.button.active.background = UnlockAllLevels;

            GUI.color = busy || GameManager.Instance.SavedData.HasUnlockedLevels ? new Color(1, 1, 1, .4f) : Color.white;
            if (GUI.Button(new Rect(minXY * 2 + gap * 2, 0, minXY, minXY), string.Empty) && !busy && !GameManager.Instance.SavedData.HasUnlockedLevels)
            {
                TapSource.Play();
                busy = true;
                ErrorNote = string.Empty;
                GetComponent<Purchaser>().UnlockAllLevels();
            }
            GUI.Label(new Rect(minXY * 2 + gap * 2, minXY, minXY, minXY * .5f), GetComponent<Purchaser>().GetUnlockPrice());
        }
        GUI.EndGroup();
        ////////////::::::::::::::: 4th Button --> Back Button
        float size = Mathf.Min((Screen.width / 10), Screen.height / 6);
        gap = Screen.width / 10f * 0.2f;

        GUI.skin = BallSkin;

        GUI.color = Color.white;
        if (GUI.Button(new Rect(gap, gap, size, size), BackTexture))
        {
            TapSource.Play();
            // The scene loads only after the fade-out finishes, and TempSceneName is read from
            // GameManager at that moment.
            Camera.main.GetComponent<FadeInOut>().FadeOut(() =>
            {
                SceneManager.LoadScene(GameManager.Instance.TempSceneName);
            });
        }
        //// Error Message
        GUI.skin = Skin;
        Skin.label.fontSize = Screen.height / 20;
        Skin.label.alignment = TextAnchor.UpperCenter;

        GUI.color = Color.white;
        GUI.Label(new Rect(Screen.width / 20, Screen.height / 2 + minXY, Screen.width * 0.9f, Screen.height / 2 - minXY / 2), ErrorNote);
    }


    // Use this for initialization
    void Start()
    {

        Camera.main.GetComponent<FadeInOut>().FadeIn(null);
        // Subscribing here is what clears busy after each purchase attempt.
        GetComponent<Purchaser>().PurchaseFinished += PurchaseFinished;

        TapSource = GetComponent<AudioSource>();

    }

    void PurchaseFinished(bool success, string message)
    {
        // Both outcomes show the message and re-enable the buttons.
        busy = false;
        if (success)
        {
            ErrorNote = message;
        }
        else
        {
            ErrorNote = message;
        }
    }

    // Update is called once per frame
    void Update()
    {




    }

}
