/*
 * Draws the main menu on every GUI pass with immediate-mode buttons over a full-screen background,
 * and bobs a picture up and down in Update. Start must run first, because it sets the picture size
 * and base position that OnGUI and Update both read. Most navigation buttons fade the main camera
 * out and run their action (quit, load a scene, open a store page) in the fade callback, while the
 * music toggle acts at once.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
	public GUISkin MenuSkin;
	public Texture2D BgTexture;
	public Texture2D BotTexture;
	public Texture2D NoteTexture;
	public Texture2D StartTexture;
	public Texture2D RateUsTexture;
	public Texture2D TryRoverGoTexture;
	public Texture2D LogoTexture;
	public Texture2D TitleTexture;
	public Texture2D QuitTexture;
	public Texture2D ShopTexture;
	public GUISkin TransparentSkin;
	public GUISkin WhiteSkin;
	public GUISkin BallSkin;

	private float botPosition;
	private float animatedBotPosition;
	private float botH;
	private float animateTimer=0;

	private AudioSource TapSource;

	private GUIStyle roverGoStyle;

	void OnGUI() {
		// draw background
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), BgTexture);

		GUI.color = Color.white;

		GUI.DrawTexture(new Rect(Screen.width*.2f, Screen.height*.1f, Screen.width*.6f, 0.157f*Screen.width*.6f), TitleTexture);

		// Width keeps a fixed proportion to the height set in Start; for example, botH 720 gives
		// botW about 1172.6.
		float botW = 500/307f*botH;
		// Dividing by 1.5 puts two thirds of the picture left of the screen's midline.
		GUI.DrawTexture(new Rect(Screen.width/2 - botW/1.5f, animatedBotPosition, botW, botH), BotTexture);

		GUI.skin = BallSkin;

		// The square is one tenth of screen height, with a third of that as margin; for example,
		// height 1080 gives a 108 px button with a 36 px margin.
		float quitW = Screen.height/10;
		float quitS = quitW/3;

		if(GUI.Button(new Rect(quitS, Screen.height - quitW - quitS, quitW, quitW), QuitTexture)) {
			Camera.main.GetComponent<FadeInOut>().FadeOut(() => Application.Quit());
		}

		float noteW = Screen.height/10;
		float noteS = noteW/3;

		// Its left edge, noteS*2+noteW, leaves one margin gap after the quit square.
		if(GUI.Button(new Rect(noteS*2+noteW, Screen.height - noteW - noteS, noteW, noteW), NoteTexture)) {
			// IsEnabled changes together with stop or play, so the next press does the opposite.
			if(MenuMusicHandler.Instance.IsEnabled) {
				MenuMusicHandler.Instance.StopMusic();
				MenuMusicHandler.Instance.IsEnabled = false;
			}
			else {
				MenuMusicHandler.Instance.IsEnabled = true;
				MenuMusicHandler.Instance.PlayMusic();
			}
		}

		GUI.skin = WhiteSkin;

		float startW = Screen.width;
		float startH = Screen.height/9;

		// This band spans the full width and one ninth of the height, with its top at mid-screen.
		if(GUI.Button(new Rect(0, Screen.height/2, startW, startH), StartTexture)) {
			TapSource.Play();
			Camera.main.GetComponent<FadeInOut>().FadeOut(() =>
				{
					GameManager.Instance.TempSceneName = "menu";
					SceneManager.LoadScene("planetMenu");
				});
		}

		// Shown only until the player rates, and only after Moon stage 3 is completed.
		if (!GameManager.Instance.SavedData.HasRatedGame 
			&& GameManager.Instance.SavedData.IsStageCompleted(GameManager.PLanetType.Moon, 3))
		{
			GUI.skin = TransparentSkin;

			float rateUsW = Screen.width/2;
			float rateUsH = rateUsW/4.05f;

			if(GUI.Button(new Rect(Screen.width/2-rateUsW/2, Screen.height - rateUsH - 12, rateUsW, rateUsH), RateUsTexture)) {
				TapSource.Play();
				// Setting the flag first makes the condition false on the next pass, so the button
				// disappears during the fade.
				GameManager.Instance.SavedData.HasRatedGame = true;
				Camera.main.GetComponent<FadeInOut>().FadeOut(() => Application.OpenURL("market://details?id=com.calvano"));
			}
		}

		// Created once and reused; an empty style draws only the texture, without the skin's
		// button background.
		if(roverGoStyle == null) {
			roverGoStyle = new GUIStyle();
		}

		float tryRoverGoW = Screen.width/6;
		float tryRoverGoH = tryRoverGoW;

		if(GUI.Button(new Rect(Screen.width - tryRoverGoW - 12, 12, tryRoverGoW, tryRoverGoH), TryRoverGoTexture, roverGoStyle)) {
			Application.OpenURL("market://details?id=com.Calvano.RoverGo");
		}

		GUI.skin = TransparentSkin;

		// Twice the quit button's size, anchored to the bottom-right corner with the same margin.
		if(GUI.Button(new Rect(Screen.width - quitW*2 - quitS, Screen.height - quitW*2 - quitS, quitW*2, quitW*2), ShopTexture)) {
			TapSource.Play();
			GameManager.Instance.TempSceneName = "menu";
			Camera.main.GetComponent<FadeInOut>().FadeOut(() => SceneManager.LoadScene("shop"));
		}
	}

	// Use this for initialization
	void Start () {
		Camera.main.GetComponent<FadeInOut>().FadeIn(null);

		// For example, height 1080 gives botH 720 and botPosition 180, which centers the picture
		// vertically.
		botH = Screen.height/1.5f;
		botPosition = Screen.height/2 - botH/2f;
		animatedBotPosition = botPosition;

		TapSource = GetComponent<AudioSource>();
	}

	void Update() {
		animateTimer += Time.deltaTime;
		// Wrapping after one sine period keeps the timer small, and the bob barely jumps because
		// sin(0) equals sin(2π).
		if(animateTimer > 2*Mathf.PI) {
			animateTimer = 0;
		}

		// The offset stays within 10 px either side of the base position.
		animatedBotPosition = botPosition + Mathf.Sin(animateTimer)*10;

		// On Android the back key also reports as escape.
		if (Input.GetKeyDown ("escape"))
		{
			Camera.main.GetComponent<FadeInOut> ().FadeOut (() => Application.Quit ());
		}
	}
}
