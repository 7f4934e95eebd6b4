/*
 * Builds and drives physics rockets that are hinged to an anchor and push along their own facing.
 * CreateRocket assembles the GameObject in code: a Rocket script, a sprite child with a flame
 * grandchild, a Rigidbody2D, a locked HingeJoint2D to the anchor, and a collider unless it is a
 * shadow model. Each frame Update turns the rocket with its anchor, fades shadows and grows or
 * shrinks the flame. FixedUpdate applies force whenever Thrust is set. ReturnPosition restores the
 * pose Start recorded, and RocketData copies that pose out.
 */
using UnityEngine;

/// <summary>
/// Serialisable snapshot of a rocket's start position and start rotation.
/// </summary>
public class RocketData
{
    public float X, Y;
    public float Rotation;

    public RocketData()
    {
        X = 0;
        Y = 0;
        Rotation = 0;
    }

    /// <summary>
    /// Copies the start pose rather than the current transform, so a snapshot taken mid-flight
    /// still records where the rocket began.
    /// </summary>
    public RocketData(Rocket rocket)
    {
        X = rocket.StartX;
        Y = rocket.StartY;
        Rotation = rocket.StartRotation;
    }

    public override string ToString()
    {
        // Colon-separated as "x:y:rotation", e.g. "1.5:2:30".
        return (X + ":" + Y + ":" + Rotation);
    }
}

/// <summary>
/// Rocket is attached to the anchor
/// </summary>
public class Rocket : MonoBehaviour
{
    public GameObject Sprite;
    public GameObject Flame;
    /// <summary>
    /// Start overwrites StartX and StartY with the spawn position. StartRotation is left alone
    /// there and is set through SetRotation.
    /// </summary>
    public float StartX;
    public float StartY;

    public float StartRotation;

    /// <summary>
    /// False until Start has recorded the start position; ReturnPosition does nothing before that.
    /// </summary>
    bool _initialized;
    const float ROCKET_FORCE = 75.0f;
    // ================ Texture pre-loading ===========================
    static Sprite _rocketTex;
    /// <summary>
    /// Loaded from Resources on first access and cached in a static field, so all rockets share one
    /// Sprite. A null result is retried on the next access.
    /// </summary>
    public static Sprite RocketTexture
    {
        get
        {
            if (_rocketTex == null)
            ////::: Pre-load texture --> Optimization 
                _rocketTex = Resources.Load<Sprite>("Textures/rocket");
            return _rocketTex;
        }
    }
    static Sprite _flameTex;
    static Sprite FlameTexture
    {
        get
        {
            if (_flameTex == null)
             ////::: Pre-load texture --> Optimization 
                _flameTex = Resources.Load<Sprite>("Textures/flame");
            return _flameTex;
        }
    }

    static PhysicsMaterial2D _rocketMaterial;
    static PhysicsMaterial2D RocketMaterial
    {
        get
        {
            if (_rocketMaterial == null)
                _rocketMaterial = Resources.Load<PhysicsMaterial2D>("PhysicMaterials/Anchor");
            return _rocketMaterial;
        }
    }

    /// <summary>
    /// Set only by CreateRocket. A rocket made any other way has no anchor, and Update then keeps
    /// its sprite at StartRotation.
    /// </summary>
    public Anchor ParentAnchor { get; private set; }
    // Use this for initialization
    void Start()
    {
        StartX = transform.position.x;
        StartY = transform.position.y;
        _initialized = true;
    }

