/*
 * Checks what finishing a stage records and what survives a Restart. This covers the help scene
 * shown once, completion and the four badges against each stage's limits, the bests kept, and the
 * saved build. Finish puts Game into the state of a run and ends it as a win, so badge rules can
 * be tried without driving the robot. The other tests reach the goal through the stage itself.
 */
using System.Linq;
using Xunit;
using Planet = GameManager.PLanetType;

public class ProgressTests : GameTest
{
    /// <summary>The end of a run as the goal makes it, with these results.</summary>
    private static void Finish(int budget, int damage)
    {
        // The run is marked as on before the results are written and the stage is ended.
        Game.IsGameOn = true;
        Game.Budget = budget;
        Game.Damage = damage;
        Game.EndStage(true);
    }

    [Fact]
    public void HelpIsShownBeforeTheFirstStageOnly()
    {
        OpenStageMenu("Moon");
        Click("1");
        Do("wait 1");
        // The first visit to stage 1 goes to HelpScene; play there opens the stage and records
        // that help was shown.
        Assert.Equal("HelpScene", Scene);

        Click("play");
        Do("wait 2");
        Assert.Equal("ScenePolygon", Scene);
        Assert.True(Game.SavedData.IsHelpShown);

        // Going back and opening stage 1 again skips the help.
        Click("levels");
        Do("wait 1");
        Click("1");
        Do("wait 2");
        Assert.Equal("ScenePolygon", Scene);
    }

    [Fact]
    public void ReachingTheGoalCompletesTheStageWithItsBadgesAndOpensTheNext()
    {
        OpenStage("Moon", 1);
        Click("wheelBtn");
        Tap(Handler.Anchors[0].transform.position);
        // The goal is reached before play is clicked, and this does not complete the stage.
        Do("send Bot OnTriggerEnter2D Goal");
        Assert.False(Game.Completed);

        Click("play");
        Do("wait 4");
        // After play and four seconds of running, the same trigger completes the stage and stops
        // the run.
        Do("send Bot OnTriggerEnter2D Goal");
        Assert.True(Game.Completed);
        Assert.False(Game.IsGameOn);
        // completed, time, damage and budget: Moon 1 allows 9 s, 20 % and 500
        Assert.Equal(4, Game.EarnedBadgets);
        Assert.Equal(4, Game.TotalBadgets);
        Assert.Equal(Game.Time, Game.SavedData.GetBestTime(Planet.Moon, 1));
        Assert.Equal(0, Game.SavedData.GetBestDamage(Planet.Moon, 1));
        // The only part is one motor wheel, so the budget recorded is 200.
        Assert.Equal(200, Game.SavedData.GetBestBudget(Planet.Moon, 1));

        Click("levels");
        Do("wait 1");
        // Completing stage 1 has opened stage 2.
        Click("2");
        Do("wait 2");
        Assert.Equal("ScenePolygon", Scene);
        Assert.Equal(2, Game.Stage);
    }

    [Fact]
    public void TheBuildComesBackWhenTheStageIsOpenedAgainAndProgressAfterARestart()
    {
        OpenStage("Moon", 1);
        Tap(Handler.Anchors[0].transform.position);
        Tap(NearBot(-2, 1));
        var anchor = Handler.Anchors[2].transform.position;
        Click("wheelBtn");
        Tap(Handler.Anchors[0].transform.position);

        // Leaving to the stage menu and opening stage 1 again restores the anchor, the joint and
        // the wheel.
        Click("levels");
        Do("wait 1");
        Click("1");
        Do("wait 2");
        Assert.Equal(anchor, Handler.Anchors[2].transform.position);
        Assert.Single(Handler.AllJoints);
        Assert.Equal(Handler.Anchors[0].transform.position, Handler.Wheels.Single().transform.position);

        Click("rollBtn");
        Tap(Handler.Anchors[1].transform.position);
        // Escape returns to the stage menu, and Finish then records a win for Moon 1 from there.
        Do("key escape");
        Do("wait 1");
        Assert.Equal("stageMenu", Scene);
        Finish(300, 30);
        Game.RemoveAds();

        Restart();
        Assert.True(Game.SavedData.IsHelpShown);
        Assert.True(Game.SavedData.HasRemovedAds);
        Assert.True(Game.SavedData.IsStageCompleted(Planet.Moon, 1));
        Assert.Equal(30, Game.SavedData.GetBestDamage(Planet.Moon, 1));
        Assert.Equal(300, Game.SavedData.GetBestBudget(Planet.Moon, 1));
        // The total is 3: completion, time, and a budget of 300 under 500; damage of 30 is over
        // the limit of 20.
        Assert.Equal(3, Game.TotalBadgets);

        OpenStage("Moon", 1);
        Assert.Equal(anchor, Handler.Anchors[2].transform.position);
        Assert.Single(Handler.AllJoints);
        // The rolling wheel added before escape comes back too.
        Assert.Equal(new[] { true, false }, Handler.Wheels.Select(w => w.GetComponent<Wheel>().IsMotored));
    }

    [Fact]
    public void BadgesComeTheFirstTimeEachLimitIsMetAndBestsOnlyImprove()
    {
        // Moon 1 allows 9 s, 20 % damage and a budget of 500; a run in a test takes about 0 s.
        Game.Planet = Planet.Moon;
        Game.Stage = 1;
        // 501 and 21 miss the budget and damage limits by one each, so only completion and time
        // are earned.
        Finish(501, 21);
        Assert.True(Game.EarnedSuccessBadget && Game.EarnedTimeBadget);
        Assert.False(Game.EarnedDamageBadget || Game.EarnedBudgetBadget);
        Assert.Equal(2, Game.EarnedBadgets);

        // At exactly 500 and 20 the damage and budget badges come; completion and time were
        // already earned and are not counted again.
        Finish(500, 20);
        Assert.False(Game.EarnedSuccessBadget || Game.EarnedTimeBadget);
        Assert.True(Game.EarnedDamageBadget && Game.EarnedBudgetBadget);
        Assert.Equal(2, Game.EarnedBadgets);

        // Better results earn nothing new but lower the bests to 400 and 0.
        Finish(400, 0);
        Assert.False(Game.EarnedDamageBadget || Game.EarnedBudgetBadget);
        Assert.Equal(0, Game.EarnedBadgets);
        // A worse run leaves the bests as they were, and the total stays at four badges.
        Finish(700, 90);
        Assert.Equal(0, Game.SavedData.GetBestDamage(Planet.Moon, 1));
        Assert.Equal(400, Game.SavedData.GetBestBudget(Planet.Moon, 1));
        Assert.Equal(4, Game.TotalBadgets);
    }

    [Fact]
    public void TrappisBadgesAndAddedCoinsCountInTheTotal()
    {
        Game.Planet = Planet.Trappis;
        Game.Stage = 1;
        // Zero budget and zero damage meet every limit of Trappis stage 1.
        Finish(0, 0);
        Assert.True(Game.SavedData.IsStageCompleted(Planet.Trappis, 1));
        Assert.True(Game.EarnedSuccessBadget && Game.EarnedBudgetBadget);
        Assert.Equal(4, Game.EarnedBadgets);
        Assert.Equal(4, Game.TotalBadgets);

        // AddCoins and a win on Mars stage 1, with Game.Stage still 1, raise the total to 38.
        Game.AddCoins();
        Game.Planet = Planet.Mars;
        Finish(0, 0);
        Assert.Equal(38, Game.TotalBadgets);
    }
}
