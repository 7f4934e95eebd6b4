/*
 * Plays a bang when this body hits a ground-tagged object with a relative speed above 1. It ends
 * the stage as a win when the body enters a goal-tagged trigger during a run.
 */
using UnityEngine;

public class ChassisCollisionDetector : MonoBehaviour {

    AudioSource _source;

    private static AudioClip _clip = null;

    private static AudioClip CollisionClip
    {
        get
        {
            if(_clip == null)
            {
                _clip = Resources.Load<AudioClip>("Sounds/bang");
            }

            return _clip;
        }
    }


    /// <summary>
    /// Static, so the one-second gap between bangs is shared by every chassis piece. It uses
    /// realtimeSinceStartup, so the gap does not depend on the time scale.
    /// </summary>
    private static float collisionTimestamp;

    void Start() {
        // Each chassis creates its own AudioSource in Start, set to play only on demand.
        _source = gameObject.AddComponent<AudioSource>();
        _source.loop = false;
        _source.playOnAwake = false;
    }
    void Update() {

    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag.Equals("ground"))
        {
            if (coll.relativeVelocity.magnitude > 1)
            {
                PlayCollisionSound(_source);
            }
        }


    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Reaching the goal ends the run; EndStage turns IsGameOn off, so this happens once.
        if (other.gameObject.tag.Equals("goal") && GameManager.Instance.IsGameOn)
        {
            GameManager.Instance.EndStage(true);
        }
    }

    private static void PlayCollisionSound(AudioSource source)
    {
        float time = Time.realtimeSinceStartup;
        if(time - collisionTimestamp > 1) {
            source.PlayOneShot(CollisionClip,0.6f);
            collisionTimestamp = time;
        }
    }
}
