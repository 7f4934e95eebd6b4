using UnityEngine;

/// <summary>
/// The building grid: snaps points to its crossings.
/// </summary>
public class LineController : MonoBehaviour
{
    // distance between grid lines in world units
    public float spacing = 0.5f;

    public Vector3 giveGridPos(Vector3 position)
    {
        // For example, with 0.5 spacing (1.3, -0.2) becomes (1.5, 0).
        return new Vector3(Mathf.Round(position.x / spacing) * spacing, Mathf.Round(position.y / spacing) * spacing, 0);
    }
}
