using Assets.Scripts;
using UnityEngine;

public static class Utils
{
    /// <summary>
    /// The anchor sprite, loaded once on first use.
    /// </summary>
    private static Sprite _anchorTex;

    // also the sprite AnchorBuilder gives new anchors
    public static Sprite AnchorTexture
    {
        get
        {
            if (_anchorTex == null)
            {
                _anchorTex = Resources.Load<Sprite>("Textures/anchor");
            }
            return _anchorTex;
        }
    }

    // the room the given tool needs around an anchor
    public static float GetRadiusOfAction(ActionType action)
    {
        // The scales are the ones Wheel.CreateWheel and Rocket.CreateRocket give the parts.
        switch (action)
        {
            case ActionType.Wheel:
                return Wheel.WheelTexture.bounds.size.x * 0.8f / 2;
            case ActionType.Roll:
                return Wheel.RollTexture.bounds.size.x * 0.6f / 2;
            case ActionType.Rocket:
                return Rocket.RocketTexture.bounds.size.x * 0.9f / 2;
            default:
                // Anchor and Move need only the anchor itself.
                return AnchorTexture.bounds.size.x / 2;
        }
    }
}
