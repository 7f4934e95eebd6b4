/*
 * Builds every scene in code and registers each builder with PlayerLoop.AddScene under its scene
 * name. A builder makes a camera through Camera(), creates objects with Make or its sprite and UI
 * variants, adds the game's behaviours and fills their public fields with blank textures, sprites,
 * audio clips and skins of fixed sizes. Order matters inside a builder. Objects are later found
 * again by name with GameObject.Find, so the named object must already exist and be active. A
 * RectTransform must also be added before a transform is cast to one.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The six scenes, built in code as the Unity editor would have saved them: the objects, their
/// components and the inspector's fields. Scene art is blank, at the sizes stated here.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        PlayerLoop.AddScene("menu", Menu);
        PlayerLoop.AddScene("planetMenu", PlanetMenuScene);
        PlayerLoop.AddScene("stageMenu", StageMenuScene);
        PlayerLoop.AddScene("shop", Shop);
        PlayerLoop.AddScene("HelpScene", Help);
        PlayerLoop.AddScene("ScenePolygon", Polygon);
    }

    private static Texture2D Tex(string name, int w, int h)
    {
        // Nothing is drawn into the texture; its name is what the GUI records as a control's
        // content when the texture is drawn or used as a button image.
        return new Texture2D(w, h) { name = name };
    }

    private static Sprite Art(string name, int w, int h)
    {
        // The sprite covers the whole texture with its pivot at the centre; Art("goal", 100, 200)
        // gives a 100 by 200 rect pivoted at pixel (50, 100).
        return Sprite.Create(Tex(name, w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
    }

    private static GUISkin Skin(string name)
    {
        // A missing Styles resource gives a new empty skin with the same name instead of null, so
        // the skin fields set from this are never null.
        return Resources.Load<GUISkin>("Styles/" + name) ?? new GUISkin { name = name };
    }

    private static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // Parent is set before position, so x and y are world coordinates even under a parent.
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    private static GameObject SpriteObject(string name, Sprite sprite, float x = 0, float y = 0, int order = 0)
    {
        var go = Make(name, null, x, y);
        var renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = sprite;
        renderer.sortingOrder = order;
        return go;
    }

    private static GameObject UiObject(string name, Transform parent, Sprite sprite = null)
    {
        var go = Make(name, parent);
        // Adding a RectTransform replaces the plain Transform, which the cast to RectTransform in
        // PlanetMenuScene relies on.
        go.AddComponent<RectTransform>();
        if (sprite != null)
        {
            go.AddComponent<Image>().sprite = sprite;
        }
        return go;
    }

    private static void Camera(float x = 0, float y = 0)
    {
        var go = Make("Main Camera", null, x, y);
        go.tag = "MainCamera";
        // Make placed the camera at z = 0 with everything else; this moves it 10 units back so the
        // sprites at z = 0 lie in front of it.
        go.transform.position = new Vector3(x, y, -10);
        go.AddComponent<Camera>();
        go.AddComponent<FadeInOut>();
    }

    private static void Menu()
    {
        Camera();
        var menu = Make("MainMenu").AddComponent<MainMenu>();
        menu.gameObject.AddComponent<AudioSource>();
        menu.BgTexture = Tex("menu_background", 1280, 720);
        menu.BotTexture = Tex("menu_robot", 500, 307);
        menu.NoteTexture = Tex("note", 128, 128);
        menu.StartTexture = Tex("start", 1280, 80);
        menu.RateUsTexture = Tex("rate_us", 640, 158);
        menu.TryRoverGoTexture = Tex("other_game", 213, 213);
        menu.LogoTexture = Tex("logo", 256, 256);
        menu.TitleTexture = Tex("title", 768, 120);
        menu.QuitTexture = Tex("quit", 128, 128);
        menu.ShopTexture = Tex("shop", 256, 256);
        menu.MenuSkin = Skin("MenuSkin");
        menu.TransparentSkin = Skin("TransparentSkin");
        menu.WhiteSkin = Skin("WhiteSkin");
        menu.BallSkin = Skin("BallSkin");
        var music = Make("MenuMusic");
        music.AddComponent<AudioSource>().clip = new AudioClip { name = "menu_music" };
        music.AddComponent<MenuMusicHandler>();
        Make("Testi").AddComponent<SelectedLevel>();
    }

    private static void PlanetMenuScene()
    {
        Camera();
        // Sorting order -10 draws the sky behind sprites left at the default order 0.
        SpriteObject("starry sky", Art("starry_sky", 2048, 1024), 0, 0, -10);
        var canvas = UiObject("Canvas", null);
        var planets = UiObject("Planets", canvas.transform);
        var list = UiObject("PlanetList", canvas.transform);
        // PlanetList is placed in screen pixels at the bottom centre: on a 1280 by 720 screen that
        // is (640, 54, 0).
        list.transform.position = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height * 0.075f, 0);
        var menu = Make("PlanetMenu").AddComponent<PlanetMenu>();
        menu.gameObject.AddComponent<AudioSource>();
        menu.canvasScaler = canvas.AddComponent<CanvasScaler>();
        menu.BallSkin = Skin("BallSkin");
        // One planet and one list button per name of GameManager.PLanetType, in declaration order;
        // planetObjects and buttonList are written by index, so each must already have a slot for
        // every planet type.
        var names = System.Enum.GetNames(typeof(GameManager.PLanetType));
        for (int i = 0; i < names.Length; i++)
        {
            menu.planetObjects[i] = UiObject(names[i], planets.transform, Art(names[i].ToLower(), 512, 512));
        }
        for (int i = 0; i < names.Length; i++)
        {
            // The list of planet buttons, 80 pixels apart, the highlight on the first.
            menu.buttonList[i] = UiObject("ListButton" + (i + 1), list.transform, Art("list_button", 64, 64));
            // Local x is 80 * i - 200, giving -200, -120, -40 and so on, so the first button sits
            // where the highlight is placed below.
            menu.buttonList[i].transform.localPosition = new Vector3(80 * i - 200, 0, 0);
        }
        menu.buttons[0] = UiObject("ArrowRight", canvas.transform, Art("arrow_right", 128, 128));
        menu.buttons[1] = UiObject("ArrowLeft", canvas.transform, Art("arrow_left", 128, 128));
        menu.highlight = UiObject("Highlight", list.transform, Art("highlight", 64, 64)).transform;
        // The highlight starts over the first list button; the cast on the next line works only
        // because UiObject added a RectTransform.
        menu.highlight.localPosition = new Vector3(-200, 0, 0);
        ((RectTransform)menu.highlight).sizeDelta = new Vector2(56, 56);
        menu.planets = planets.transform;
        menu.planetList = list.transform;
        // Found by name, so this needs the starry sky object built at the top of this method to be
        // active; otherwise Find returns null and .transform throws.
        menu.background = GameObject.Find("starry sky").transform;
    }

    private static void StageMenuScene()
    {
        Camera();
        var menu = Make("StageMenu").AddComponent<StageMenu>();
        menu.gameObject.AddComponent<AudioSource>();
        menu.CompletedSkin = Skin("CompletedSkin");
        menu.DisabledSkin = Skin("DisabledSkin");
        menu.OpenSkin = Skin("OpenSkin");
        menu.BallSkin = Skin("BallSkin");
    }

    private static void Shop()
    {
        Camera();
        var shop = Make("Shop");
        shop.AddComponent<AudioSource>();
        shop.AddComponent<Purchaser>();
        var menu = shop.AddComponent<ShopMenu>();
        menu.BallSkin = Skin("BallSkin");
        menu.Skin = Skin("ShopSkin");
        menu.RemoveAdsTex = Tex("remove_ads", 256, 256);
        menu.BuyCoinsTex = Tex("buy_coins", 256, 256);
        menu.UnlockAllLevels = Tex("unlock_all", 256, 256);
        menu.BgTexture = Tex("shop_background", 1280, 720);
        menu.RestorePurchases = Tex("restore_purchases", 256, 64);
        // Unlike the other shop textures, this one is loaded from Resources and is null when
        // Textures/back is absent.
        menu.BackTexture = Resources.Load<Texture2D>("Textures/back");
    }

    private static void Help()
    {
        Camera();
        Make("Help").AddComponent<HelpMenu>();
    }

    private static void Polygon()
    {
        // Sorting orders layer the scene: build area -1, bot 1, zoom and grid buttons and anchors
        // 2, selection mark 3.
        var buildArea = SpriteObject("BuildArea", Art("build_area", 600, 400), 0, 0, -1);
        var bot = SpriteObject("Bot", Art("face_normal", 120, 80), 0, 0, 1);
        var botScript = bot.AddComponent<BotScript>();
        // The normal face is the very sprite already on the bot's renderer, so the bot starts out
        // showing it.
        botScript.NormalFace = bot.GetComponent<SpriteRenderer>().sprite;
        botScript.LittlePainFace = Art("face_little_pain", 120, 80);
        botScript.OuchFace = Art("face_ouch", 120, 80);
        botScript.RealSufferFace = Art("face_suffer", 120, 80);
        botScript.DeadFace = Art("face_dead", 120, 80);
        botScript.BlinkFace = Art("face_blink", 120, 80);
        botScript.DamageBlinkFace = Art("face_damage_blink", 120, 80);
        bot.AddComponent<ChassisCollisionDetector>();
        var botBody = bot.AddComponent<Rigidbody2D>();
        bot.AddComponent<BoxCollider2D>();

        Camera();
        // Camera() returns nothing, so the camera is found again by the name it gives.
        var follow = GameObject.Find("Main Camera").AddComponent<Camera2DFollow>();
        follow.target = bot.transform;
        follow.buildArea = buildArea.GetComponent<Renderer>();
        follow.sizeCheck = buildArea.GetComponent<Renderer>();
        // This LineController is also handed to BuildingHandler below through follow.lines.
        follow.lines = Make("Lines").AddComponent<LineController>();

        var goal = SpriteObject("Goal", Art("goal", 100, 200));
        goal.tag = "goal";
        goal.AddComponent<BoxCollider2D>().isTrigger = true;

        var mark = SpriteObject("SelectionMark", Art("selection", 200, 200), 0, 0, 3);
        mark.AddComponent<SelectionAnimator>();

        var stage = Make("Stage");
        stage.AddComponent<AudioSource>();
        var stageHandler = stage.AddComponent<StageHandler>();
        stageHandler.Bot = bot.transform;
        stageHandler.Goal = goal.transform;
        stageHandler.BuildingArea = buildArea.transform;
        stageHandler.StoneMaterial = new PhysicsMaterial2D { name = "stone" };
        stageHandler.Wall = Make("Wall").transform;
        stageHandler.Wall2 = Make("Wall2").transform;
        stageHandler.Wall.gameObject.AddComponent<BoxCollider2D>();
        stageHandler.Wall2.gameObject.AddComponent<BoxCollider2D>();

        var handler = stage.AddComponent<BuildingHandler>();
        // buildAreaTransform is a non-public instance field and is set through reflection; if it
        // is renamed, GetField returns null and SetValue throws a NullReferenceException.
        typeof(BuildingHandler).GetField("buildAreaTransform", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(handler, buildArea.transform);
        handler.BuildAreaRenderer = buildArea.GetComponent<Renderer>();
        handler.SelectionMark = mark.transform;
        handler.MassObj = bot;
        handler.lineController = follow.lines;
        handler.TrashSound = new AudioClip { name = "trash" };
        handler.TapSound = new AudioClip { name = "tap" };
        handler.BuildSound = new AudioClip { name = "build" };
        handler.button1 = SpriteObject("ZoomButton", Art("zoom", 50, 50), 0, 0, 2);
        handler.button2 = SpriteObject("GridButton", Art("grid", 50, 50), 0, 0, 2);
        var canvas = UiObject("Canvas", null);
        // Of the three buttons only the down button is a UI element, under this scene's Canvas;
        // the zoom and grid buttons are sprites.
        handler.downButton = UiObject("DownButton", canvas.transform, Art("down", 128, 128)).transform;
        for (int i = 0; i < 2; i++)
        {
            // The fixed anchors, hinged under the robot.
            var anchor = SpriteObject("Anchor" + (i + 1), Resources.Load<Sprite>("Textures/anchor"), 0, 0, 2);
            anchor.tag = "anchor";
            anchor.AddComponent<Rigidbody2D>();
            // Sprite and material come from Resources; either is null when its asset is absent.
            anchor.AddComponent<CircleCollider2D>().sharedMaterial = Resources.Load<PhysicsMaterial2D>("PhysicMaterials/Anchor");
            var hinge = anchor.AddComponent<HingeJoint2D>();
            hinge.connectedBody = botBody;
            // The connected anchor is in the bot's local space: anchor 1 hinges at (-0.5, -1) and
            // anchor 2 at (0.5, -1), one unit below the bot's centre and half a unit to each side.
            hinge.connectedAnchor = new Vector2(i == 0 ? -0.5f : 0.5f, -1f);
            anchor.AddComponent<Anchor>();
            // handler.Anchors must already be a list; the anchors go in as Anchor1 then Anchor2.
            handler.Anchors.Add(anchor);
        }

        var rockets = Make("RocketEffects");
        rockets.AddComponent<AudioSource>();
        rockets.AddComponent<RocketEffectHandler>().Handler = handler;
        var wheels = Make("WheelEffects");
        wheels.AddComponent<AudioSource>();
        wheels.AddComponent<WheelEffectsHandler>();
    }
}
