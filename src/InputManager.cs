using UnityEngine;

/// <summary>
/// Pointer input for building, shared through one lazily created instance like GameManager.
/// </summary>
public class InputManager
{
    private static InputManager _instance;

    // Set by BuildingMenu while the thrust button is held, so that press does not count as one.
    public bool rocket;

    public static InputManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new InputManager();
            }
            return _instance;
        }
    }

    public bool IsPressing()
    {
        return Input.GetMouseButton(0) && !rocket;
    }

    // the pointer in world space, on the z = 0 plane
    public Vector3 GetWorldPosition()
    {
        var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        position.z = 0;
        return position;
    }
}