    /// <summary>
    /// The rotation applied in the previous frame; each new rotation is compared against it.
    /// </summary>
    float tempRotation;
    public bool Thrust;
    // Each rocket has a state "Thrust" which through the Rocket to move.
    void FixedUpdate()
    {
        
        if (Thrust)
        {
            Rigidbody2D body = GetComponent<Rigidbody2D>();
  
            // Turns the body rotation in degrees into the unit direction (-sin, cos). At 0° the
            // push is straight up (0, 1), and at 90° it is (-1, 0), to the left. The direction is
            // then scaled by ROCKET_FORCE on every physics step.
            body.AddForce(new Vector2(-Mathf.Sin(body.rotation * Mathf.PI / 180),Mathf.Cos(body.rotation * Mathf.PI / 180)) * ROCKET_FORCE);
            // The renderer is switched on here and switched off only in Update, once the flame has
            // shrunk.
            Flame.GetComponent<Renderer>().enabled = true;
        }


    }
    void Update()
    {
        // RECTANGLE RULE: if parent is the ball, the rocket would be half transparent.     
        if (IsShadow)
        {
            // Half alpha for shadow rockets, which CreateRocket builds without a collider.
            Sprite.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
        }
        else
        {
            Sprite.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
        }
        /// It is designed to rotate amount what its' parent anchor rotates from start.
        // *** BUT *** when the rotation exceed over 180 degree, it get rotate in the wrong direction. 
        // So I made function to keep it rotating the correct direction 
        // Delta is up to 180 degree.
           
        if (ParentAnchor != null && GameManager.Instance.IsGameOn)
        {

            // the rotation obtained from its parent anchor
            float newRotation = ParentAnchor.GetCurrentRotation() + StartRotation;

            // if the new rotation is not the correct direction, it will add 180 degree. So it will rotate the correct direction.
            if (!IsValidRotation(newRotation, tempRotation))
                newRotation += 180;

            // rotate the main object
            this.GetComponent<Rigidbody2D>().rotation = newRotation;
            // thene rotate the sprite also --> Because I want to make the rotating animation.
            Sprite.transform.eulerAngles = new Vector3(0,0,newRotation);

            // Save the rotation of this frame, and compare it in next 
            tempRotation = newRotation;
        }
        // Otherwise simply rotate it by 'StartRotation'
        else
        {
            // Without an anchor, or outside play, the body is left alone and only the sprite shows
            // the start rotation. Resetting tempRotation makes the next in-game comparison start
            // from StartRotation.
            Sprite.transform.eulerAngles = new Vector3(0, 0, StartRotation);

            tempRotation = StartRotation;
        }

        if (Thrust)
        {
            // Each frame moves the scale 10·deltaTime of the way to its target, about a sixth per
            // frame at 60 fps. So the flame eases toward (1,1,1) while thrusting and toward (0,
            // 0.5, 0) otherwise.
            Flame.transform.localScale = Vector3.Lerp(Flame.transform.localScale, new Vector3(1, 1, 1), 10 * Time.deltaTime);

        }
        else
        {
            Flame.transform.localScale = Vector3.Lerp(Flame.transform.localScale, new Vector3(0, .5f, 0), 10 * Time.deltaTime);

        }

        // The off target has magnitude 0.5, so the flame falls below 0.51 as it nears that target
        // and is hidden then; a full flame measures about 1.73.
        if (Flame.transform.localScale.magnitude < .51f)
        {
            Flame.GetComponent<Renderer>().enabled = false;
  
        }

    }

    // IsValidRotation is the function for check it is correct direction or not
    // Formular is easy -- by calculating cos and sine, we can find the direction

    bool IsValidRotation(float current, float temp)
    {
        // because cos and sine needs the angle value by radian, not degree, convert it.
        current = Mathf.PI / 180 * current;
        temp = Mathf.PI / 180 * temp;

        // make two vectors by two rotation in each and compare it with cos and sine
        Vector2 VecCurrent = new Vector3(Mathf.Cos(current), Mathf.Sin(current));
        // Only angles less than 90° apart give a positive dot product. For example, previous 350°
        // and new 10° give about (0.98, -0.17) and (0.98, 0.17), dot ≈ 0.94, which is valid.
        // Previous 10° and new 200° give (0.98, 0.17) and (-0.94, -0.34), dot ≈ -0.98, so Update
        // adds 180 and uses 380°.
        Vector2 VecTemp = new Vector3(Mathf.Cos(temp), Mathf.Sin(temp));

        // If the dot products of two vectors are positive, its correct rotation
        return (Vector2.Dot(VecCurrent, VecTemp) > 0);


    }

    /// <summary>
    /// A rocket counts as a shadow exactly when it has no Collider2D. Update checks this every
    /// frame.
    /// </summary>
    public bool IsShadow { get { return GetComponent<Collider2D>() == null; } }

