/*
 * Walks the menus from a fresh start: the main menu's music toggle, shop, start and quit buttons,
 * the planet menu's slides and badge locks, the stage menu's unlock order and badge icons, and the
 * reward video offered in both menus. Tests set saved data directly before a menu opens. They then
 * wait, usually a second, so the scene change or redraw has happened before Scene, GUI.Drawn or
 * Game are read. Planets are reached by sending PlanetMenu messages by name rather than by
 * tapping.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Shortens the enum value that most saved-data calls use.
    /// </summary>
    private const GameManager.PLanetType Moon = GameManager.PLanetType.Moon;

    private static AudioSource Music
    {
        // The menu music plays on the AudioSource of MenuMusicHandler.Instance's object.
        get { return MenuMusicHandler.Instance.GetComponent<AudioSource>(); }
    }

    [Fact]
    public void TheMainMenuTurnsTheMusicOffAndOnOpensTheShopAndStarts()
    {
        // The music is checked after a second, so the menu has had time to start it.
        Do("wait 1");
        Assert.True(Music.isPlaying);

        // The note button both stops the music and clears IsEnabled; a second click restores both.
        Click("note");
        Assert.False(Music.isPlaying);
        Assert.False(MenuMusicHandler.Instance.IsEnabled);
        Click("note");
        Assert.True(Music.isPlaying);
        Assert.True(MenuMusicHandler.Instance.IsEnabled);

        Click("shop");
        Do("wait 1");
        Assert.Equal("shop", Scene);
        Click("back");
        Do("wait 1");
        Assert.Equal("menu", Scene);

        Click("start");
        Do("wait 1");
        Assert.Equal("planetMenu", Scene);
    }

    [Fact]
    public void RateUsIsOfferedOnceMoonStage3IsDoneUntilItIsTapped()
    {
        // Completing Moon stage 2 alone does not bring the rating offer.
        Game.SavedData.SetCompletedStage(Moon, 2, true);
        Do("wait 1");
        Assert.False(Shows("rate_us"));

        Game.SavedData.SetCompletedStage(Moon, 3, true);
        // A short wait lets the menu draw rate_us once stage 3 is marked complete.
        Do("wait 0.1");
        Click("rate_us");
        Do("wait 0.1");
        // Tapping records the rating, and the button is not drawn afterwards.
        Assert.True(Game.SavedData.HasRatedGame);
        Assert.False(Shows("rate_us"));
    }

    [Fact]
    public void QuitAndEscapeEndTheProgram()
    {
        Do("wait 1");
        Click("quit");
        Do("wait 1");
        // The program keeps running; the test reads the quit request that the player loop records.
        Assert.True(PlayerLoop.QuitRequested);

        // After a fresh Restart, the escape key on the main menu is checked the same way.
        Restart();
        Do("wait 1");
        Do("key escape");
        Do("wait 1");
        Assert.True(PlayerLoop.QuitRequested);
    }

    [Fact]
    public void ThePlanetMenuShowsLockedPlanetsSlidesAndOpensTheMoon()
    {
        OpenPlanetMenu();
        // Six planets in a row, one screen width apart, the Moon in the middle.
        var planets = System.Enum.GetNames(typeof(GameManager.PLanetType));
        Assert.Equal(6, planets.Length);
        for (int i = 0; i < planets.Length; i++)
        {
            Assert.Equal(Screen.width * (i + 0.5f), GameObject.Find(planets[i]).transform.position.x);
        }
        // The Moon's progress shows 0 of its 32 badges.
        Assert.True(Shows("0/32"));
        // The five other planets are locked, each drawn with UNLOCK and the badge count it needs.
        Assert.Equal(5, GUI.Drawn.Count(c => c.Content == "UNLOCK"));
        Assert.All(new[] { "20", "45", "60", "75", "85" }, n => Assert.True(Shows(n)));

        // With no badges, Mars stays locked and the planet menu remains.
        Do("send PlanetMenu OpenMars");
        Do("wait 1");
        Assert.Equal("planetMenu", Scene);

        // A slide brings the next planet to the middle of the screen.
        Do("send PlanetMenu moveRight");
        Do("wait 1.5");
        // The 1.5 s wait lets the slide finish; the position may be up to 0.5 px off the middle.
        Assert.Equal(Screen.width / 2f, GameObject.Find("Mars").transform.position.x, 0.5f);

        Do("send PlanetMenu OpenMoon");
        Do("wait 1");
        // The Moon opens its stage menu and sets Game.Planet.
        Assert.Equal("stageMenu", Scene);
        Assert.Equal(Moon, Game.Planet);
        // Two backs lead from the stage menu to the planet menu, then to the main menu.
        Click("back");
        Do("wait 1");
        Click("back");
        Do("wait 1");
        Assert.Equal("menu", Scene);
    }

    [Fact]
    public void SlidesStopAtTheFirstAndLastPlanet()
    {
        OpenPlanetMenu();
        // At the first planet a left slide does nothing, so the right slide lands on Mars, the
        // second.
        Do("send PlanetMenu moveLeft");
        Do("send PlanetMenu moveRight");
        Do("wait 1.5");
        Assert.Equal(Screen.width / 2f, GameObject.Find("Mars").transform.position.x, 0.5f);

        // set6th jumps to the last planet. There moveRight does nothing and moveLeft brings in
        // Callisto.
        Do("send PlanetMenu set6th");
        Do("wait 1.5");
        Do("send PlanetMenu moveRight");
        Do("send PlanetMenu moveLeft");
        Do("wait 1.5");
        Assert.Equal(Screen.width / 2f, GameObject.Find("Callisto").transform.position.x, 0.5f);

        // A slide turned mid-way takes the quicker curve and stops on its planet at 30 frames a
        // second too, whose frames step past the curve's end.
        Do("send PlanetMenu moveLeft");
        Do("send PlanetMenu moveLeft");
        // 100 frames of 1/30 s make about 3.3 s of play.
        for (int i = 0; i < 100; i++)
        {
            PlayerLoop.Frame(1f / 30);
        }
        // The two left slides from Callisto end with Europa in the middle.
        Assert.Equal(Screen.width / 2f, GameObject.Find("Europa").transform.position.x, 0.5f);
    }

    [Fact]
    public void PlanetsOpenAtTheirBadgeCountOrWhenAllAreUnlocked()
    {
        OpenPlanetMenu();
        // Each planet is paired with the badge count shown on its UNLOCK label.
        foreach (var (planet, badges) in new[] { ("Mars", 20), ("Europa", 45), ("Titan", 60), ("Callisto", 75), ("Trappis", 85) })
        {
            // Bought coins count as badges.
            Game.SavedData.AddedCoins = badges - 1;
            // CalcBadgets recounts the total after the coins change. One badge short, the planet
            // stays locked.
            Game.CalcBadgets();
            Do("send PlanetMenu Open" + planet);
            Do("wait 1");
            Assert.Equal("planetMenu", Scene);

            // At the exact count the planet opens its stage menu, and back returns to the planet
            // menu.
            Game.SavedData.AddedCoins = badges;
            Game.CalcBadgets();
            Do("send PlanetMenu Open" + planet);
            Do("wait 1");
            Assert.Equal(planet, Game.Planet.ToString());
            Click("back");
            Do("wait 1");
        }
        // The Moon still opens after the loop.
        Do("send PlanetMenu OpenMoon");
        Do("wait 1");
        Assert.Equal(Moon, Game.Planet);

        Restart();
        // AddedCoins is set to 0 after Restart, so only the unlock flag can open Trappis.
        Game.SavedData.AddedCoins = 0;
        Game.SavedData.HasUnlockedLevels = true;
        OpenPlanetMenu();
        // With all levels unlocked, no UNLOCK label is drawn.
        Assert.False(Shows("UNLOCK"));
        Do("send PlanetMenu OpenTrappis");
        Do("wait 1");
        Assert.Equal("stageMenu", Scene);
    }

    [Fact]
    public void PlanetProgressCountsEachBadgeAtOrUnderItsLimit()
    {
        // Stages 1 to 5 each meet every limit exactly and earn all four badges, 20 in total.
        for (int stage = 1; stage <= 5; stage++)
        {
            Game.SavedData.SetCompletedStage(Moon, stage, true);
            Game.SavedData.SetBestTime(Moon, stage, Game.GetTimeLimit(Moon, stage));
            Game.SavedData.SetBestDamage(Moon, stage, Game.GetDamageLimit(Moon, stage));
            Game.SavedData.SetBestBudget(Moon, stage, Game.GetBudgetLimit(Moon, stage));
        }
        // Stage 6 is completed but 1 s over its time limit. The 21 shown means it adds only 1.
        Game.SavedData.SetCompletedStage(Moon, 6, true);
        Game.SavedData.SetBestTime(Moon, 6, Game.GetTimeLimit(Moon, 6) + 1);

        OpenPlanetMenu();
        Assert.True(Shows("21/32"));
        // 21 badges open Mars, which shows its own progress.
        Assert.True(Shows("0/32"));
        // At 21 badges, Mars (which needs 20) is open, so four UNLOCK labels are left.
        Assert.Equal(4, GUI.Drawn.Count(c => c.Content == "UNLOCK"));
    }

    [Fact]
    public void TheStageMenuOpensStageOneOnlyAndGoesBack()
    {
        OpenStageMenu("Moon");
        // Stage 2 is locked at first, so the click leaves the stage menu in place.
        Click("2");
        Do("wait 1");
        Assert.Equal("stageMenu", Scene);

        Click("back");
        Do("wait 1");
        Assert.Equal("planetMenu", Scene);

        Do("send PlanetMenu OpenMoon");
        Do("wait 1");
        // Stage 1 is open. Help has not been shown yet, so it leads to HelpScene with Game.Stage
        // already 1.
        Click("1");
        Do("wait 1");
        Assert.Equal("HelpScene", Scene);
        Assert.Equal(1, Game.Stage);
    }

    [Fact]
    public void AStageOpensAfterThePreviousOneOfItsPlanetOrWhenAllAreUnlocked()
    {
        // Marking help as shown lets a stage open straight into ScenePolygon.
        Game.SavedData.IsHelpShown = true;
        Game.SavedData.SetCompletedStage(Moon, 1, true);
        // Mars stage 2 does not count for the Moon, so Moon stage 3 stays locked while stage 2
        // opens.
        Game.SavedData.SetCompletedStage(GameManager.PLanetType.Mars, 2, true);
        OpenStageMenu("Moon");
        Click("3");
        Do("wait 1");
        Assert.Equal("stageMenu", Scene);
        Click("2");
        Do("wait 1");
        Assert.Equal("ScenePolygon", Scene);
        Assert.Equal(2, Game.Stage);

        Restart();
        // With all levels unlocked, stage 8 opens even though no stage is completed.
        Game.SavedData.HasUnlockedLevels = true;
        OpenStageMenu("Moon");
        Click("8");
        Do("wait 1");
        Assert.Equal("ScenePolygon", Scene);
    }

    [Fact]
    public void ACompletedStageShowsWhichOfItsFourBadgesAreEarned()
    {
        Game.SavedData.SetCompletedStage(Moon, 1, true);
        // Time and damage are at their limits and earn badges; the budget is one over its limit
        // and does not.
        Game.SavedData.SetBestTime(Moon, 1, Game.GetTimeLimit(Moon, 1));
        Game.SavedData.SetBestDamage(Moon, 1, Game.GetDamageLimit(Moon, 1));
        Game.SavedData.SetBestBudget(Moon, 1, Game.GetBudgetLimit(Moon, 1) + 1);
        OpenStageMenu("Moon");

        // From the left: completed, damage, budget, time; no other stage shows badges.
        var badges = GUI.Drawn.Where(c => c.Content.EndsWith("_badge_small")).OrderBy(c => c.Rect.x).Select(c => c.Content);
        // The third icon from the left, the budget badge, is the unearned one.
        Assert.Equal(new[] { "completed_badge_small", "completed_badge_small", "uncomplete_badge_small", "completed_badge_small" }, badges);
        var stage1 = RectOf("1");
        // The check compares each icon's top-left corner with the rect of button "1".
        Assert.All(GUI.Drawn.Where(c => c.Content.EndsWith("_badge_small")), c => Assert.True(stage1.Contains(new Vector2(c.Rect.x, c.Rect.y))));
    }

    [Fact]
    public void ARewardVideoFromThePlanetMenuGivesTwoCoinsAndTheMusicBack()
    {
        OpenPlanetMenu();
        // The watch button is hidden until a reward video is available.
        Assert.False(Shows("watch"));

        Game.SavedData.IsRewardVideoAvailable = true;
        // A short wait lets the menu draw the button once the flag is set.
        Do("wait 0.1");
        Click("watch");
        Do("wait 1");
        // The video adds 2 coins, which count in TotalBadgets. It uses up the offer and leaves the
        // music playing.
        Assert.Equal(2, Game.SavedData.AddedCoins);
        Assert.Equal(2, Game.TotalBadgets);
        Assert.False(Game.SavedData.IsRewardVideoAvailable);
        Assert.False(Shows("watch"));
        Assert.True(Music.isPlaying);
    }

    [Fact]
    public void ARewardVideoFromTheStageMenuLeavesMusicThatWasTurnedOffOff()
    {
        Do("wait 1");
        // Music is switched off on the main menu before the stage menu opens with a video
        // available.
        Click("note");
        Game.SavedData.IsRewardVideoAvailable = true;
        OpenStageMenu("Moon");
        Assert.False(Music.isPlaying);
        Click("watch");
        Do("wait 1");
        // After the video the stage menu remains, the two coins are given and the music stays off.
        Assert.Equal("stageMenu", Scene);
        Assert.Equal(2, Game.SavedData.AddedCoins);
        Assert.False(Game.SavedData.IsRewardVideoAvailable);
        Assert.False(Music.isPlaying);
    }
}
