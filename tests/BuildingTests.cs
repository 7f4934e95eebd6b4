/*
 * Drives the build mode of Moon stage 1 through taps and clicks, and checks what the handler
 * keeps: its anchors, joints, wheels, rockets, selected anchor and undo steps, plus the budget
 * label. Each test opens the stage first and reads the two fixed anchors as Anchors[0] and
 * Anchors[1]. Anchors made by later taps follow them in the order they were made. Budget checks go
 * through ShownBudget, which lets a frame pass so the label reflects the last input.
 */
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;

public class BuildingTests : GameTest
{
    // On Moon 1 the robot is at (-12, 1.5), its body 1.2 x 0.8; the build area is 6 x 4 around it
    // and the fixed anchors are 0.5 to each side and 1 below, on the 0.5 building grid.

    /// <summary>The budget on the label, one frame after the last input.</summary>
    private static int ShownBudget()
    {
        // One wait of 0.02 s lets the label be drawn again after the last tap or click.
        Do("wait 0.02");
        // Single throws unless exactly one drawn label starts with "Budget: ". Substring(8) skips
        // those eight characters, so "Budget: 260" yields 260.
        return int.Parse(GUI.Drawn.Single(c => c.Content != null && c.Content.StartsWith("Budget: ")).Content.Substring(8));
    }

    private static float Length(BaseJoint joint)
    {
        // The length is the distance between the joint's two end objects, which is the figure the
        // budget charges for.
        return Vector3.Distance(joint.a.transform.position, joint.b.transform.position);
    }

    [Fact]
    public void ThePaletteBuildsJointsAndWheelsAndUndoDeleteAndClearTakeThemAway()
    {
        OpenStage("Moon", 1);
        var handler = Handler;
        var left = handler.Anchors[0];
        var right = handler.Anchors[1];

        // No material button has been clicked, so the first joint is steel. The second tap makes a
        // new anchor at its free end.
        Tap(left.transform.position);
        Tap(NearBot(-2, 1));
        var steel = handler.AllJoints.Single();
        Assert.Equal(JointMaterial.Steel, steel.Material);
        // Steel costs 30 per unit of length, truncated to an int; for example, a length of 2.06
        // gives 61.
        Assert.Equal((int)(30 * Length(steel)), ShownBudget());

        Click("springBtn");
        // Anchors[2] is the free end of the steel joint. The spring starts there, and its far end
        // becomes Anchors[3].
        var first = handler.Anchors[2];
        Tap(first.transform.position);
        Tap(NearBot(-2, -1.5f));
        var spring = handler.AllJoints[1];
        Assert.Equal(JointMaterial.Spring, spring.Material);
        Assert.Same(first, spring.a);

        Click("wheelBtn");
        // A wheel placed after wheelBtn is motored; rollBtn makes the next wheel free-rolling.
        Tap(left.transform.position);
        Click("rollBtn");
        Tap(right.transform.position);
        Assert.Equal(new[] { true, false }, handler.Wheels.Select(w => w.GetComponent<Wheel>().IsMotored));
        Assert.Equal(right.transform.position, handler.Wheels[1].transform.position);
        // On top of the joints, the motor wheel costs 200 and the rolling wheel 60.
        Assert.Equal((int)(30 * Length(steel) + 40 * Length(spring) + 200 + 60), ShownBudget());

        // Undo takes the last placed part, the rolling wheel, and its 60 goes with it.
        Click("undo");
        Assert.Single(handler.Wheels);
        Assert.Equal((int)(30 * Length(steel) + 40 * Length(spring) + 200), ShownBudget());

        // Delete the last anchor: its spring joint goes with it.
        Click("steelBtn");
        // Tapping Anchors[3], the spring's far end, selects it so that erase acts on it.
        var second = handler.Anchors[3];
        Tap(second.transform.position);
        Click("erase");
        Assert.DoesNotContain(second, handler.Anchors);
        Assert.Equal(new[] { steel }, handler.AllJoints);
        // Only the spring's share leaves the budget; the steel joint and the motor wheel's 200
        // remain.
        Assert.Equal((int)(30 * Length(steel) + 200), ShownBudget());

        // Trash keeps only the two fixed anchors, empties joints and wheels, brings the budget to
        // 0 and hides undo, since nothing is left to take back.
        Click("trash");
        Assert.Equal(new[] { left, right }, handler.Anchors);
        Assert.Empty(handler.AllJoints);
        Assert.Empty(handler.Wheels);
        Assert.Equal(0, ShownBudget());
        Assert.False(Shows("undo"));
    }

