using Assets.Scripts;
using UnityEngine;

public static class Utils
{
    /// <summary>
    /// Shared sprites, loaded once on first use.
    /// </summary>
    private static Sprite _anchorTex;
    private static Sprite _wheelTex;
    private static Sprite _rollTex;
    private static Sprite _rocketTex;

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

    private static Sprite WheelTexture
    {
        get
        {
            if (_wheelTex == null)
            {
                _wheelTex = Resources.Load<Sprite>("Textures/wheel");
            }
            return _wheelTex;
        }
    }

    private static Sprite RollTexture
    {
        get
        {
            if (_rollTex == null)
            {
                _rollTex = Resources.Load<Sprite>("Textures/Wheel2");
            }
            return _rollTex;
        }
    }

    private static Sprite RocketTexture
    {
        get
        {
            if (_rocketTex == null)
            {
                _rocketTex = Resources.Load<Sprite>("Textures/rocket");
            }
            return _rocketTex;
        }
    }

    // the room the given tool needs around an anchor
    public static float GetRadiusOfAction(ActionType action)
    {
        // The scales are the ones Wheel.CreateWheel and Rocket.CreateRocket give the parts.
        switch (action)
        {
            case ActionType.Wheel:
                return WheelTexture.bounds.size.x * 0.8f / 2;
            case ActionType.Roll:
                return RollTexture.bounds.size.x * 0.6f / 2;
            case ActionType.Rocket:
                return RocketTexture.bounds.size.x * 0.9f / 2;
            default:
                // Anchor and Move need only the anchor itself.
                return AnchorTexture.bounds.size.x / 2;
        }
    }
}
