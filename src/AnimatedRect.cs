using UnityEngine;

/// <summary>
/// A rect that gently grows and shrinks (by 5 %) around its centre while enabled, to draw the
/// eye to a button.
/// </summary>
public class AnimatedRect
{
    private Rect _rect;
    private float _phase;

    public bool IsEnabled { get; set; }

    public AnimatedRect(float x, float y, float width, float height)
    {
        _rect = new Rect(x, y, width, height);
    }

    public void Animate(float step)
    {
        if (IsEnabled)
        {
            // Wrapped at one full sine period, so the phase stays small.
            _phase = (_phase + step) % (2 * Mathf.PI);
        }
    }

    public Rect GetRect()
    {
        float scale = 1 + Mathf.Sin(_phase) * 0.05f;
        float width = _rect.width * scale;
        float height = _rect.height * scale;
        return new Rect(_rect.x + (_rect.width - width) / 2, _rect.y + (_rect.height - height) / 2, width, height);
    }
}