    [Fact]
    public void PartsTakeOnlyFreeSpotsInTheBuildAreaAndAnchorsAreJoinedOnce()
    {
        OpenStage("Moon", 1);
        var handler = Handler;
        var left = handler.Anchors[0];
        var right = handler.Anchors[1];

        // Tapping an anchor selects it and shows the selection mark.
        Tap(left.transform.position);
        Assert.Same(left, handler.SelectedAnchor);
        Assert.True(handler.SelectionMark.GetComponent<Renderer>().enabled);

        // The build area reaches 3 to each side of the robot, so an offset of -5 is outside it.
        Tap(NearBot(-5, 1));    // outside the build area
        Tap(NearBot(0, 0));     // on the robot
        // Neither tap added an anchor, a joint or an undo step, and the selection stayed on the
        // left anchor.
        Assert.Equal(2, handler.Anchors.Count);
        Assert.Empty(handler.AllJoints);
        Assert.Empty(handler.LastProcesses);
        Assert.Same(left, handler.SelectedAnchor);

        // The robot's body reaches 0.6 to each side, so -0.9 is free. The tap makes Anchors[2],
        // joined to the left anchor and selected.
        Tap(NearBot(-0.9f, 0)); // just beside the robot
        var near = handler.Anchors[2];
        // Tapping the left anchor and then the new one would join a pair that is already joined.
        // No second joint appears, but the selection moves to the last tapped anchor.
        Tap(left.transform.position);
        Tap(near.transform.position);
        Assert.Same(near, handler.SelectedAnchor);
        Assert.Single(handler.AllJoints);

        // The right anchor is not yet joined to the selected anchor, so a second joint appears.
        Tap(right.transform.position);
        Assert.Equal(2, handler.AllJoints.Count);

        // A motor wheel there would overlap the robot.
        Click("wheelBtn");
        // The wheel is refused on the anchor beside the robot, while the right fixed anchor takes
        // it.
        Tap(near.transform.position);
        Assert.Empty(handler.Wheels);
        Tap(right.transform.position);
        Assert.Single(handler.Wheels);
    }

    [Fact]
    public void WithTheGridOnTapsSnapToItsCrossingsAndStillSelectTheRobotsAnchors()
    {
        OpenStage("Moon", 1);
        var handler = Handler;
        // The message turns on the stage's grid snapping.
        Do("send Stage grid true");

        // An offset of 0.15 is under half the 0.5 grid step, so the tap snaps back onto the fixed
        // anchor and selects it.
        Tap(handler.Anchors[1].transform.position + new Vector3(0.15f, 0.15f, 0));
        Assert.Same(handler.Anchors[1], handler.SelectedAnchor);
        // Tapping the other fixed anchor while the right one is selected joins the two.
        Tap(handler.Anchors[0].transform.position + new Vector3(-0.15f, 0.15f, 0));
        Assert.Same(handler.Anchors[0], handler.SelectedAnchor);
        Assert.Single(handler.AllJoints);

        // With the robot at (-12, 1.5), the tap falls at (-14.2, 2.3). The nearest crossings are
        // -14 and 2.5, which is (-2, 1) from the robot.
        Tap(NearBot(-2.2f, 0.8f));
        Assert.Equal(NearBot(-2, 1), handler.Anchors[2].transform.position);
        // The new joint starts at the left anchor, the one the last tap selected.
        Assert.Same(handler.Anchors[0], handler.AllJoints[1].a);
    }

    [Fact]
    public void NoMoreRocketsThanTheStageAllowsAndTheCounterShowsHowManyAreLeft()
    {
        // The flag is set before Restart, so the restarted game sees all levels unlocked and Titan
        // can be opened.
        Game.SavedData.HasUnlockedLevels = true;
        Restart();
        OpenStage("Titan", 1);
        var handler = Handler;
        Tap(handler.Anchors[0].transform.position);
        // The steel joint supplies Anchors[2], a third anchor for a third rocket attempt.
        Tap(NearBot(-2, 1));

        Click("rocket_btn");
        // The counter starts at two, the number of rockets Titan stage 1 allows.
        Assert.True(Shows("number_two"));
        Tap(handler.Anchors[0].transform.position);
        Assert.True(Shows("number_one"));
        Tap(handler.Anchors[1].transform.position);
        Assert.True(Shows("number_zero"));

        // With the counter at zero, the third tap places nothing.
        Tap(handler.Anchors[2].transform.position);
        Assert.Equal(2, handler.Rockets.Count);
        Assert.True(Shows("number_zero"));
        // Together the two rockets add 1000 to the steel joint's cost.
        Assert.Equal((int)(30 * Length(handler.AllJoints[0]) + 1000), ShownBudget());
    }

    [Fact]
    public void UndoTakesAnAnchorWithItsJointAndDeletingAnAnchorTakesItsWheelFirst()
    {
        OpenStage("Moon", 1);
        var handler = Handler;
        Tap(handler.Anchors[0].transform.position);
        Tap(NearBot(-2, 1));
        var anchor = handler.Anchors[2];
        Click("wheelBtn");
        // The wheel goes on the anchor made at the joint's free end.
        Tap(anchor.transform.position);
        Assert.Single(handler.Wheels);

        // The new anchor is still selected, so erase takes its wheel first and leaves the anchor
        // and the joint.
        Click("erase");
        Assert.Empty(handler.Wheels);
        Assert.Contains(anchor, handler.Anchors);
        Assert.Single(handler.AllJoints);

        // The wheel's step went with it, so Undo takes the anchor and its joint.
        Click("undo");
        Assert.Equal(2, handler.Anchors.Count);
        Assert.Empty(handler.AllJoints);
        Assert.Empty(handler.LastProcesses);
        Assert.Equal(0, ShownBudget());
    }
}
