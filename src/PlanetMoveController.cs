/*
 * Slides the object it is attached to between four preset x positions and scrolls a starry-sky
 * background, both eased over one second in Update. Start finds the highlight and background by
 * scene path and name and derives positions from the current screen resolution. moveRight and
 * moveLeft capture the start state, change the index and step the highlight 80 units. selectedPos
 * has no bounds check, so callers must keep it within 0..3.
 */
using UnityEngine;

public class PlanetMoveController : MonoBehaviour {

    private Transform highlight, background;

    private int selectedPos;
    private Transform t;

    private float time = 1f, duration = 1f;
    private int canvasY;

    private float backgroundCurrentPos, backgroundTargetPos;
    private float startTime;
    private float currentPos;
    private float[] positions;

    // Use this for initialization
    void Start () {
        t = transform;
        highlight = GameObject.Find("Canvas/PlanetList/Highlight").transform;
        background = GameObject.Find("starry sky").transform;
        Resolution a = Screen.currentResolution;
        // Each entry is one width left of the previous one. a.width / 2 is integer division, so an
        // odd width drops its half.
        positions = new float[] { a.width / 2, -(a.width / 2), -(a.width * 1.5f), -(a.width * 2.5f) };
        // The row sits at half the screen height.
        canvasY = a.height / 2;
    }
	
	// Update is called once per frame
	void Update () {
        move();
    }

    public void move() {
        // The elapsed ratio is clamped to 1, so time reaches exactly 1; then the easing stops
        // being recomputed and the lerp holds at its end.
        if (time != 1f)
        {
            time = Mathf.Clamp01((Time.time - startTime) / duration);
            time = Mathf.Sin(time * Mathf.PI * 0.5f);
            time = time * time * time * (time * (6f * time - 15f) + 10f);
        }
        // Lerps from currentPos, the x captured by setMove, so each move restarts from where the
        // object was when it was triggered.
        t.position = Vector3.Lerp(new Vector3(currentPos, canvasY, 0), new Vector3(positions[selectedPos], canvasY, 0), time);
        background.position = Vector3.Lerp(new Vector3(backgroundCurrentPos, 0, 0), new Vector3(backgroundTargetPos, 0, 0), time);
    }

    public void moveRight() {
        setMove();
        selectedPos++;
        moveHL_right();
        Debug.Log("asd1");
        setBackgroundRight();
    }


    private void setBackground(System.Action action)
    {
        backgroundCurrentPos = background.position.x;
    }

    public void moveLeft() {
        setMove();
        selectedPos--;
        moveHL_left();
    }

    /// <summary>
    /// Must run before selectedPos changes, because it captures the start x and restarts the easing
    /// at 0.
    /// </summary>
    private void setMove()
    {
        currentPos = t.position.x;
        startTime = Time.time;
        time = 0;
        setBackgroundLeft();
    }

    private void setBackgroundRight()
    {
        backgroundCurrentPos = background.position.x;
        Debug.Log("debug");
    }
    private void setBackgroundLeft()
    {
        backgroundCurrentPos = background.position.x;
        backgroundTargetPos = backgroundCurrentPos + 0.5f;
    }
    private void moveHL_left()
    {
        highlight.position = new Vector3(highlight.position.x - 80, highlight.position.y, highlight.position.z);
    }
    private void moveHL_right()
    {
        highlight.position = new Vector3(highlight.position.x + 80, highlight.position.y, highlight.position.z);
    }
}
