/*
 * Drives one looping rocket sound from the flames of all rockets in the handler's list. The volume
 * follows the largest visible flame; playback starts when it rises above zero and stops when it
 * falls back.
 */
using UnityEngine;

public class RocketEffectHandler : MonoBehaviour
{
    // handler of rockets (in BuildingHandler:: Rocket list)
    // holding for all the rockets
    public BuildingHandler Handler;
    AudioSource Source;
	// Use this for initialization
	void Start ()
    {
        Source = GetComponent<AudioSource>();
        Source.loop = true;
	}
	
	// Update is called once per frame
	void Update ()
    {
        float maxValue = 0.0f;
        if (Handler != null)
        {
            // Check all the rockets if they are thrusting. If it is, which one has the biggest thrust.
            // Sound Volume parameter is set by the biggest thrust. The actual value is between 0~1.
            foreach (var rocket in Handler.Rockets)
            {
                Rocket rocketScript = rocket.GetComponent<Rocket>();
                if (rocketScript.Flame.GetComponent<Renderer>().enabled)
                {
                    // Flame x scale eases between 0 and 1 in Rocket.Update, so the volume stays
                    // within 0..1. A hidden flame counts as 0 even while it is still shrinking.
                    maxValue = Mathf.Max(rocketScript.Flame.transform.localScale.x, maxValue);
                }
            }
        }

        Source.volume = maxValue;
        // Playing that rocket sound.
        if (maxValue > 0 && !Source.isPlaying)
        {
            Source.Play();
        }
        else if (maxValue <= 0 && Source.isPlaying)
        {
            Source.Stop();
        }
    }
}