    // Set rocket back to its' initial state.
    public void ReturnPosition()
    {
        if (_initialized)
        {
            Rigidbody2D r = this.GetComponent<Rigidbody2D>();
            r.position = new Vector2(StartX, StartY);
            r.rotation = StartRotation;
            tempRotation = StartRotation;
            // Freezing rotation and both position axes holds the rocket at its start pose until
            // other code lifts these constraints.
            r.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY;
            Sprite.transform.eulerAngles = new Vector3(0, 0, StartRotation);
            tempRotation = 0;
        }
    }


    /// <summary>
    /// Adds a circle collider with the shared material. On a shadow rocket this also makes IsShadow
    /// false from then on.
    /// </summary>
    public void CreateCollider()
    {
        var collider = this.gameObject.AddComponent<CircleCollider2D>();
        collider.sharedMaterial = RocketMaterial;
    }


    /// <summary>
    /// Brings an angle just over 360 back once, so 370 becomes 10. The result becomes both the
    /// stored start rotation and the body's current rotation.
    /// </summary>
    public void SetRotation(float angle)
    {
        if (angle > 360)
            angle -= 360;
        StartRotation = angle;
        GetComponent<Rigidbody2D>().rotation = angle;

    }



    /// <summary>
    /// Creates the rocket.
    /// All objects have a component of Rocket script
    /// Anchor is necessary because it connect the hinge joint.
    /// Shadow - if it is the model of the ball, it has shadow rule.
    /// </summary>
    /// <returns>The rocket.</returns>
    /// <param name="anchor">Anchor.</param>
    /// <param name="shadowModel">If set to <c>true</c> shadow model.</param>
    public static GameObject CreateRocket(GameObject anchor, bool shadowModel = false)
    {
        GameObject rocket = new GameObject();
        rocket.tag = "rocket";
        rocket.transform.position = anchor.transform.position;

        Rocket rocketScript = rocket.AddComponent<Rocket>();
        // The anchor's Anchor component becomes ParentAnchor, which Update follows for rotation.
        rocketScript.ParentAnchor = anchor.GetComponent<Anchor>();


        //////////////:::::::::::::: Child 1 ::: Sprite ::::::::::::::::: 

        rocketScript.Sprite = new GameObject();
        rocketScript.Sprite.transform.parent = rocket.transform;
        rocketScript.Sprite.transform.localPosition = Vector3.zero;
        var sprRender = rocketScript.Sprite.AddComponent<SpriteRenderer>();
        // Sorting order 1 draws the sprite and the flame above renderers left at the default order
        // 0.
        sprRender.sortingOrder = 1;
 

        sprRender.sprite = RocketTexture;

        //////////////:::::::::::::: Child 2 ::: Flame ::::::::::::::::: 
        rocketScript.Flame = new GameObject();
        rocketScript.Flame.transform.parent = rocketScript.Sprite.transform;
        // The flame is parented to the sprite, so it turns with the sprite's rotation and sits 1.1
        // local units below its center.
        rocketScript.Flame.transform.localPosition = new Vector3(0, -1.1f, 0);
        var flameRender = rocketScript.Flame.AddComponent<SpriteRenderer>();
        // Starts hidden; FixedUpdate shows it when thrusting.
        flameRender.enabled = false;
        flameRender.sprite = FlameTexture;
        flameRender.sortingOrder = 1;

        // Change the scale of overall rocket to 0.9 so it fits the ball.

        float scale = 0.9f;
        rocket.transform.localScale = new Vector3(scale, scale, scale);

        // The mass of the rocket is set 2.
        var rigitbody = rocket.AddComponent<Rigidbody2D>();
        rigitbody.mass = 2;
        // Hinge joint on the rocket is initialized 
        var joint = rocket.AddComponent<HingeJoint2D>();
        joint.connectedBody = anchor.GetComponent<Rigidbody2D>();
        // The connected anchor is the center of anchor DEFAULT  --> So no need to set anchor position

        joint.useLimits = true;
        JointAngleLimits2D limits = new JointAngleLimits2D();
        // Limits of 0 to 0 stop the rocket from swinging about the hinge, so it keeps a fixed
        // angle relative to the anchor.
        limits.max = 0;
        limits.min = 0;
        joint.limits = limits;

        joint.useMotor = false;
        // if it is not the model of the ball, it needs collider(circle)
        if (!shadowModel)
        {
            rocketScript.CreateCollider();
        }
        return rocket;
    }


}
