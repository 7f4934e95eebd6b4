/*
 * Spins its object about the z axis at RotationSpeed degrees per second, taking 360 off the angle
 * once it passes 360.
 */
using UnityEngine;

public class SelectionAnimator : MonoBehaviour
{
    float rotation;
    public float RotationSpeed = 20;
	// Use this for initialization
	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
        rotation +=  Time.deltaTime * RotationSpeed;
        if (rotation > 360.0f)
            rotation -= 360;
        this.transform.localEulerAngles = new Vector3(0, 0, rotation);
	}
}
