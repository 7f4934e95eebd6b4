/*
 * Keeps a single SelectedLevel alive across scene loads to carry the chosen level number. Any
 * later copy destroys its own GameObject in Awake.
 */
using UnityEngine;

public class SelectedLevel : MonoBehaviour {
    public static SelectedLevel Instance;
    public int selectedLevel { get; set; }
	// Use this for initialization
	void Awake () {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(transform.gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
