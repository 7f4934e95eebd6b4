/*
 * Makes an orthographic camera follow a target Transform, leading it in the direction of motion
 * during a run and keeping its x within the width of the Ground renderer. Awake measures a
 * zoomed-out size against buildArea, then resets the size to 5. setZoom, unZoom and SetSize start
 * an eased size transition that UpdateSize advances each frame, before Update moves the camera.
 * Until both Ground and target are assigned, Update keeps retrying Initialize and does no
 * following.
 */
using UnityEngine;
using System;

public class Camera2DFollow : MonoBehaviour
{

    public Transform target;
    public float damping = 2;
    /// <summary>
    /// lookAheadFactor scales the target's speed into a lead offset. Below lookAheadMoveThreshold,
    /// in units per second, the lead eases back toward zero at lookAheadReturnSpeed.
    /// </summary>
    public float lookAheadFactor = 3;
    public float lookAheadReturnSpeed = 0.7f;
    public float lookAheadMoveThreshold = 0.1f;

    /// <summary>
    /// Size transition state: startTime and duration define the transition from currentSize to
    /// targetSize, time holds the eased progress, and zoomSize is the size found in Awake.
    /// </summary>
    private float time = 1;
    private float duration = 0.6f;
    private bool zoom = true;
    private float startTime;
    private float currentSize;
    private float zoomSize;
    private float y;
    private float x;
    private float restriction;
    private Camera _camera;
    public Renderer buildArea;
    public Renderer sizeCheck;
    private bool yORx;
    private float targetSize = 5;
    public float CameraW { get; set; }
    public LineController lines;

    private float m_OffsetZ;
    private Vector3 m_LastTargetPosition;
    private Vector3 m_CurrentVelocity;
    private Vector3 m_LookAheadPos;

    public Transform Ground;
    public float minX;
    public float maxX;
    public float xMoveDelta;
    public float yMoveDelta;

    private void Awake()
    {
        _camera = GetComponent<Camera>();
        Initialize();
        Vector3 point = _camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        Vector3 p2 = _camera.ScreenToWorldPoint(new Vector3(0, 0, 0));
        x = point.x - p2.x;
        y = point.y - p2.y;
        // Steps the size down by 0.1 while the view is larger than buildArea on both axes. The
        // first size at which either axis fits becomes zoomSize, after which the camera returns to
        // size 5.
        while (y - buildArea.bounds.size.y > 0 && x - buildArea.bounds.size.x > 0)
        {
            _camera.orthographicSize -= 0.1f;
            point = _camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
            p2 = _camera.ScreenToWorldPoint(new Vector3(0, 0, 0));
            x = point.x - p2.x;
            y = point.y - p2.y;
        }
        zoomSize = _camera.orthographicSize;
        _camera.orthographicSize = 5f;
    }

    private bool _initialized;

    private void Initialize()
    {
        // Requires both Ground and target; otherwise _initialized stays false and Update calls
        // this again on the next frame.
        if (Ground != null && target != null)
        {
            _initialized = true;

            // Keeps the camera's z offset from the target so following preserves depth, and
            // detaches the camera from its parent.
            m_OffsetZ = (transform.position - target.position).z;
            transform.parent = null;
            // Half the ground width minus half the visible width, minus a 0.2 margin. A 40-wide
            // ground seen through a 10-wide view gives maxX = 14.8; the range is symmetric about
            // world x = 0.
            maxX = Ground.GetComponent<Renderer>().bounds.size.x / 2 - (Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0)).x - Camera.main.ScreenToWorldPoint(new Vector2(0, 0)).x) / 2 - 0.2f;
            minX = -maxX;

            m_LastTargetPosition = GetTargetPos();

