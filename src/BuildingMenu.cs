/*
 * Draws the building screen's immediate-mode GUI for a BuildingHandler and writes the player's
 * choices back into it. DoMenu uses Unity's GUI calls, so it has to run inside a GUI pass each
 * frame. While building, it shows the play, trash, undo, remove, tool, rocket-rotation, badge and
 * map controls. Once a run is on or the stage is completed, it shows the restart, build, fuel and
 * thrust controls instead, and the levels button appears in both modes. Tool buttons set
 * Handler.Action and Handler.JMaterial and clear Handler.SelectedAnchor. Every texture and skin is
 * loaded lazily from Resources into static fields shared by all instances.
 */
using System;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BuildingMenu
{
    /// <summary>
    /// Screen size captured at construction, which the main layout uses. The rocket rotation, fuel
    /// and thrust controls read Screen.width or Screen.height directly, so the two can disagree
    /// after a resize.
    /// </summary>
    private float ScreenW;
    private float ScreenH;

    private BuildingHandler Handler;

    /// <summary>
    /// Subtracted from the y of the bottom tool row, so a positive value raises the whole row.
    /// </summary>
    public float downbuttonMovement = 0;

    /// <summary>
    /// Rect of the thrust button in GUI coordinates, with the origin at the top-left. It is
    /// reassigned each time that button is drawn and keeps its last value while the button is
    /// hidden.
    /// </summary>
    public static Rect RocketRect;

    private GameBadgetsInfoUI badgetsInfo;

    private MiniMapUI mapUI;

    /// <summary>
    /// Horizontal slide for the side buttons. It is added to the x of the right-edge buttons (play,
    /// badge, map) and subtracted from the left-edge ones (trash, levels), so a positive value
    /// pushes both groups toward the screen edges; undo and remove do not move.
    /// </summary>
    public float movement;

    /// <summary>
    /// Counter digits shown on the rocket button. Like every texture and skin property here, each
    /// getter loads from Resources on first use and caches the result in a static field. A missing
    /// asset leaves the field null, so the load is retried on each access.
    /// </summary>
    private static Texture2D _one = null;
    private static Texture2D _two = null;
    private static Texture2D _three = null;
    private static Texture2D _four = null;
    private static Texture2D _zero = null;
    

    private static Texture2D NumberOne
    {
        get
        {
            if(_one == null)
            {
                _one = Resources.Load<Texture2D>("Textures/number_one");
            }

            return _one;
        }
    }

    private static Texture2D NumberTwo
    {
        get
        {
            if (_two == null)
            {
                _two = Resources.Load<Texture2D>("Textures/number_two");
            }

            return _two;
        }
    }

    private static Texture2D NumberThree
    {
        get
        {
            if (_three == null)
            {
                _three = Resources.Load<Texture2D>("Textures/number_three");
            }

            return _three;
        }
    }

    private static Texture2D NumberFour
    {
        get
        {
            if (_four == null)
            {
                _four = Resources.Load<Texture2D>("Textures/number_four");
            }

            return _four;
        }
    }

    private static Texture2D NumberZero
    {
        get
        {
            if (_zero == null)
            {
                _zero = Resources.Load<Texture2D>("Textures/number_zero");
            }

            return _zero;
        }
    }



    /// <summary>
    /// Cached icon textures for the remaining buttons, filled by the lazy properties below.
    /// </summary>
    private static Texture2D _playTex = null;
    private static Texture2D _trashTex = null;
    private static Texture2D _removeTex = null;
    private static Texture2D _undoTex = null;
    private static Texture2D _buildTex = null;
    private static Texture2D _menuTex = null;

    private static Texture2D _steelTexture = null;
    private static Texture2D _springTexture = null;
    private static Texture2D _wheelTexture = null;
    private static Texture2D _rollTexture = null;
    private static Texture2D _rocketTexture = null;
    private static Texture2D _thrustTexture = null;
    private static Texture2D _restartTexture = null;
    private static Texture2D _badgetTexture = null;
    private static Texture2D _fuelTex = null;
    private static Texture2D _mapTexture = null;
    private static Texture2D _levelsTexture = null;
    private static Texture2D _rotateTex = null;

    /// <summary>
    /// BallSkin is used for the side and levels buttons, RectSkin for tool buttons, and
    /// SelectedRectSkin to mark the active tool.
    /// </summary>
    private static GUISkin _ballskin = null;
    private static GUISkin _rectskin = null;
    private static GUISkin _selectedRectskin = null;

    /// <summary>
    /// Creation time, from which DoMenu measures the menu's age to shorten the play delay.
    /// </summary>
    private DateTime menuCreated;


    /// <summary>
    /// Stores the screen size and handler, creates the badge and mini-map UIs that DoMenu draws
    /// later, and starts the clock for the play delay.
    /// </summary>
    public BuildingMenu(float screenW, float screenH, BuildingHandler handler)
    {
        ScreenH = screenH;
        ScreenW = screenW;
        this.Handler = handler;
        badgetsInfo = new GameBadgetsInfoUI();
        mapUI = new MiniMapUI();

        menuCreated = DateTime.Now;
    }
    private static Texture2D PlayTexture {

        get
        {
            if(_playTex == null)
            {
                _playTex = Resources.Load<Texture2D>("Textures/play");
            }
            return _playTex;
        }
    }
    private static Texture2D TrashTexture {
        get {
            if(_trashTex == null)
            {
                _trashTex = Resources.Load<Texture2D>("Textures/trash");
            }

            return _trashTex;
        }
    }

    private static Texture2D RemoveTexture
    {
        get
        {
            if(_removeTex == null)
            {
                _removeTex = Resources.Load<Texture2D>("Textures/erase");

            }

            return _removeTex;
        }
    }


    private static Texture2D UndoTexture
    {
        get
        {
            if(_undoTex == null)
            {
                _undoTex = Resources.Load<Texture2D>("Textures/undo");
            }

            return _undoTex;
        }
    }

    private static Texture2D BuildTexture
    {
        get
        {
            if(_buildTex == null)
            {
                _buildTex = Resources.Load<Texture2D>("Textures/build");
            }

            return _buildTex;
        }
    }

    private static Texture2D MenuTexture
    {
        get
        {
            if (_menuTex == null)
            {
                _menuTex = Resources.Load<Texture2D>("Textures/menu");
            }

            return _menuTex;
        }
    }

    private static Texture2D SteelTexture
    {
        get
        {
            if(_steelTexture == null)
            {
                _steelTexture = Resources.Load<Texture2D>("Textures/steelBtn");
            }

            return _steelTexture;
        }
    }

    private static Texture2D SpringTexture
    {
        get
        {
            if (_springTexture == null)
            {
                _springTexture = Resources.Load<Texture2D>("Textures/springBtn");
            }

            return _springTexture;
        }
    }

    private static Texture2D WheelTexture
    {
        get
        {
            if (_wheelTexture == null)
            {
                _wheelTexture = Resources.Load<Texture2D>("Textures/wheelBtn");
            }

            return _wheelTexture;
        }
    }

    private static Texture2D RollTexture
    {
        get
        {
            if (_rollTexture == null)
            {
                _rollTexture = Resources.Load<Texture2D>("Textures/rollBtn");
            }

            return _rollTexture;
        }
    }

    private static Texture2D RocketTexture
    {
        get
        {
            if (_rocketTexture == null)
            {
                _rocketTexture = Resources.Load<Texture2D>("Textures/rocket_btn");
            }

            return _rocketTexture;
        }
    }

    private static Texture2D ThrustTexture
    {
        get
        {
            if(_thrustTexture == null)
            {
                _thrustTexture = Resources.Load<Texture2D>("Textures/rocket_on");
            }

            return _thrustTexture;

        }
    }

    private static Texture2D RestartTexture
    {
        get
        {
            if(_restartTexture == null)
            {
                _restartTexture = Resources.Load<Texture2D>("Textures/replay");
            }

            return _restartTexture;
        }
    }

    private static Texture2D BadgetTexture
    {
        get
        {
            if(_badgetTexture == null)
            {
                _badgetTexture = Resources.Load<Texture2D>("Textures/pokaali");
            }

            return _badgetTexture;
        }
    }

    private static Texture2D FuelTex
    {
        get
        {
            if(_fuelTex == null)
            {
                _fuelTex = Resources.Load<Texture2D>("Textures/fuel_bar");
            }

            return _fuelTex;
        }
    }

    private static Texture2D MapTexture
    {
        get
        {
            if(_mapTexture == null)
            {
                _mapTexture = Resources.Load<Texture2D>("Textures/kartta");
            }

            return _mapTexture;
        }
    }

    private static Texture2D LevelsTexture
    {
        get
        {
            if(_levelsTexture == null)
            {
                _levelsTexture = Resources.Load<Texture2D>("Textures/levels");
            }

            return _levelsTexture;
        }
    }

    private static Texture2D RotateTex
    {
        get
        {
            if(_rotateTex == null)
            {
                _rotateTex = Resources.Load<Texture2D>("Textures/rotate");
            }

            return _rotateTex;
        }
    }

    private static GUISkin BallSkin
    {
        get
        {
            if(_ballskin == null)
            {
                _ballskin = Resources.Load<GUISkin>("Styles/BallSkin");
            }

            return _ballskin;
        }
    }

    private static GUISkin RectSkin
    {
        get
        {
            if(_rectskin == null)
            {
                _rectskin = Resources.Load<GUISkin>("Styles/RectSkin");
            }

            return _rectskin;
        }
    }


    private static GUISkin SelectedRectSkin
    {
        get
        {
            if(_selectedRectskin == null)
            {
                _selectedRectskin = Resources.Load<GUISkin>("Styles/SelectedRectSkin");
            }

            return _selectedRectskin;
        }
    }







    public void DoMenu()
    {
        // GUI.skin persists for the rest of the GUI pass, so it is reassigned before each group of
        // buttons.
        GUI.skin = BallSkin;
        
        // Button side is the smaller of a tenth of the width and a sixth of the height. For
        // example, 1920×1080 gives min(192, 180) = 180, with a 36-pixel interval.
        float size = Mathf.Min(ScreenW / 10, ScreenH / 6);
        float interval = size * 0.2f;

        // Seconds to wait before the run starts: 3 minus the menu's age, with a floor of 0.1.
        // Pressing play 1 s after creation waits 2 s; after 5 s it waits 0.1 s.
        float DelayTime = Mathf.Max(0.1f, 3 - (float)(DateTime.Now.Subtract(menuCreated).TotalSeconds));

        

        // Building mode: no run is in progress and the stage is not completed.
        if (!GameManager.Instance.IsGameOn && !GameManager.Instance.Completed)
        {

            // Play sits at the right edge, centred vertically. It starts through DelayedGo, so the
            // run begins after DelayTime, and it clears the selection.
            if (GUI.Button(new Rect(ScreenW - size + movement - interval, ScreenH / 2 - size / 2, size, size), PlayTexture)) {

                Handler.DelayedGo(DelayTime);
                Handler.SelectedAnchor = null;
                Handler.PlayOneShot(Handler.TapSound);

            }

            if (GUI.Button(new Rect(interval - movement, size + interval * 2, size, size), TrashTexture))
            {
                Handler.Clear();
                Handler.SelectedAnchor = null;
                Handler.PlayOneShot(Handler.TrashSound);
            }

            // GUI.Button is the last operand, so the undo button is not drawn at all while
            // LastProcesses is null or empty. Calling it first would draw the button every frame.
            if (Handler.LastProcesses != null && Handler.LastProcesses.Count > 0 && GUI.Button(new Rect(interval, ScreenH - size - interval, size, size), UndoTexture))
            {
                Handler.Undo();
                Handler.PlayOneShot(Handler.TapSound);
            }

            // Remove appears only for a selected anchor that is neither IsShadow nor IsFixed, one
            // slot above undo.
            if (Handler.SelectedAnchor != null && !Handler.SelectedAnchor.GetComponent<Anchor>().IsShadow && !Handler.SelectedAnchor.GetComponent<Anchor>().IsFixed && GUI.Button(new Rect(interval, ScreenH - (size + interval) * 2, size, size), RemoveTexture))
            {
                Handler.DeleteAnchor(Handler.SelectedAnchor);
                Handler.PlayOneShot(Handler.TapSound);
            }

            // A stage with a positive rocket limit gets a fifth tool slot.
            bool useRocket = GameManager.Instance.GetRocketLimit(GameManager.Instance.Planet, GameManager.Instance.Stage) > 0;

            int total = useRocket ? 5 : 4;
            // Left x that centres a row of total slots, each size plus interval wide. With width
            // 1920, size 180 and interval 36, four slots give (1920 − 864) / 2 = 528.
            float xx = (ScreenW - (size + interval) * total) / 2;
            float yy = ScreenH - size - interval;

            // Each tool button uses SelectedRectSkin when it matches the handler's current Action
            // (and JMaterial, for anchors), so the active tool stands out. Choosing a tool also
            // clears SelectedAnchor.
            GUI.skin = Handler.Action == ActionType.Anchor && Handler.JMaterial == JointMaterial.Steel ? SelectedRectSkin : RectSkin;
            if (GUI.Button(new Rect(xx, yy - downbuttonMovement, size, size), SteelTexture))
            {
                Handler.Action = ActionType.Anchor;
                Handler.JMaterial = JointMaterial.Steel;
                Handler.SelectedAnchor = null;
                Handler.PlayOneShot(Handler.TapSound);
            }
            GUI.skin = Handler.Action == ActionType.Anchor && Handler.JMaterial == JointMaterial.Spring ? SelectedRectSkin : RectSkin;
            if (GUI.Button(new Rect(xx + size + interval, yy - downbuttonMovement, size, size), SpringTexture))
            {
                Handler.Action = ActionType.Anchor;
                Handler.JMaterial = JointMaterial.Spring;
                Handler.SelectedAnchor = null;
                Handler.PlayOneShot(Handler.TapSound);
            }
            GUI.skin = Handler.Action == ActionType.Wheel ? SelectedRectSkin : RectSkin;
            if (GUI.Button(new Rect(xx + (size + interval) * 2, yy - downbuttonMovement, size, size), WheelTexture)) {
                Handler.Action = ActionType.Wheel;
                Handler.SelectedAnchor = null;
                GUI.FocusControl("WheelBtn");
                Handler.PlayOneShot(Handler.TapSound);
            }
            GUI.skin = Handler.Action == ActionType.Roll ? SelectedRectSkin : RectSkin;
            if (GUI.Button(new Rect(xx + (size + interval) * 3, yy - downbuttonMovement, size, size), RollTexture))
            {
                Handler.Action = ActionType.Roll;
                Handler.SelectedAnchor = null;
                Handler.PlayOneShot(Handler.TapSound);
            }
            if (useRocket)
            {
                // Rockets still available: the stage limit minus the rockets already placed.
                int canPlace = GameManager.Instance.GetRocketLimit(GameManager.Instance.Planet, GameManager.Instance.Stage) - Handler.Rockets.Count;

                // With none left, the button is drawn at 40% opacity but can still be selected.
                // GUI.color is reset to white after the group so later controls are not dimmed.
                GUI.color = canPlace > 0 ? Color.white : new Color(1, 1, 1, 0.4f);
                // Inside the group, rects are relative to the slot's top-left. The button fills
                // the slot from (0, 0), and the counter sits in its bottom-right corner at a
                // quarter of the button's side.
                GUI.BeginGroup(new Rect(xx + (size + interval) * 4, yy - downbuttonMovement, size, size));
                GUI.skin = Handler.Action == ActionType.Rocket ? SelectedRectSkin : RectSkin;
                if (GUI.Button(new Rect(0, 0, size, size), RocketTexture))
                {
                    Handler.Action = ActionType.Rocket;
                    Handler.SelectedAnchor = null;
                    Handler.PlayOneShot(Handler.TapSound);
                }
            
                Texture2D counter;

                // Picks the digit for the remaining count. When none remain (canPlace 0), the
                // default branch draws NumberZero.
                switch(canPlace) {

                    case 1:
                        counter = NumberOne;
                        break;
                    case 2:
                        counter = NumberTwo;
                        break;
                    case 3:
                        counter = NumberThree;
                        break;
                    case 4:
                        counter = NumberFour;
                        break;
                    default:
                        counter = NumberZero;
                        break;
                }
                    

                    float counterSize = size / 4;

                    GUI.DrawTexture(new Rect(size - counterSize, size - counterSize, counterSize, counterSize), counter);
                GUI.EndGroup();
                GUI.color = Color.white;


            }

            GUI.skin = BallSkin;
            // RepeatButton reports true only while it is held, so whatever badgetsInfo.DoUI draws
            // appears only while the player keeps pressing.
            if (GUI.RepeatButton(new Rect(ScreenW - interval - size + movement, interval, size, size), BadgetTexture))
            {

            badgetsInfo.DoUI();



        }
            // Like the badge button, the map button is drawn only while building.
            GUI.skin = BallSkin;
            // Same hold-to-show behaviour: DrawMiniMap runs only while the map button is pressed.
            if (GUI.RepeatButton(new Rect(ScreenW - interval - size + movement, ScreenH - size - interval, size, size), MapTexture))
        {
                    mapUI.DrawMiniMap();
        }


      
        

            // Screen.width / 20 is integer division, so the rotation buttons get a whole-pixel
            // size; a width of 1930 gives 96.
            float buttonsize = Screen.width / 20;

            if (Handler.Rockets != null)
            {
                foreach (GameObject rocket in Handler.Rockets)
                {

                    // Rotation buttons appear only for rockets attached to the selected anchor.
                    if (Handler.SelectedAnchor != null && rocket.GetComponent<Rocket>().ParentAnchor == Handler.SelectedAnchor.GetComponent<Anchor>())
                    {

                        // WorldToScreenPoint has its origin at the bottom-left, so the groups
                        // below flip y with Screen.height − y to match GUI coordinates.
                        Vector3 TargetPos = Camera.main.WorldToScreenPoint(rocket.transform.position);



                        // The left button spans from 1.2 to 0.2 button widths left of the rocket,
                        // and the right one from 0.2 to 1.2 widths right. Both end half a width
                        // above the rocket and have empty labels, with the icon drawn over them.
                        GUI.BeginGroup(new Rect(TargetPos.x - buttonsize * 1.2f, Screen.height - TargetPos.y - buttonsize * 1.5f, buttonsize, buttonsize));

                        if (GUI.Button(new Rect(0, 0, buttonsize, buttonsize), ""))
                        {
                            // Adds 30 degrees to the rocket's StartRotation, rounds to a whole
                            // degree, then applies the result through SetRotation.
                            rocket.GetComponent<Rocket>().SetRotation(Mathf.Round(rocket.GetComponent<Rocket>().StartRotation + 30));
                        }

                        GUI.DrawTextureWithTexCoords(new Rect(buttonsize * 0.05f, buttonsize * 0.15f, buttonsize * 0.8f, buttonsize * 0.7f), RotateTex, new Rect(0, 0, 1, 1));

                        GUI.EndGroup();

                        GUI.BeginGroup(new Rect(TargetPos.x + buttonsize * 0.2f, Screen.height - TargetPos.y - buttonsize * 1.5f, buttonsize, buttonsize));

                        if (GUI.Button(new Rect(0, 0, buttonsize, buttonsize), ""))
                        {
                            rocket.GetComponent<Rocket>().SetRotation(Mathf.Round(rocket.GetComponent<Rocket>().StartRotation - 30));
                        }
                        // Texture coordinates (1, 0, −1, 1) mirror RotateTex horizontally, so this
                        // icon points the other way for the −30 button.
                        GUI.DrawTextureWithTexCoords(new Rect(buttonsize * 0.15f, buttonsize * 0.15f, buttonsize * 0.8f, buttonsize * 0.7f), RotateTex, new Rect(1, 0, -1, 1));
                        GUI.EndGroup();
                    }
                }
            }


        }
        else
        {
            // Run or completed mode: restart and build stack below the levels button on the left
            // edge.
            if (GUI.Button(new Rect(interval, interval * 2 + size, size, size), RestartTexture))
            {
                Handler.Restart(true);
                Handler.SelectedAnchor = null;
                Handler.PlayOneShot(Handler.TapSound);

                // hideButton is called only on this restart path, after Restart(true).
                Handler.hideButton();

            }

            if (GUI.Button(new Rect(interval, interval * 3 + size * 2, size, size), BuildTexture))
            {
                Handler.Restart(false);
                Handler.SelectedAnchor = null;
                Handler.PlayOneShot(Handler.TapSound);
            }

            if (Handler.Rockets != null && Handler.Rockets.Count > 0)
            {


                GUI.color = GameManager.Instance.Fuel > 0 ? Color.white : new Color(1, 1, 1, 0.4f);

                // Fuel bar width is the button size scaled by Fuel / MaxFuel, with negative ratios
                // clamped to zero, so half fuel draws a bar half a button wide. The bar is
                // interval tall, sits just above the thrust button and is dimmed at zero fuel.
                GUI.DrawTexture(new Rect(interval, Screen.height - size - interval * 2.5f, size * Mathf.Max(GameManager.Instance.Fuel / GameManager.MaxFuel, 0), interval), FuelTex);


                // Show starts false on every call and becomes true only while the thrust repeat
                // button reports being held. Once the button is released, thrust is switched off
                // in both the handler and InputManager.
                bool Show = false;


                RocketRect = new Rect(interval, Screen.height - interval - size, size, size);
                if (GUI.RepeatButton(RocketRect, ThrustTexture))
                {
                    Show = true;
                }


                Handler.Thrust(Show);
                InputManager.Instance.rocket = Show;




                GUI.color = Color.white;
            }

        }



        GUI.skin = BallSkin;
        // Drawn in both modes. It stops the run and saves the stage through SavedData first, then
        // fades the main camera out; the stageMenu scene loads only in the fade's completion
        // callback.
        if (GUI.Button(new Rect(interval - movement, interval, size, size), LevelsTexture))
        {
            Handler.PlayOneShot(Handler.TapSound);

            GameManager.Instance.IsGameOn = false;

            GameManager.Instance.SavedData.SaveStage(Handler, GameManager.Instance.Stage, GameManager.Instance.Planet);
            Camera.main.GetComponent<FadeInOut>().FadeOut(() =>
            {
                SceneManager.LoadScene("stageMenu");
            });
        }
    }


}
