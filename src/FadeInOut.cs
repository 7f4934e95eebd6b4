using System;
using UnityEngine;

/// <summary>
/// Dark full-screen overlay on the camera. FadeIn clears it and FadeOut darkens it over 0.4 s,
/// then the callback is called once; after a fade-out the screen stays dark until the next FadeIn.
/// </summary>
public class FadeInOut : MonoBehaviour
{
    private const float FadeTime = 0.4f;

    // 1 is fully dark. A scene starts dark and fades in by itself, since not every menu calls
    // FadeIn (the planet menu does not).
    private float _alpha = 1;
    // -1 while fading in, 1 while fading out, 0 when no fade runs.
    private int _direction = -1;
    private Action _callback;

    public void FadeIn(Action callback = null)
    {
        _direction = -1;
        _callback = callback;
    }

    public void FadeOut(Action callback)
    {
        // Callers may ask every frame (BuildingHandler does while the damage is full); a fade-out
        // already running keeps its progress and its first callback.
        if (_direction == 1)
        {
            return;
        }
        _direction = 1;
        _callback = callback;
    }

    private void Update()
    {
        if (_direction == 0)
        {
            return;
        }
        _alpha = Mathf.Clamp01(_alpha + _direction * Time.deltaTime / FadeTime);
        if (_alpha == 0 || _alpha == 1)
        {
            // Cleared before the call, so the callback may start the next fade.
            var callback = _callback;
            _callback = null;
            _direction = 0;
            if (callback != null)
            {
                callback();
            }
        }
    }

    private void OnGUI()
    {
        if (_alpha > 0)
        {
            // Lower depth than the menus' 10, so the overlay covers them.
            GUI.depth = -10;
            GUI.color = new Color(1, 1, 1, _alpha);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.blackTexture);
            GUI.color = Color.white;
        }
    }
}
