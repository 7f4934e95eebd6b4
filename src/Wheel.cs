/*
 * WheelData snapshots a wheel's start position, motor flag and instance id as colon-separated
 * text. Wheel is the component on each wheel object. CreateWheel builds the object with a sprite,
 * body, hinge to an anchor, an optional motor, a child dust emitter and, unless it is a shadow, a
 * collider. Start records the start position that ReturnPosition and Release use to freeze the
 * body back in place or let it go. Collisions set a countdown that Update decrements, which
 * WheelEffectsHandler reads through IsColliding before driving the dust methods.
 */
using UnityEngine;

public class WheelData
{
    public float X, Y;
    public bool IsMotored;
    public int Id;
 
    public WheelData()
    {
        X = 0;
        Y = 0;
        IsMotored = false;
        Id = 0;
    }

    public WheelData(Wheel wheel)
    {
        X = wheel.StartX;
        Y = wheel.StartY;
        IsMotored = wheel.IsMotored;
        // GetInstanceID identifies the wheel object within the running session.
        Id = wheel.GetInstanceID();
    }

    public override string ToString()
    {
        // X = 1.5, Y = -2, motored, Id 1234 gives "1.5:-2:1:1234". The floats are formatted with
        // the current culture.
        return (X + ":" + Y + ":" + (IsMotored ? 1 : 0) + ":" + Id);
    }
}

public class Wheel : MonoBehaviour
{
    private bool _initialized = false;

    private static Sprite _wheelTex;
    private static Sprite _rollTex;
    private static Material _dust;
    /// <summary>
    /// Records which planet the cached dust material belongs to.
    /// </summary>
    private static GameManager.PLanetType _dustPlanet;
    private ParticleSystem _particles;
    private static PhysicsMaterial2D _wheelMaterial;

    public float StartX;
    public float StartY;
    /// <summary>
    /// Static values read when CreateWheel builds a joint, so changing them affects only wheels
    /// created afterwards.
    /// </summary>
    public static float MotorTorque = 4000;
    public static float MotorSpeed = 550;
    private int _collisionNum;

    public static Sprite WheelTexture
    {
        get
        {
            if (_wheelTex == null)
            {
                _wheelTex = Resources.Load<Sprite>("Textures/wheel");
            }
            return _wheelTex;

        }
    }

    public static Sprite RollTexture
    {
        get
        {
            if (_rollTex == null)
            {
                _rollTex = Resources.Load<Sprite>("Textures/Wheel2");
            }
            return _rollTex;

        }
    }

    private static Material DustMaterial
    {
        get
        {
            if (_dust == null || _dustPlanet != GameManager.Instance.Planet)
            {
                // Cached statically and loaded again when the planet changes.
                _dustPlanet = GameManager.Instance.Planet;
                _dust = Resources.Load<Material>("Materials/" + GameManager.Instance.Planet.ToString().ToLower() + "_dust");
            }
            return _dust;

        }
    }

    private static PhysicsMaterial2D WheelMaterial
    {
        get
        {
            if (_wheelMaterial == null)
            {
                _wheelMaterial = Resources.Load<PhysicsMaterial2D>("PhysicMaterials/Wheel");
            }
            return _wheelMaterial;

        }
    }


    public bool IsMotored { get; set; }

    /// <summary>
    /// A wheel counts as a shadow while it has no Collider2D. CreateWheel with shadowModel true
    /// skips the collider, and calling CreateCollider later turns it into a solid wheel.
    /// </summary>
    public bool IsShadow { get { return GetComponent<Collider2D>() == null; } }

    public bool IsColliding { get { return _collisionNum > 0; } }

    private void Start()
    {
        StartX = transform.position.x;
        StartY = transform.position.y;
        _initialized = true;
    }

    /// <summary>
    /// Shadows are drawn at half alpha. The emitter is moved below the centre by half the x scale
    /// (0.4 for a motored wheel at 0.8). Its world rotation is reset every frame, so the spinning
    /// wheel never turns it and it keeps emitting upward.
    /// </summary>
    void Update () {
        if (IsShadow)
        {
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
        }
        // Collisions reset the counter to 20 and each frame takes one off, so IsColliding stays
        // true for up to 20 frames (about 0.33 s at 60 fps) after the last contact.
        if (_collisionNum > 0)
        {
            _collisionNum--;
        }
	    _particles.transform.position = transform.position + new Vector3(0, -transform.localScale.x/2, 0);
        _particles.transform.eulerAngles = new Vector3(-90, 0, 0);
	}

