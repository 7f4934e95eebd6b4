/*
 * Opens Moon stage 1 and checks the scene built from its stage data. This covers one ground 40
 * wide with a polygon collider between walls at x = -20 and 20, the robot, build area and goal in
 * place, Moon gravity, and the building palette.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StageLoadingTests : GameTest
{
    [Fact]
    public void AStageOpensWithItsGroundRobotGoalBuildAreaAndGravity()
    {
        OpenStage("Moon", 1);

        Assert.Equal("ScenePolygon", Scene);
        var ground = GameObject.FindGameObjectsWithTag("ground").Single();
        Assert.Equal(40, ground.GetComponent<Renderer>().bounds.size.x);
        Assert.NotNull(ground.GetComponent<PolygonCollider2D>());
        Assert.Equal(-20, GameObject.Find("Wall").transform.position.x);
        Assert.Equal(20, GameObject.Find("Wall2").transform.position.x);
        // The robot, the build area and the camera start at the robot's point of the stage data.
        Assert.Equal(new Vector3(-12, 1.5f, 0), GameObject.Find("Bot").transform.position);
        Assert.Equal(new Vector3(-12, 1.5f, 0), GameObject.Find("BuildArea").transform.position);
        Assert.Equal(new Vector3(12, 1, 0), GameObject.Find("Goal").transform.position);
        Assert.Equal(-6f, Physics2D.gravity.y);
        Assert.True(Shows("steelBtn"));
        // The stone_moon sprite is not shown at first and appears only after three seconds.
        Assert.Null(Object.FindObjectsOfType<SpriteRenderer>().FirstOrDefault(r => r.sprite?.name == "stone_moon"));

        Do("wait 3");
        Assert.NotNull(Object.FindObjectsOfType<SpriteRenderer>().FirstOrDefault(r => r.sprite?.name == "stone_moon"));
    }
}
