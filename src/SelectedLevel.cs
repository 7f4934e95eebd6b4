using UnityEngine;

public class SelectedLevel : MonoBehaviour {
    public static SelectedLevel stuff;
    public int selectedLevel { get; set; }
	// Use this for initialization
	void Awake () {
        if (stuff == null)
        {
            stuff = this;
            DontDestroyOnLoad(transform.gameObject);
        }
        else if (stuff != this)
        {
            Destroy(gameObject);
        }
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
