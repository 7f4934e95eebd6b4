using UnityEngine;

/// <summary>
/// Plays the menu music and lives on across scenes; a copy brought by a later scene load removes
/// itself, as SelectedLevel does.
/// </summary>
public class MenuMusicHandler : MonoBehaviour
{
    public static MenuMusicHandler Instance;

    private AudioSource _source;

    // Turned off and on by the main menu's music button.
    public bool IsEnabled { get; set; } = true;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            _source = GetComponent<AudioSource>();
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        PlayMusic();
    }

    public void PlayMusic()
    {
        if (IsEnabled && !_source.isPlaying)
        {
            _source.Play();
        }
    }

    public void StopMusic()
    {
        _source.Stop();
    }
}
