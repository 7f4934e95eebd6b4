/*
 * Drives the vehicle-building scene. Each frame it turns press and release input into click
 * events, optionally snaps the pointer to a grid, and, while the game is not running, hands the
 * point to an AnchorBuilder; each Process it returns is kept for undo. Four lists (anchors,
 * joints, wheels, rockets) are shared by building, undo, deletion, cost totals, hit tests and
 * saving. Go releases rigidbody constraints to start a run, and Restart puts every part back at
 * its recorded position. Initialize must run before Update, because Update uses Builder and
 * LastProcesses, which only Initialize creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.Scripts;


// building room
public class BuildingHandler : MonoBehaviour, IBuildingHandler
{
    public ActionType Action { get; set; }
    public JointMaterial JMaterial { get; set; }
    public bool grid { get; set; }
    public List<GameObject> Anchors = new List<GameObject>();
    public List<BaseJoint> AllJoints = new List<BaseJoint>();
    public List<GameObject> Wheels = new List<GameObject>();
    public List<GameObject> Rockets = new List<GameObject>();
    /// <summary>
    /// Eased progress (0 to 1) of the menu and down-button slide. Starting at 1.0 keeps Update from
    /// animating until moveButtons resets it to 0.
    /// </summary>
    private float time = 1.0f;
    /// <summary>
    /// Duration in seconds of one slide animation.
    /// </summary>
    private float length = 0.6f;
    [SerializeField]
    private Transform buildAreaTransform;
    private Vector3 buildAreaCurrentScale;
    private Vector3 buildAreaTargetScale;
    private Vector3 buildAreaOriginScale;
    /// <summary>
    /// Tracks which way the next moveButtons call slides the menu and button; it flips on every
    /// call.
    /// </summary>
    private bool isVisible;
    public RectTransform hpImage;
    public RectTransform timeImage;
    private float startTime;
    private float currentPos;
    private float targetPos;
    private Camera2DFollow camera;
    public Transform downButton;
    public Vector3 downButtonOrigin;
    private float move;
    private Vector3 downButtonTarget;
    private Vector3 downButtonMove;
    private Vector3 downButtoncurrent;
    public float downbuttonsMovement;
    private float currentMove;
    public GameObject button1;
    public GameObject button2;
    public LineController lineController;

    // object which represents selection mark
    private GameObject _selection;
    // currently selected anchor
    public GameObject SelectedAnchor
    {
        get { return _selection; }
        set
        {
            // The mark is refreshed only when the selection really changes, so assigning the same
            // anchor again does no work.
            if (_selection != value)
            {
                _selection = value;
                UpdateSelectionMark();
            }
        }
    }

    public Renderer BuildAreaRenderer;
    public Rect buildArea;

    public Transform SelectionMark;
    public GameObject MassObj;
    public AudioClip TrashSound;
    public AudioClip TapSound;
    public AudioClip BuildSound;
    private AudioSource SoundSource;

    // processes made by user actions
    public List<Process> LastProcesses { get; set; }
    // initial position of chassis object
    private Vector3 _loadStartPos;
    // area restriction of built area origin x and y axis positions
    private float buildAreaX;
    private float buildAreaY;
    // distance between clicked point and center of chassis for restricting user from building too far
    private float currentSize;
    private float buildAreaRestriction;

    private BuildingMenu buildMenu;
    private GameInfoUI infoUI;
    private AnchorBuilder Builder;
    private int pressingTime;

    private void OnGUI()
    {
        // A depth of 10 draws this GUI behind GUI that uses a lower depth.
        GUI.depth = 10;
        if (buildMenu == null)
        {
            // Both UI helpers are created on first use, because Screen size is read here rather
            // than at field initialisation.
            buildMenu = new BuildingMenu(Screen.width, Screen.height, this);
        }
        if (infoUI == null)
        {
            infoUI = new GameInfoUI();
        }
        // The last argument is true when at least one wheel is motored.
        infoUI.DoUI(GameManager.Instance.Budget, GameManager.Instance.Damage, Wheels.Where(w => w.GetComponent<Wheel>().IsMotored).FirstOrDefault() != null);
        buildMenu.DoMenu();
    }

    private void Awake()
    {
        camera = Camera.main.GetComponent<Camera2DFollow>();
        SoundSource = GetComponent<AudioSource>();
        buildAreaCurrentScale = buildAreaTransform.localScale;
        buildAreaOriginScale =  buildAreaTransform.localScale;
        buildAreaTargetScale = new Vector3(0.43f,0.5f,1.0f);
        // The down button is made a square whose side is 8% of the screen width; the vertical size
        // also uses width so it stays square.
        downButton.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.width * 0.08f);
        downButton.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.width * 0.08f);
        // The rest position sits below the bottom edge (negative y), and the target is the same
        // distance above it, so moveButtons slides the button into and out of view.
        downButtonOrigin = new Vector3(Screen.width * 0.93f, -(Screen.height * 0.11f), 5);
        downButtonTarget = new Vector3(Screen.width * 0.93f, (Screen.height * 0.11f), 5);
        move = Screen.width * 0.15f;
    }

    private void Start()
    {
        downButton.position = new Vector3(Screen.width * 0.93f, -(Screen.height * 0.11f), 5);
        // Both buttons are placed near the top-right corner of the build area's rendered bounds.
        // Dividing by 2.25 or 2.75 rather than 2 keeps them just inside the edge.
        button1.transform.position = new Vector3(BuildAreaRenderer.transform.position.x + BuildAreaRenderer.bounds.size.x/2.25f, BuildAreaRenderer.transform.position.y + BuildAreaRenderer.bounds.size.y/2.35f, 0);
        button2.transform.position = new Vector3(BuildAreaRenderer.transform.position.x + BuildAreaRenderer.bounds.size.x/2.75f, BuildAreaRenderer.transform.position.y + BuildAreaRenderer.bounds.size.y/2.35f, 0);
    }
    
    // initial function
    public void Initialize()
    {
        LastProcesses = new List<Process>();

        Builder = new AnchorBuilder(this);
        Action = ActionType.Anchor;
        
        // initialize the chassis initial position
        _loadStartPos = MassObj.transform.position;
        // initialize the anchor position
        foreach (var anchor in Anchors)
        {
            // Each anchor's hinge connectedAnchor is an offset from the chassis. Adding it to the
            // chassis start position gives the world position, which is stored as the anchor's
            // start and marked fixed, so Clear never removes it.
            var localCoord = anchor.GetComponent<HingeJoint2D>().connectedAnchor;
            anchor.transform.position = _loadStartPos + new Vector3(localCoord.x, localCoord.y, 0);
            anchor.GetComponent<Anchor>().startX = anchor.transform.position.x;
            anchor.GetComponent<Anchor>().startY = anchor.transform.position.y;
            anchor.GetComponent<Anchor>().IsFixed = true;
        }
        
        var fade = Camera.main.GetComponent<FadeInOut>();
        // A FadeInOut component is added to the main camera only if it lacks one, so later FadeOut
        // and FadeIn calls always find it.
        if(fade == null)
        {
            Camera.main.gameObject.AddComponent<FadeInOut>();
        }
        Camera.main.GetComponent<FadeInOut>().FadeIn();

        buildArea = new Rect(BuildAreaRenderer.bounds.min.x, BuildAreaRenderer.bounds.min.y, BuildAreaRenderer.bounds.size.x, BuildAreaRenderer.bounds.size.y);

        // Restart runs before the saved stage loads, so existing parts are reset and the build
        // area and camera size are set first.
        Restart();
        UpdateSelectionMark();

        TryLoadStage();
    }

    // what to do every frames
    private void Update()
    {
        float result = 0f;
        if(time < 0.99f)
        {
            // The lerp uses the progress value from the previous frame, and only then is time
            // recomputed.
            result = Mathf.Lerp(currentPos, targetPos, time);
            // Raw progress is the elapsed fraction of length. A sine ease-out is applied, then the
            // smootherstep curve 6t^5-15t^4+10t^3. For example, at 0.3 s of 0.6 s the raw value is
            // 0.5, the sine gives 0.707, and smootherstep gives about 0.846.
            time = (Time.time - startTime) / length;
            time = Mathf.Sin(time * Mathf.PI * 0.5f);
            time = time * time * time * (time * (6f * time - 15f) + 10f); 
            buildMenu.movement = result;

            result = Mathf.Lerp(downButtoncurrent.y, downButtonMove.y, time);
            downButton.position = new Vector3(downButtonOrigin.x , result, downButtonOrigin.z);
        }
        if(buildMenu != null)
        {
            buildMenu.downbuttonMovement = downbuttonsMovement;
        }

        // update the building area
        buildArea = new Rect(BuildAreaRenderer.bounds.min.x, BuildAreaRenderer.bounds.min.y, BuildAreaRenderer.bounds.size.x, BuildAreaRenderer.bounds.size.y);

        var clickDown = false;
        var clickUp = false;
        if (InputManager.Instance.IsPressing())
        {
            // clickDown is true only on the first frame of a press; pressingTime then counts held
            // frames.
            clickDown = (pressingTime == 0);
            pressingTime++;
        }
        else
        {
            clickDown = false;
            // clickUp is true only on the first frame after a press ends; the counter resets so
            // the next press starts as a new click.
            clickUp = (pressingTime > 0);
            pressingTime = 0;
        }

        var position = InputManager.Instance.GetWorldPosition();

        if (grid)
        {
            // In grid mode the pointer is snapped to the grid before building. The rays below are
            // editor-only debug lines.
            position = lineController.giveGridPos(position);
            Debug.DrawRay(new Vector3(0,0,0), Camera.main.ScreenToWorldPoint(Input.mousePosition), Color.red, 0.05f);
            Debug.DrawRay(new Vector3(0,0,0), new Vector3(lineController.giveGridPos(position).x, lineController.giveGridPos(position).y, 0), Color.white, 0.05f);
        }

        // check the game phase now, amd allow building only at the building phase
        if (GameManager.Instance.IsGameOn == false)
        {
            // Building only happens in the build phase. A non-null result is an action that Undo
            // can reverse.
            var process = Builder.DoAction(position, InputManager.Instance.IsPressing(), clickDown, clickUp);
            
            if (process != null)
                LastProcesses.Add(process);
        }
        else
        {
            // During a run the selection mark is hidden.
            SelectionMark.GetComponent<Renderer>().enabled = false;
            // fully damaged: fade out and rebuild
            if (GameManager.Instance.Damage >= 100)
            {
                // When damage reaches 100, the screen fades out, the vehicle is reset, and the
                // screen fades back in.
                Camera.main.GetComponent<FadeInOut>().FadeOut(() =>
                {
                    Restart();
                    Camera.main.GetComponent<FadeInOut>().FadeIn();
                });
            }
        }

        // The budget is recomputed every frame from the current parts, so adds, deletes and undos
        // show up at once.
        UpdateCost();

        // ESC
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape during a run only resets the vehicle. In the build phase it saves the design
            // and fades back to the stage menu.
            if(GameManager.Instance.IsGameOn)
            {
                Restart();
            }
            else
            {
                GameManager.Instance.SavedData.SaveStage(this, GameManager.Instance.Stage, GameManager.Instance.Planet);
                Camera.main.GetComponent<FadeInOut>().FadeOut(() =>
                {
                    SceneManager.LoadScene("stageMenu");
                });
            }
        }
    }

    // update the cost
    private void UpdateCost()
    {
        float sum = 0;
        foreach (var joint in AllJoints)
        {
            sum += joint.Cost;
        }
        foreach (var wheel in Wheels)
        {
            // A motored wheel costs 200 and a plain wheel 60, and each rocket adds 500 on top of
            // the joint costs. For example, two joints costing 30 each, one motored wheel and one
            // rocket give 60 + 200 + 500 = 760.
            sum += wheel.GetComponent<Wheel>().IsMotored ? 200 : 60;
        }
        foreach (var rocket in Rockets)
        {
            sum += 500;
        }
        // The float sum is truncated to an int for the budget.
        GameManager.Instance.Budget = (int)sum;
    }

    // what to do to start game
    public void Go()
    {
        // The design is saved before the run starts, so the built vehicle is what gets stored.
        GameManager.Instance.SavedData.SaveStage(this, GameManager.Instance.Stage, GameManager.Instance.Planet);

        GameManager.Instance.IsGameOn = true;
        GameManager.Instance.CantHurt = false;
        foreach (var anchor in Anchors)
        {
            // Anchors may now move but still cannot rotate; wheels and rockets lose all
            // constraints.
            anchor.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
            // Start rotations are computed after physics is released and receive this handler.
            anchor.GetComponent<Anchor>().CalculateStartRotations(this);
        }
        foreach (var wheel in Wheels)
        {
            wheel.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        }
        foreach (var rocket in Rockets)
        {
            rocket.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        }

        BuildAreaRenderer.enabled = false;
        // The camera zooms out to size 7 for the run; Restart sets it back to 5 for building.
        Camera.main.GetComponent<Camera2DFollow>().SetSize(7.0f);
    }

    // what to do to re-build
    public void Clear()
    {
        // Iterating backwards lets RemoveAt run without skipping entries. Fixed anchors placed by
        // Initialize are kept.
        for (int i = Anchors.Count - 1; i >= 0; i--)
        {
            if (!Anchors[i].GetComponent<Anchor>().IsFixed)
            {
                Destroy(Anchors[i]);
                Anchors.RemoveAt(i);
            }
        }
        foreach (var joint in AllJoints)
        {
            Destroy(joint.joint);
        }
        AllJoints.Clear();
        foreach(var wheel in Wheels)
        {
            Destroy(wheel);
        }
        foreach(var rocket in Rockets)
        {
            Destroy(rocket);
        }
        Wheels.Clear();
        Rockets.Clear();

        // The undo history is emptied because none of its objects exist any more.
        LastProcesses.Clear();
    }

    // to undo building process
    public void Undo()
    {
        if (LastProcesses != null && LastProcesses.Count > 0)
        {
            // Only the most recent process is reversed. Its joint is removed first, then its added
            // object, if it has either.
            var last = LastProcesses.LastOrDefault();

            //if there is joint, then remove the joint first
            if (last.AddedJoint != null)
            {
                AllJoints.Remove(last.AddedJoint);
                Destroy(last.AddedJoint.joint);
            }

            if (last.AddedObject != null)
            {
                // A rocket or wheel is destroyed directly, while an anchor goes through
                // DeleteAnchor so attached parts, joints and their processes are also cleaned up.
                if (last.AddedObject.GetComponent<Rocket>() != null)
                {
                    Rockets.Remove(last.AddedObject);
                    Destroy(last.AddedObject);
                }
                if (last.AddedObject.GetComponent<Wheel>() != null)
                {
                    Wheels.Remove(last.AddedObject);
                    Destroy(last.AddedObject);
                }
                if (last.AddedObject.GetComponent<Anchor>() != null)
                {
                    DeleteAnchor(last.AddedObject);
                }
            }

            // DeleteAnchor may already have removed this process from the list.
            if(LastProcesses.Contains(last))
            {
                LastProcesses.Remove(last);
            }
        }
        // Selection is cleared so the mark does not point at a destroyed object.
        SelectedAnchor = null;
    }

    // to delete anchor
    public void DeleteAnchor(GameObject anchor)
    {
        //remove attached rocket
        for (int i = Rockets.Count - 1; i >= 0; i--)
        {
            // When the anchor carries a rocket, only that rocket and its process are removed and
            // the method returns; the anchor and its joints stay. Wheels are handled the same way
            // below.
            if (Rockets[i].GetComponent<HingeJoint2D>().connectedBody.gameObject == anchor)
            {
                var process = GetFromLastProcesses(Rockets[i]);
                if(process != null)
                {
                    LastProcesses.Remove(process);
                }
                Destroy(Rockets[i]);
                Rockets.RemoveAt(i);
                return;
            }
        }

        //remove attached wheel
        for (int i = Wheels.Count - 1; i >= 0; i--)
        {
            if (Wheels[i].GetComponent<HingeJoint2D>().connectedBody.gameObject == anchor)
            {
                var process = GetFromLastProcesses(Wheels[i]);
                if (process != null)
                {
                    LastProcesses.Remove(process);
                }
                Destroy(Wheels[i]);
                Wheels.RemoveAt(i);
                return;
            }
        }
        //remove connected joints
        for (int i = AllJoints.Count - 1; i >= 0; i--)
        {
            // Every joint touching the anchor on either end is destroyed, along with the process
            // that recorded it. The backwards loop keeps indices valid during RemoveAt.
            if (AllJoints[i].a == anchor || AllJoints[i].b == anchor)
            {
                var process = GetFromLastProcesses(null, AllJoints[i]);
                if (process != null)
                {
                    LastProcesses.Remove(process);
                }
                Destroy(AllJoints[i].joint);
                AllJoints.RemoveAt(i);
            }
        }

        // Finally the anchor's own creation record, the anchor itself and the selection are
        // removed.
        var ancProc = GetFromLastProcesses(anchor);
        if (ancProc != null)
        {
            LastProcesses.Remove(ancProc);
        }
        Anchors.Remove(anchor);
        Destroy(anchor);
        SelectedAnchor = null;
    }

    // get the process with given object 
    private Process GetFromLastProcesses(GameObject obj, BaseJoint addedJoint = null)
    {
        if (LastProcesses == null || LastProcesses.Count == 0)
            return null;

        // A process matches only if both its object and its joint equal the arguments. Passing
        // only an object finds processes that added no joint, and passing null with a joint finds
        // joint-only processes.
        return LastProcesses.Where(p => p.AddedObject == obj && p.AddedJoint == addedJoint).FirstOrDefault();
    }

    // what to do to restart the game
    public void Restart(bool play = false)
    {
        // Both buttons reappear, and the game state goes back to the build phase with no damage,
        // zero time and full fuel.
        button1.SetActive(true);
        button2.SetActive(true);
        GameManager.Instance.IsGameOn = false;
        GameManager.Instance.Damage = 0;
        GameManager.Instance.Time = 0;
        GameManager.Instance.Fuel = GameManager.MaxFuel;

        foreach (var anchor in Anchors)
        {
            // Every part returns to its recorded position, then the chassis is reset to its loaded
            // position with no rotation.
            anchor.GetComponent<Anchor>().ReturnPosition();
        }
        foreach (var wheel in Wheels)
        {
            wheel.GetComponent<Wheel>().ReturnPosition();
        }
        foreach (var rocket in Rockets)
        {
            rocket.GetComponent<Rocket>().ReturnPosition();
        }

        MassObj.transform.localEulerAngles = new Vector3();
        MassObj.transform.position = _loadStartPos;

        if (play)
        {
            // With play set, the run restarts after a short delay instead of returning to the
            // build view.
            DelayedGo(0.5f);
            hideButton();
        }
        else
        {
            BuildAreaRenderer.enabled = true;
            Camera.main.GetComponent<Camera2DFollow>().SetSize(5.0f);
        }
    }

    public void DelayedGo(float seconds)
    {
        StartCoroutine(DoDelayedGo(seconds));
    }

    private System.Collections.IEnumerator DoDelayedGo(float seconds)
    {
        hideButton();
        // The game is marked running and invulnerable at once, while physics settles before Go.
        GameManager.Instance.IsGameOn = true;
        GameManager.Instance.CantHurt = true;

        BuildAreaRenderer.enabled = false;

        // During the wait, damage is zeroed and the time stamp reset every 0.2 s. For 0.5 s the
        // loop runs three times (0.2, 0.4, 0.6), then Go clears CantHurt and starts the run.
        yield return new WaitForSeconds(0.05f);
        GameManager.Instance.Damage = 0;
        float time = 0;
        while (time < seconds)
        {
            yield return new WaitForSeconds(0.2f);
            GameManager.Instance.Damage = 0;
            GameManager.Instance.ResetTimeStamp();
            time += 0.2f;
        }

        Go();
    }

    // get the radius of given anchor
    public float GetRadiusOfAnchor(GameObject anchor)
    {
        if (anchor != null)
        {
            // The radius comes from an attached wheel's rendered width, else from an attached
            // rocket's sprite, else from the anchor itself, each halved. A null anchor gives 0.
            var wheel = Wheels.Where(w => w.GetComponent<Wheel>().GetComponent<HingeJoint2D>().connectedBody.gameObject == anchor).FirstOrDefault();
            if (wheel != null)
            {
                return wheel.GetComponent<Renderer>().bounds.size.x / 2f;
            }
            var rocket = Rockets.Where(r => r.GetComponent<Rocket>().GetComponent<HingeJoint2D>().connectedBody.gameObject == anchor).FirstOrDefault();
            if (rocket != null)
            {
                return rocket.GetComponent<Rocket>().Sprite.GetComponent<Renderer>().bounds.size.x / 2f;
            }
            return anchor.GetComponent<Renderer>().bounds.size.x / 2f;
        }
        return 0f;
    }

    // check whether the give area is empty or not
    public List<GameObject> CheckHitTest(float x, float y, float radius, bool includeSelectedAnchor, bool includeChassis, bool ignoreAnchors = false)
    {
        // Each part counts as hit when the distance from (x, y) to its centre is less than radius
        // plus half its rendered width. For example, with radius 0.3 and an anchor 0.4 wide, it is
        // hit when closer than 0.5. Shadow parts are always skipped.
        List<GameObject> result = new List<GameObject>();
        // check anchor
        foreach (var anchor in Anchors)
        {
            if (ignoreAnchors == true)
                continue;

            if (anchor.GetComponent<Anchor>().IsShadow == true)
                continue;

            // Unless includeSelectedAnchor is set, the selected anchor is skipped, and so are
            // wheels and rockets hinged to it.
            if (anchor != SelectedAnchor || includeSelectedAnchor)
            {
                float d = Mathf.Sqrt(Mathf.Pow(x - anchor.transform.position.x, 2) + Mathf.Pow(y - anchor.transform.position.y, 2));
                if (d < radius + anchor.GetComponent<Renderer>().bounds.size.x/2)
                    result.Add(anchor);
            }
        }
        // check wheels
        foreach (var wheel in Wheels)
        {
            if (wheel.GetComponent<Wheel>().IsShadow == true)
                continue;

            if (includeSelectedAnchor || wheel.GetComponent<HingeJoint2D>().connectedBody.gameObject != SelectedAnchor)
            {
                float d = Mathf.Sqrt(Mathf.Pow(x - wheel.transform.position.x, 2) + Mathf.Pow(y - wheel.transform.position.y, 2));
                if (d < radius + wheel.GetComponent<Renderer>().bounds.size.x / 2)
                    result.Add(wheel);
            }
        }
        // check rockets
        foreach (var rocket in Rockets)
        {
            if (rocket.GetComponent<Rocket>().IsShadow == true)
                continue;

            if (includeSelectedAnchor || rocket.GetComponent<HingeJoint2D>().connectedBody.gameObject != SelectedAnchor)
            {
                float d = Mathf.Sqrt(Mathf.Pow(x - rocket.transform.position.x, 2) + Mathf.Pow(y - rocket.transform.position.y, 2));
                if (d < radius + rocket.GetComponent<Rocket>().Sprite.GetComponent<Renderer>().bounds.size.x / 2)
                    result.Add(rocket);
            }
        }
        // check chassis
        if (includeChassis)
        {
            var sizeX = MassObj.GetComponent<Renderer>().bounds.size.x;
            var sizeY = MassObj.GetComponent<Renderer>().bounds.size.y;

            // The chassis test checks its rendered box enlarged by radius on every side.
            if (x + radius > MassObj.transform.position.x - sizeX / 2)
                if (x - radius < MassObj.transform.position.x + sizeX / 2)
                    if (y + radius > MassObj.transform.position.y - sizeY / 2)
                        if (y - radius < MassObj.transform.position.y + sizeY / 2)
                            result.Add(MassObj);
        }
        return result;
    }

    // check whether the clicked position is in the area where we can build some stuffs
    public bool IsFreeArea(float x, float y)
    {
        // The inequalities are strict, so points exactly on the build area border are not free.
        if (x > buildArea.x && y > buildArea.y && x < buildArea.x + buildArea.width && y < buildArea.y + buildArea.height)
            return true;

        return false;
    }

    public void PlayOneShot(AudioClip clip)
    {
        SoundSource.PlayOneShot(clip);
    }

    // update the selection position
    public void UpdateSelectionMark(bool ignoreAnchors = false, bool enableWhenAnchor = false)
    {
        if (SelectedAnchor != null)
        {
            SelectionMark.transform.position = SelectedAnchor.transform.position;
            // The mark is scaled to the larger of the selected part's radius and the current
            // action's radius, plus 0.05 so it shows around the part.
            float radius = Mathf.Max(GetRadiusOfAnchor(SelectedAnchor), Utils.GetRadiusOfAction(Action)) + 0.05f;
            SelectionMark.transform.localScale = new Vector3(radius, radius, 1);
            SelectionMark.GetComponent<Renderer>().enabled = true;
            // decide color
            var hits = CheckHitTest(SelectedAnchor.transform.position.x, SelectedAnchor.transform.position.y, Utils.GetRadiusOfAction(Action), false, true, ignoreAnchors && !enableWhenAnchor);
            // Green means nothing is in the way, or at least one hit is an anchor. Otherwise the
            // mark turns red.
            if (hits.Count == 0 || hits.Where(a => a.GetComponent<Anchor>()).Count() > 0)
            {
                SelectionMark.GetComponent<SpriteRenderer>().color = new Color(0f, 1f, 0f);
            }
            else
            {
                SelectionMark.GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 0f);
            }
        }
        else
        {
            SelectionMark.GetComponent<Renderer>().enabled = false;
        }
    }

    // turn on/off rockets
    public void Thrust(bool value)
    {
        // With no fuel left, the request is turned into switching every rocket off.
        if (GameManager.Instance.Fuel <= 0)
            value = false;

        var rockets = Rockets.Select(r => r.GetComponent<Rocket>()).ToList();
        foreach (var rocket in rockets)
        {
            rocket.Thrust = value;
        }
        if(value)
        {
            // While thrusting, fuel drops by 10 per second of frame time.
            GameManager.Instance.Fuel -= 10 * Time.deltaTime;
        }
    }

    public void zoom()
    {
        camera.setZoom();
        moveButtons();
    }

    public void unZoom()
    {
        camera.unZoom();
        moveButtons();
    }

    private void moveButtons()
    {
        // Restarting the clock and zeroing time makes Update animate from the current positions.
        startTime = Time.time;
        time = 0;
        if(isVisible == true)
        {
            // When visible, the menu slides from the offset move (15% of screen width) back to 0
            // and the down button goes to its hidden origin. Otherwise both slide the other way.
            // The start is always the button's current position.
            currentPos = move;
            isVisible = false;
            targetPos = 0;
            downButtonMove = downButtonOrigin;
            downButtoncurrent = downButton.position;
        }
        else
        {
            currentPos = 0;
            isVisible = true;
            targetPos = move;
            downButtonMove = downButtonTarget;
            downButtoncurrent = downButton.position;
        }
    }

    // persistence
    private void TryLoadStage()
    {
        List<AnchorData> loadedAnchors;
        List<WheelData> loadedWheels;
        List<JointData> loadedJoints;
        List<RocketData> loadedRockets;

        // The saved parts for the current stage and planet are read, then rebuilt by the builder.
        // The selection is cleared afterwards so the mark is not left on a loaded part.
        GameManager.Instance.SavedData.LoadStage(out loadedAnchors, out loadedWheels, out loadedJoints, out loadedRockets, GameManager.Instance.Stage, GameManager.Instance.Planet);

        Builder.LoadStage(loadedAnchors, loadedWheels, loadedJoints, loadedRockets);

        SelectedAnchor = null;
    }

    public void hideButton()
    {
        // Both buttons are hidden during a run; Restart shows them again.
        button1.SetActive(false);
        button2.SetActive(false);
    }
}