    public void PlayParticleSystem(float speed)
    {
        // Dust start speed is half the wheel's speed, so 4 units/s gives 2. Play is needed the
        // first time because the emitter does not play on awake.
        _particles.startSpeed = speed / 2; 
        _particles.enableEmission = true;
        if (!_particles.isPlaying)
        {
            _particles.Play();
        }
    }

    public void StopParticleSystem()
    {
        _particles.enableEmission = false;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        _collisionNum = 20;
    }
    
    private void OnCollisionStay2D(Collision2D collision)
    {
        _collisionNum = 20;
    }

    /// <summary>
    /// Does nothing before Start has recorded the start position. It moves the body back and
    /// freezes it. Rotation and velocity are left as they are; Release removes the freeze.
    /// </summary>
    public void ReturnPosition()
    {
        if (_initialized)
        {
            var body = GetComponent<Rigidbody2D>();
            body.position = new Vector2(StartX, StartY);
            body.constraints = RigidbodyConstraints2D.FreezeAll;
        }
    }

    public void Release()
    {
        if (_initialized)
        {
            var body = GetComponent<Rigidbody2D>();
            body.constraints = RigidbodyConstraints2D.None;
        }
    }

    public void CreateCollider()
    {
        var collider = gameObject.AddComponent<CircleCollider2D>();
        collider.sharedMaterial = WheelMaterial;
    }

    /// <summary>
    /// A motored wheel uses the wheel sprite at scale 0.8 and mass 1.5; a plain one uses the second
    /// sprite at 0.6 and mass 0.3. The hinge connects to the anchor's Rigidbody2D, and if the
    /// anchor has none, the joint attaches to the world.
    /// </summary>
    public static GameObject CreateWheel(GameObject anchor, bool isMotored, bool shadowModel = false)
    {
        var wheel = new GameObject { tag = "wheel" };
        wheel.transform.position = anchor.transform.position;

        var renderer = wheel.AddComponent<SpriteRenderer>();
        renderer.sortingOrder = 1;
        renderer.sprite = isMotored ? WheelTexture : RollTexture;
        float scale = isMotored ? 0.8f : 0.6f;
        wheel.transform.localScale = new Vector3(scale, scale, scale);
        var body = wheel.AddComponent<Rigidbody2D>();
        body.mass = isMotored ? 1.5f : 0.3f;

        var joint = wheel.AddComponent<HingeJoint2D>();
        joint.connectedBody = anchor.GetComponent<Rigidbody2D>();

        if (isMotored)
        {
            joint.motor = new JointMotor2D { maxMotorTorque = MotorTorque, motorSpeed = MotorSpeed };
        }
        // The motor is on for motored wheels; their body is frozen while building, so they only
        // drive during a run.
        joint.useMotor = isMotored;

        var script = wheel.AddComponent<Wheel>();
        script.IsMotored = isMotored;

        var effect = new GameObject();
        effect.transform.parent = wheel.transform;
        effect.transform.localPosition = new Vector3();
        // At 10 particles/s with a 1.5 s lifetime, about 15 are alive at once, under the cap of
        // 25. World simulation space leaves the dust behind as the wheel moves. Order -2 draws it
        // behind the wheel (1) and in front of the background (-3).
        script._particles = effect.AddComponent<ParticleSystem>();
        script._particles.transform.RotateAround(new Vector3(), new Vector3(1, 0, 0), -90);
        script._particles.emissionRate = 10;
        script._particles.startSpeed = 3;
        script._particles.startSize = 0.15f;
        script._particles.startColor = new Color(0.3f, 0.3f, 0.3f, 0.3f);
        script._particles.gravityModifier = 1;
        script._particles.maxParticles = 25;
        script._particles.startLifetime = 1.5f;
        script._particles.loop = true;
        script._particles.playOnAwake = false;
        script._particles.simulationSpace = ParticleSystemSimulationSpace.World;
        script._particles.GetComponent<Renderer>().material = DustMaterial;
        script._particles.GetComponent<Renderer>().sortingOrder = -2;

        if (!shadowModel)
        {
            script.CreateCollider();
        }

        return wheel;
    }
}
