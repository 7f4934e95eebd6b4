/*
 * Builds the playable stage at startup from resources chosen by the current planet and stage
 * number in GameManager. Start creates the ground object and places the two walls at its
 * horizontal edges. It hands the ground to the camera follower and the background, then starts the
 * collider build, places objects from the stage's text file and finally initializes the
 * BuildingHandler on the same GameObject. The ground collider is filled in over several frames by
 * a coroutine. Update fades the ground tint toward white while the game is on and toward grey
 * otherwise.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class StageHandler : MonoBehaviour
{
    private Mesh _stageMesh;
    private TextAsset _stageObjects;
    private Material _stageMaterial;
    private Sprite _bgTexture;
    private Sprite _stoneTexture;
    private PhysicsMaterial2D _groundPhysMat;
    private MeshRenderer _stageRenderer;
    private string linesStr = string.Empty;

    public Transform Bot;
    public Transform Goal;
    public Transform BuildingArea;
    public PhysicsMaterial2D StoneMaterial;
    public Transform Wall;
    public Transform Wall2;

    private Color _currentStageColor = Color.white;

    /// <summary>
    /// Loads "Stages/&lt;planet in lower case&gt;_stage_&lt;stage number&gt;" on first use and
    /// caches it per instance; a failed load leaves the field null, so the load is retried on the
    /// next access.
    /// </summary>
    private Mesh StageMesh
    {
        get
        {
            if (_stageMesh == null)
            {
                _stageMesh = Resources.Load<Mesh>("Stages/" + GameManager.Instance.Planet.ToString().ToLower() +
                                                 "_stage_" + GameManager.Instance.Stage);
            }
            return _stageMesh;
        }
    }

    /// <summary>
    /// Text read line by line by AddObjectsToStage, loaded with the same planet and stage naming as
    /// the mesh.
    /// </summary>
    public TextAsset StageObjects
    {
        get
        {
            if (_stageObjects == null)
            {
                _stageObjects = Resources.Load<TextAsset>("Stages/" + GameManager.Instance.Planet.ToString().ToLower() +
                                                 "_objects_" + GameManager.Instance.Stage);
            }
            return _stageObjects;
        }
    }

    private Material StageMaterial
    {
        get
        {
            if (_stageMaterial == null)
            {
                _stageMaterial = Resources.Load<Material>("Materials/" + GameManager.Instance.Planet.ToString().ToLower() + "StageMaterial");
            }
            return _stageMaterial;

        }
    }

    private Sprite BgTexture
    {
        get
        {
            if (_bgTexture == null)
            {
                _bgTexture = Resources.Load<Sprite>("Stages/BG1_" + GameManager.Instance.Planet.ToString().ToLower());
            }
            return _bgTexture;

        }
    }

    private Sprite StoneTexture
    {
        get
        {
            if (_stoneTexture == null)
            {
                _stoneTexture = Resources.Load<Sprite>("Textures/stone_" + GameManager.Instance.Planet.ToString().ToLower());
            }
            return _stoneTexture;

        }
    }

    private PhysicsMaterial2D GroundPhysMat
    {
        get
        {
            if (_groundPhysMat == null)
            {
                _groundPhysMat = Resources.Load<PhysicsMaterial2D>("PhysicMaterials/" + GameManager.Instance.Planet.ToString().ToLower() + "_ground");
            }
            return _groundPhysMat;

        }
    }

    private void OnGUI()
    {
    }

    /// <summary>
    /// Nothing happens until Start has created the renderer. A lerp factor of 2 * deltaTime moves
    /// the colour about 3.3% of the remaining gap per frame at 60 fps, giving a smooth exponential
    /// fade rather than a jump.
    /// </summary>
    private void Update()
    {
        if (_stageRenderer != null)
        {
            _currentStageColor = Color.Lerp(_currentStageColor, GameManager.Instance.IsGameOn ? Color.white : new Color(0.6f, 0.6f, 0.6f, 1f), 2 * Time.deltaTime);
            _stageRenderer.material.color = _currentStageColor;
        }
    }

	private void Start()
	{
	    var stage = new GameObject { tag = "ground" };
        stage.transform.position = new Vector3(0, 0, -1);
        _stageRenderer = stage.AddComponent<MeshRenderer>();
        _stageRenderer.material = StageMaterial;
        _stageRenderer.material.mainTexture.wrapMode = TextureWrapMode.Repeat;
        _stageRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
	    _stageRenderer.receiveShadows = false;
        var meshFilter = stage.AddComponent<MeshFilter>();
        meshFilter.mesh = StageMesh;
        // Mirrors the mesh in x and z. The bounds read just below are taken after this scaling.
        stage.transform.localScale = new Vector3(-1, 1, -1);

	    // The walls sit at x = ±half the rendered width, measured from x = 0, so a 40-unit-wide
	    // stage puts them at -20 and 20. This matches the stage edges when the mesh is centred on
	    // x = 0.
	    Wall.position = new Vector3(-stage.GetComponent<Renderer>().bounds.size.x / 2, 0, 0);
	    Wall2.position = new Vector3(stage.GetComponent<Renderer>().bounds.size.x / 2, 0, 0);

        Camera.main.GetComponent<Camera2DFollow>().Ground = stage.transform;
	    
	    var bg = new GameObject();
	    var sr = bg.AddComponent<SpriteRenderer>();
	    sr.sprite = BgTexture;
	    // Order -3 keeps the background behind the wheel dust (-2) and the wheels (1).
	    sr.sortingOrder = -3;
        var bgh = bg.AddComponent<BackgroundHandler>();
        bgh.Foreground = stage.GetComponent<Renderer>();

	    // The collider coroutine only starts here. The bot, goal and stones are placed, and the
	    // BuildingHandler is initialized, before the ground collider is complete.
	    AddColliderToStage(stage);
        AddObjectsToStage();
        GetComponent<BuildingHandler>().Initialize();
	}

    private void AddColliderToStage(GameObject stage)
    {
        StartCoroutine(DoAddColliderToStage(stage));
    }

    /// <summary>
    /// Drops z from every vertex and makes one collider path per mesh triangle, so 300 triangle
    /// indices give 100 paths. The method yields when i is a multiple of 6, that is after triangle
    /// 0 and then after every second triangle, so 100 triangles take about 50 frames. Until then
    /// only part of the ground is solid.
    /// </summary>
    private IEnumerator DoAddColliderToStage(GameObject stage)
    {
        var collider = stage.AddComponent<PolygonCollider2D>();
        collider.sharedMaterial = GroundPhysMat;
        var points = new Vector2[StageMesh.vertices.Length];
        for (int i = 0; i < StageMesh.vertices.Length; i++)
        {
            points[i] = new Vector2(StageMesh.vertices[i].x, StageMesh.vertices[i].y);
        }
        collider.points = points;
        collider.pathCount = StageMesh.triangles.Length/3;
        for (int i = 0; i + 2 < StageMesh.triangles.Length; i += 3)
        {
            Vector3 pos1 = StageMesh.vertices[StageMesh.triangles[i]];
            Vector3 pos2 = StageMesh.vertices[StageMesh.triangles[i + 1]];
            Vector3 pos3 = StageMesh.vertices[StageMesh.triangles[i + 2]];

            collider.SetPath(i / 3, new[]
                                                           {
                                                               new Vector2(pos1.x, pos1.y),
                                                               new Vector2(pos2.x, pos2.y),
                                                               new Vector2(pos3.x, pos3.y)
                                                           });
            if (i % 6 == 0)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Scans the objects text. An "o &lt;name&gt;" line sets the current kind when the lower-cased
    /// name contains "bot", "goal" or "stone"; any other name keeps the previous kind. Each
    /// following "v x y z" line applies a position to that kind. Several v lines under a stone
    /// create several stones, and for the bot or goal the last one wins.
    /// </summary>
    private void AddObjectsToStage()
    {
        var position = new Vector3();
        var objectType = string.Empty;

        var lines = StageObjects.text.Split('\n');

        foreach (var l in lines)
        {
            if (l.StartsWith("o "))
            {
                var typeStr = l.Substring(2).ToLower();
                if (typeStr.Contains("bot"))
                {
                    objectType = "bot";
                }
                else if (typeStr.Contains("goal"))
                {
                    objectType = "goal";
                }
                else if (typeStr.Contains("stone"))
                {
                    objectType = "stone";
                }
            }
            else if (l.StartsWith("v "))
            {
                try
                {
                    // Trimming also strips a trailing '\r' left by splitting CRLF text on '\n'. A
                    // line without exactly three fields keeps the previous position.
                    var pos = l.Substring(2).TrimEnd().TrimStart().Split(' ');
                    if (pos.Length == 3)
                    {
                        // The invariant culture makes "1.5" parse the same regardless of the
                        // device's locale. A parse failure skips the rest of that line through the
                        // catch below.
                        position.x = float.Parse(pos[0], CultureInfo.InvariantCulture);
                        position.y = float.Parse(pos[1], CultureInfo.InvariantCulture);
                        position.z = 0;
                    }

                    if (objectType == "bot")
                    {
                        // Snaps the bot to the nearest half unit: x = 3.26 doubles to 6.52, rounds
                        // to 7 and halves to 3.5. Mathf.Round sends exact halves to the even
                        // number, so 1.25 becomes 1.0.
                        position = new Vector3(Mathf.Round(position.x*2)/2, Mathf.Round(position.y*2)/2, Mathf.Round(position.z*2)/2);
                        Bot.position = position;
                        BuildingArea.position = position;
                        // Centres the camera on the bot and keeps its existing z.
                        Camera.main.transform.position = new Vector3(position.x, position.y, Camera.main.transform.position.z);
                        linesStr = "bot: " + position.x + ", " + position.y;
                    }
                    else if (objectType == "goal")
                    {
                        Goal.position = position;
                    }
                    else if (objectType == "stone")
                    {
                        CreateStone(position);
                    }
                }
                catch (Exception e)
                {
                    linesStr = e.ToString();
                }
            }
        }
    }

    private void CreateStone(Vector3 position)
    {
        StartCoroutine(CreateStoneAsync(position));
    }

    /// <summary>
    /// Each stone's coroutine starts during Start and waits three seconds, so all stones appear
    /// together about three seconds after the stage loads. They appear at z = 0 as dynamic bodies
    /// with mass 3. The polygon collider is added after the sprite is assigned.
    /// </summary>
    private IEnumerator CreateStoneAsync(Vector3 position)
    {
        yield return new WaitForSeconds(3f);
        var stone = new GameObject();
        stone.transform.position = position;
        var renderer = stone.AddComponent<SpriteRenderer> ();
        renderer.sprite = StoneTexture;
        var collider = stone.AddComponent<PolygonCollider2D>();
        collider.sharedMaterial = StoneMaterial;
        var body = stone.AddComponent<Rigidbody2D>();
        body.mass = 3;
    }
}
