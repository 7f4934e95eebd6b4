using UnityEngine;

/// <summary>
/// Keeps the background sprite behind the stage: centred on the stage's bounds and scaled evenly
/// so that it covers them.
/// </summary>
public class BackgroundHandler : MonoBehaviour
{
    public Renderer Foreground;

    private SpriteRenderer _renderer;

    private void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        Bounds stage = Foreground.bounds;
        // The sprite's size at scale 1, taken from its bounds at the current scale.
        float spriteW = _renderer.bounds.size.x / transform.localScale.x;
        float spriteH = _renderer.bounds.size.y / transform.localScale.y;
        // The larger factor, so both sides are covered; the same on x and y keeps the art's shape.
        float scale = Mathf.Max(stage.size.x / spriteW, stage.size.y / spriteH);

        // Further from the camera than the stage, which is drawn in front of it.
        transform.position = new Vector3(stage.center.x, stage.center.y, stage.center.z + 10);
        transform.localScale = new Vector3(scale, scale, 1);
    }
}
