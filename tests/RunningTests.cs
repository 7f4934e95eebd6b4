/*
 * Builds a vehicle on Titan stage 1 with a joint, a motored wheel, a rolling wheel and a rocket,
 * then checks a run. Play frees the wheels and drives the motored one, holding the thrust button
 * burns fuel, and a hit adds damage. Replay and build each put every part, the robot included,
 * back at its start. Move shifts all parts first, so the restored positions are a real check.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RunningTests : GameTest
{
    [Fact]
    public void PlayDrivesThrustSpendsFuelHitsHurtAndReplayOrBuildPutTheVehicleBack()
    {
        // The flag is set before Restart so that Titan opens.
        Game.SavedData.HasUnlockedLevels = true;
        Restart();
        OpenStage("Titan", 1);
        var handler = Handler;
        Tap(handler.Anchors[0].transform.position);
        Tap(NearBot(-2, 1));
        Click("wheelBtn");
        Tap(handler.Anchors[0].transform.position);
        Click("rollBtn");
        Tap(handler.Anchors[1].transform.position);
        Click("rocket_btn");
        Tap(handler.Anchors[2].transform.position);
        // The robot itself is included so that its start position is checked too.
        var parts = handler.Anchors.Concat(handler.Wheels).Concat(handler.Rockets).Append(GameObject.Find("Bot")).ToList();
        var start = parts.Select(p => p.transform.position).ToList();

        Click("play");
        Do("wait 4");
        Assert.True(Game.IsGameOn);
        Assert.Equal(new[] { true, false }, handler.Wheels.Select(w => w.GetComponent<HingeJoint2D>().useMotor));
        // Running removes every constraint from the wheels' rigidbodies.
        Assert.All(handler.Wheels, w => Assert.Equal(RigidbodyConstraints2D.None, w.GetComponent<Rigidbody2D>().constraints));

        var thrust = RectOf("rocket_on");
        // The press lands 10 px inside the rocket_on button.
        Do("press " + (int)(thrust.x + 10) + " " + (int)(thrust.y + 10));
        Do("wait 1");
        Assert.True(handler.Rockets[0].GetComponent<Rocket>().Thrust);
        Do("release");
        Assert.False(handler.Rockets[0].GetComponent<Rocket>().Thrust);
        // One second of thrust uses about 10 fuel.
        Assert.InRange(Game.Fuel, GameManager.MaxFuel - 11, GameManager.MaxFuel - 9);

        // A hit short of full damage, which would fade out and rebuild on its own.
        Do("send Bot velocity 3");
        Assert.True(Game.Damage > 0);

        Move(parts);
        Click("replay");
        Assert.Equal(start, parts.Select(p => p.transform.position));
        // Replay resets damage and fuel and, after a second, the run is on again.
        Assert.Equal(0, Game.Damage);
        Assert.Equal(GameManager.MaxFuel, Game.Fuel);
        Do("wait 1");
        Assert.True(Game.IsGameOn);

        Move(parts);
        // Build restores the positions, stops the run and brings the building palette back.
        Click("build");
        Assert.Equal(start, parts.Select(p => p.transform.position));
        Assert.False(Game.IsGameOn);
        Do("wait 0.1");
        Assert.True(Shows("steelBtn"));
    }

    /// <summary>Where a run would have taken the parts.</summary>
    private static void Move(List<GameObject> parts)
    {
        foreach (var part in parts)
        {
            // Every part moves by (3, -1).
            part.transform.position += new Vector3(3, -1, 0);
        }
    }
}