            CameraW = (Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0)) - Camera.main.ScreenToWorldPoint(new Vector2(0, 0))).x;
        }
    }

    private Vector3 GetTargetPos()
    {

        float x = target.position.x;
        // The followed point is clamped to the same range as the camera.
        x = Mathf.Min(x, maxX);
        x = Mathf.Max(x, minX);


        float y = 0;
        if (zoom)
        {
            y = target.position.y;
        }
        else
        {
            // In this branch the followed point is lowered by 0.6 outside a run.
            y = target.position.y - (GameManager.Instance.IsGameOn ? 0 : 0.6f);
        }
        Vector3 targetPos = new Vector3(x, y, target.position.z);
        return targetPos;
    }


    //this method will scale and move camera to show full map or level
    public void setZoom()
    {
        // Restarts the transition from the current size toward zoomSize over 0.6 s. unZoom does
        // the same toward 5, and SetSize toward any size over 2.5 s.
        duration = 0.6f;
        currentSize = Camera.main.orthographicSize;
        time = 0;
        startTime = Time.time;
        targetSize = zoomSize;
    }
    public void unZoom()
    {
        duration = 0.6f;
        currentSize = Camera.main.orthographicSize;
        time = 0;
        startTime = Time.time;
        targetSize = 5;
    }

    public void SetSize(float size)
    {
        duration = 2.5f;
        currentSize = Camera.main.orthographicSize;
        targetSize = size;
        startTime = Time.time;
        time = 0;
    }

    private void UpdateSize()
    {
        // Stops adjusting once the size is within 0.02 of the target.
        if (Mathf.Abs(_camera.orthographicSize - targetSize) > 0.02f)
        {
            if (time < .99f)
            {
                // Raw progress is eased first by a sine, then by 6t⁵ − 15t⁴ + 10t³. Halfway
                // through the duration, 0.5 becomes 0.707 and then about 0.85, so the size is 85%
                // of the way to targetSize; once time reaches 0.99 it is no longer recomputed.
                time = (Time.time - startTime) / duration;
                time = Mathf.Sin(time * Mathf.PI * 0.5f);
                time = time * time * time * (time * (6f * time - 15f) + 10f);
            }
            _camera.orthographicSize = Mathf.Lerp(currentSize, targetSize, time);
        }
        // The clamp range and width are recomputed every frame because they depend on the current
        // orthographic size, once Ground is set.
        if (Ground != null)
        {
            maxX = Ground.GetComponent<Renderer>().bounds.size.x / 2 - (Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0)).x - Camera.main.ScreenToWorldPoint(new Vector2(0, 0)).x) / 2 - 0.2f;
            minX = -maxX;
        }
        CameraW = (Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0)) - Camera.main.ScreenToWorldPoint(new Vector2(0, 0))).x;
    }


    private void Update()
    {
        UpdateSize();

        if (_initialized)
        {

            Vector3 targetPos = GetTargetPos();
            // Per-second velocity of the clamped target since the last frame.
            xMoveDelta = (targetPos.x - m_LastTargetPosition.x) / Time.deltaTime;
            yMoveDelta = (targetPos.y - m_LastTargetPosition.y) / Time.deltaTime;


            bool updateLookAheadTarget = Mathf.Abs(xMoveDelta) > lookAheadMoveThreshold || Mathf.Abs(yMoveDelta) > lookAheadMoveThreshold;

            // While playing and moving faster than the threshold, the lead is velocity times
            // lookAheadFactor, clamped to ±8; vertically only a quarter of the factor is used. At
            // speed 2 with factor 3 the lead is 6, and at speed 4 it clamps to 8. Otherwise the
            // lead decays toward zero.
            if (updateLookAheadTarget && GameManager.Instance.IsGameOn)
            {
                // Is Game on

                float lookAheadX = Math.Min(xMoveDelta * lookAheadFactor, 8f);

                lookAheadX = Math.Max(lookAheadX, -8);



                float lookAheadY = Math.Min(yMoveDelta * lookAheadFactor * 0.25f, 8f);



                lookAheadY = Math.Max(lookAheadY, -8);

                
                
                m_LookAheadPos = Vector3.right * lookAheadX + Vector3.up * lookAheadY;
            }
            else
            {
                m_LookAheadPos = Vector3.Lerp(m_LookAheadPos, Vector3.zero, Time.deltaTime * lookAheadReturnSpeed);
            }

            Vector3 aheadTargetPos = targetPos + m_LookAheadPos + Vector3.forward * m_OffsetZ;

            // While playing, the smoothing time shrinks as the camera falls behind: with damping
            // 2, a gap of 3 gives 0.3 + 2/4 = 0.8 s, and no gap gives 2.3 s. Outside a run it is a
            // fixed 0.5 s.
            float totalDamping = GameManager.Instance.IsGameOn ? 0.3f + damping / (1 + (aheadTargetPos - transform.position).magnitude) : 0.5f;

            Vector3 newPos = Vector3.SmoothDamp(transform.position, aheadTargetPos, ref m_CurrentVelocity, totalDamping);
            // Clamped again after smoothing because the lead can push the camera past the ground's
            // edge.
            newPos.x = Mathf.Min(maxX, newPos.x);
            newPos.x = Mathf.Max(minX, newPos.x);
            transform.position = newPos;
            // Saved for the next frame's velocity.
            m_LastTargetPosition = targetPos;
        }
        else
        {
            Initialize();
        }
    }
}
