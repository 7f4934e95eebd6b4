/*
 * Sets a bot's face sprite from the shared damage total in GameManager, and adds to that total
 * when the bot's Rigidbody2D changes velocity sharply. GetDamage runs in both FixedUpdate and
 * Update. Update eases tempDamage toward the real damage and shows pain faces while it lags.
 * Otherwise a timer makes the face blink, and the dead face wins at 100 or more damage.
 */
using UnityEngine;

public class BotScript : MonoBehaviour {

	public Sprite NormalFace,LittlePainFace, OuchFace, RealSufferFace, DeadFace, BlinkFace , DamageBlinkFace;
	private float time,tempDamage;
	private bool Dead{get{return GameManager.Instance.Damage>=100;}}
	private bool LittlePain{get{return GameManager.Instance.Damage>60;}}

	/// <summary>
	/// Ouch and Suffer hold only while tempDamage lags behind the real damage; the split between
	/// them is the above-60 LittlePain threshold.
	/// </summary>
	private bool Ouch{ get{return tempDamage < GameManager.Instance.Damage && !LittlePain;}}
	private bool Suffer{ get{return tempDamage < GameManager.Instance.Damage && LittlePain;}}
	private float interval =5;
	private Vector2 tempVelocity = new Vector2 ();

	// Use this for initialization
	void Start () {
	
	}

	void FixedUpdate()
	{
		GetDamage ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		time += Time.deltaTime;

		GetDamage ();

		if (time > interval && !Ouch && !Dead && !Suffer) 
		{
			GetComponent<SpriteRenderer> ().sprite = LittlePain ? this.DamageBlinkFace : this.BlinkFace;
		}
		// The blink lasts 0.25 s past interval; the integer Random.Range then picks a whole
		// interval from 3 to 7 seconds.
		if(time>interval+0.25f)
		{
			time = 0;
			interval = Random.Range ( 3, 8);
		}

		if (Suffer) 
		{
			GetComponent<SpriteRenderer>().sprite = this.RealSufferFace;
		}
		else if (Ouch) 
		{
			GetComponent<SpriteRenderer>().sprite = this.OuchFace;
		}
		else if (LittlePain && time<interval) 
		{
			GetComponent<SpriteRenderer>().sprite = this.LittlePainFace;
		}

		if (Dead) 
		{
			GetComponent<SpriteRenderer>().sprite = this.DeadFace;
		}
		else if (!Dead && GetComponent<SpriteRenderer>().sprite == DeadFace)
		{
			GetComponent<SpriteRenderer>().sprite = this.NormalFace;
		}
			
		// Closes 20% of the gap each frame: with damage 50 and tempDamage 40, it gives 42, then
		// 43.6.
		tempDamage += (GameManager.Instance.Damage - tempDamage) * 0.2f;

		// Snaps the last tiny gap so the pain faces can end, and restarts the blink timer.
		if ((GameManager.Instance.Damage - tempDamage)<0.01f && (GameManager.Instance.Damage - tempDamage)>0 )
		{
			tempDamage = GameManager.Instance.Damage;
			time = 0;
		}

		if (time < interval && !Ouch && !Dead && !Suffer) {
			GetComponent<SpriteRenderer> ().sprite = LittlePain ? this.LittlePainFace : this.NormalFace;
		}
	}

	
	void GetDamage()
	{
		Rigidbody2D rb=GetComponent<Rigidbody2D>();
		float acceleration = ((rb.velocity - tempVelocity) / (Time.fixedDeltaTime * 10 )).SqrMagnitude()*0.05f;
		// Only a jolt scoring above 3, during an active, unfinished game where hurting is allowed,
		// adds its rounded score as damage.
		if (acceleration > 3f && GameManager.Instance.IsGameOn && !GameManager.Instance.Completed && !GameManager.Instance.CantHurt) {
			GameManager.Instance.Damage += (int)Mathf.Round (acceleration);
			Debug.Log (acceleration + ", " + GameManager.Instance.Damage);
		}
		tempVelocity = rb.velocity;
	}

}
