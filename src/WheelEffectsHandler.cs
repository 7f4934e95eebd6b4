/*
 * Each frame finds every object tagged "wheel", decides whether it is rolling on a surface, and
 * switches its dust on or off. One shared AudioSource fades up while any wheel is rolling and
 * fades down otherwise.
 */
using UnityEngine;

public class WheelEffectsHandler : MonoBehaviour
{
    private AudioSource Source;

    private void Start()
    {
        Source = GetComponent<AudioSource>();
    }

    private void Update()
    {
        bool isSoundOn = false;
        var wheels = GameObject.FindGameObjectsWithTag("wheel");
        foreach (var wheel in wheels)
        {
            var isMovingInGround = IsMovingInGround(wheel);
            isSoundOn = isSoundOn || isMovingInGround;
            DoEffects(wheel, isMovingInGround);
        }

        if (isSoundOn)
        {
            // Volume rises by 15% of the gap to 1 each frame (0 → 0.15 → 0.2775). Falling, it is
            // multiplied by 0.85 and stops below 0.02, which takes 25 frames from full volume.
            Source.volume += (1 - Source.volume)*0.15f;
            if (!Source.isPlaying)
            {
                Source.Play();
            }
        }
        else
        {
            Source.volume *= 0.85f;
            if (Source.volume < 0.02)
            {
                Source.Stop();
            }
        }
    }

    /// <summary>
    /// A wheel counts as rolling only within its post-collision countdown and when its speed
    /// exceeds 0.3.
    /// </summary>
    private bool IsMovingInGround(GameObject wheel)
    {
        if (wheel.GetComponent<Wheel>().IsColliding)
        {
            return wheel.GetComponent<Rigidbody2D>().velocity.magnitude > 0.3f;
        }
        return false;
    }

    private void DoEffects(GameObject wheel, bool moving)
    {
        if (moving)
        {
            wheel.GetComponent<Wheel>().PlayParticleSystem(wheel.GetComponent<Rigidbody2D>().velocity.magnitude);
        }
        else
        {
            wheel.GetComponent<Wheel>().StopParticleSystem();
        }
    }
}
