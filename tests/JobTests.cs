/*
 * Black-box tests of the game's jobs: each test starts a fresh process through Game with a chosen
 * save, then checks the printed screen, the parsed planes and strips, and the save file. The saves
 * hold a zero-based level index, so index 1 shows Level 2 and index 2 shows Level 3. Time passes
 * only through wait commands, so each count a test checks depends on the waits before it.
 */
namespace Planes.Tests;

public class JobTests
{
    private const string Level2 = "{\"IsTutorialCompleted\":true,\"CurrentLevelIndex\":1,\"OverallScore\":10}";
    private const string Level3 = "{\"IsTutorialCompleted\":true,\"CurrentLevelIndex\":2}";

    /// <summary>
    /// True when the plane lies outside the 6 by 10 box centred on the origin, past x ±3 or y ±5,
    /// where new planes are expected to appear.
    /// </summary>
    private static bool Outside((string, float X, float Y, float, float) plane) => Math.Abs(plane.X) > 3 || Math.Abs(plane.Y) > 5;

    [Fact]
    public void FirstStartShowsTheTutorialLayoutAndLevelOne()
    {
        using var game = new Game();
        Assert.Matches(@"Level 1 \| 0/3 \| Total 0\nlayout Tutorial\nstart view\n", game.Screen);
    }

    [Fact]
    public void PlayHidesTheStartViewAndPlanesComeWithNoTutorialOnceItIsDone()
    {
        using var game = new Game(Level2);
        Assert.Matches(@"Level 2 \| 0/2 .*\nlayout Layout B\nstart view\n", game.Screen);
        Assert.Matches(@"layout Layout B\npause button\nplane ", game.Do("play"));
        Assert.DoesNotContain("guide line", game.Do("wait 1"));
    }

    [Fact]
    public void PlanesComeFromTheEdgesOnTimeUpToTheAirCapAndStayInside()
    {
        using var game = new Game(Level3);
        game.Do("god", "play");
        var first = Assert.Single(game.Planes);
        // A negative dot product of position and heading means the plane is moving toward the
        // origin.
        Assert.True(Outside(first) && first.X * first.Dx + first.Y * first.Dy < 0);
        // After 1.9 s there is still one plane; at 2.2 s a second has come, and 30 more seconds
        // add none, so two is the cap here; the 0.1 margin lets planes touch the edge.
        game.Do("wait 1.9");
        Assert.Single(game.Planes);
        game.Do("wait 0.3");
        Assert.Equal(2, game.Planes.Count);
        game.Do("wait 30");
        Assert.Equal(2, game.Planes.Count);
        Assert.DoesNotContain(game.Planes, p => Math.Abs(p.X) > 3.1 || Math.Abs(p.Y) > 5.1);
    }

    [Fact]
    public void PauseHoldsPlanesAndSpawningUntilResume()
    {
        using var game = new Game(Level3);
        game.Do("play", "wait 1", "pause");
        var held = game.Planes;
        game.Do("wait 3");
        // Tuple equality compares the type and all four numbers, so any movement during the pause
        // fails it.
        Assert.Equal(held, game.Planes);
        game.Do("resume", "wait 0.5");
        Assert.Equal(2, game.Planes.Count);
        Assert.NotEqual(held[0], game.Planes[0]);
    }

    [Fact]
    public void HeldPlaneFollowsTheDrawnPointsWhileOnlyItsStripSweeps()
    {
        using var game = new Game(Level2);
        game.Do("play", "wait 1");
        var plane = game.Planes[0];
        game.Do("down", plane.X, plane.Y);
        Assert.Matches($"strip {plane.Type} .*lights 2/4", game.Screen);
        // The lookahead matches a strip of any other type whose lights count is not 0.
        Assert.DoesNotMatch($"strip (?!{plane.Type}).*lights [^0]", game.Screen);
        game.Do("wait 0.2");
        Assert.Matches($"strip {plane.Type} .*lights 0/4", game.Screen);
        game.Do("move", 0, 0);
        game.Do("wait 0.3");
        plane = game.Planes[0];
        // With a unit heading this is the cosine between the heading and the direction to the
        // origin, so the plane must point within about 18 degrees of the drawn point.
        Assert.True(-(plane.X * plane.Dx + plane.Y * plane.Dy) / MathF.Sqrt(plane.X * plane.X + plane.Y * plane.Y) > 0.95);
    }

    [Fact]
    public void PlaneDrawnIntoItsStripLandsOnlyFromTheSnapperSide()
    {
        using var game = new Game(Level2);
        game.Do("god", "play", "wait 1");
        var plane = game.Planes[0];
        var strip = game.Strips.First(s => s.Type == plane.Type);
        game.Do("down", plane.X, plane.Y);
        // Coming in from the side opposite the strip's direction must not land the plane.
        game.Do("move", strip.X - strip.Dx, strip.Y - strip.Dy);
        Assert.DoesNotContain("lights 4/4", game.Do("move", strip.X - strip.Dx * 0.3f, strip.Y - strip.Dy * 0.3f));
        var other = game.Strips.First(s => s.Type != plane.Type);
        // Drawing into a strip of another type must not land it either.
        game.Do("move", other.X + other.Dx, other.Y + other.Dy);
        Assert.DoesNotContain("lights 4/4", game.Do("move", other.X, other.Y));
        game.Do("up");
        // After up, Guide starts a new path from the plane's current position on the direction
        // side, which lights 4/4; the next up no longer shows it.
        Assert.Contains("lights 4/4", game.Guide(game.Planes[0]));
        Assert.DoesNotContain("lights 4/4", game.Do("up"));
        Assert.Contains("| 1/2 |", game.Do("wait 8"));
    }

    [Fact]
    public void QuotaLandingFinishesTheLevelAndTheNextOneFollows()
    {
        using var game = new Game(Level2);
        game.Do("play");
        // Each round waits for a plane, guides it in and gives it 8 s to land, so two rounds meet
        // the quota of 2.
        for (int i = 0; i < 2; i++)
        {
            game.Do("wait 1");
            game.Guide(game.Planes[0]);
            game.Do("up", "wait 8");
        }
        // The save starts at OverallScore 10, so the expected Total 15 and BestScore 15 equal 10
        // plus landed 2 plus bonus 3.
        Assert.Contains("result view: level 2, landed 2, bonus 3\n", game.Do("wait 5"));
        Assert.Contains("Total 15", game.Screen);
        Assert.Empty(game.Planes);
        Assert.Contains("\"CurrentLevelIndex\":2", File.ReadAllText(game.SaveFile));
        Assert.Contains("\"BestScore\":15", File.ReadAllText(game.SaveFile));
        // This second process reopens the same save without owning it, and its using block ends it
        // before the first game goes on.
        using (var restarted = new Game(saveFile: game.SaveFile))
        {
            Assert.Matches(@"Level 3 \| 0/4 \| Total 15\nlayout Layout A\n", restarted.Screen);
        }
        Assert.Matches(@"Level 3 \| 0/4 .*\nlayout Layout A\npause button\nplane ", game.Do("next"));
    }

    [Fact]
    public void CrashStopsTheRoundOnceUnlessInGodMode()
    {
        using var game = new Game(Level3);
        game.Do("play", "wait 2.2");
        // The failed view comes first and vibration, crash sound and game over come last, with any
        // lines allowed between them.
        Assert.Matches(@"failed view: landed 0\n(.*\n)*vibration\ncrash sound\ngame over\n", game.Crash());
        var stopped = game.Planes;
        game.Do("wait 1");
        Assert.Equal(stopped, game.Planes);
        using var god = new Game(Level3);
        god.Do("god", "play", "wait 2.2");
        // In god mode the collision leaves both planes in play.
        Assert.DoesNotContain("failed view", god.Crash());
        Assert.Equal(2, god.Planes.Count);
    }

    [Fact]
    public void ContinueClearsTheSkyAndTheQuotaComesAgain()
    {
        using var game = new Game(Level3);
        game.Do("play", "wait 2.2");
        game.Crash();
        Assert.DoesNotContain("failed view", game.Do("continue"));
        // Continue leaves exactly one plane, placed outside the field.
        Assert.True(Outside(Assert.Single(game.Planes)));
    }

    [Fact]
    public void SkipIsOfferedAfterLossesInARowAndLoadsTheNextLevel()
    {
        using var game = new Game(Level3);
        game.Do("play", "wait 2.2");
        // A first loss offers no skip; after continue, a second loss in a row offers it.
        Assert.DoesNotContain("skip offered", game.Crash());
        game.Do("continue", "wait 2.2");
        Assert.Contains("failed view: landed 0, skip offered", game.Crash());
        Assert.Contains("layout Layout B", game.Do("skip"));
        // Skipping stores index 3, which shows as Level 4.
        Assert.Contains("\"CurrentLevelIndex\":3", File.ReadAllText(game.SaveFile));
        Assert.Matches(@"Level 4 .*\n.*\npause button\nplane ", game.Do("play"));
    }

    [Fact]
    public void TutorialLeadsThroughThreeLandings()
    {
        using var game = new Game();
        game.Do("play", "wait 0.5");
        Assert.Matches(@"plane Jet \(0.00, 3.00\) heading \(-0.98, -0.17\)\n(.*\n)*guide line drawn 0-", game.Screen);
        // Pressing on the plane at (0, 3) hides the guide line, and after a release without
        // landing it is back within 0.5 s.
        Assert.DoesNotContain("guide line", game.Do("down 0 3"));
        Assert.Contains("guide line", game.Do("up", "wait 0.5"));
        game.Guide(game.Planes[0]);
        game.Do("up", "wait 5");
        Assert.Equal(2, game.Planes.Count);
        Assert.DoesNotContain("guide line", game.Screen);
        game.Crash();
        game.Do("continue");
        // After continue, two Jets stand at (-2, 4) and (2, 4).
        Assert.Matches(@"layout Tutorial\npause button\nplane Jet \(-2.00, 4.00\) .*\nplane Jet \(2.00, 4.00\)", game.Screen);
        game.Guide(game.Planes[0]);
        game.Do("up", "wait 1");
        game.Guide(game.Planes[1]);
        // landed 3 counts the landing made before the crash together with these two.
        Assert.Contains("result view: level 1, landed 3", game.Do("up", "wait 8"));
        Assert.Contains("{\"IsTutorialCompleted\":true,\"CurrentLevelIndex\":1", File.ReadAllText(game.SaveFile));
        Assert.Matches(@"Level 2 .*\nlayout Layout B\npause button\nplane ", game.Do("next"));
    }

    [Fact]
    public void SplineDemoLoopsThroughTheNumberedMarkers()
    {
        using var demo = new Game(args: "spline");
        // Sphere6 lies outside the run of 1 to 4, and since no sample may have a nonzero z, its
        // point at z 9 is never reached.
        string[] lines = demo.Input("Sphere1 0 0 0\nSphere2 4 0 0\nSphere3 4 4 0\nSphere4 0 4 0\nSphere6 9 9 9\n").Split('\n');
        // Splitting on spaces, brackets and commas and dropping the first three words leaves x, y
        // and z.
        var at = lines.Where(l => l != "").Select(l => l.Split(' ', '(', ',', ')').Where(w => w != "").Skip(3).Select(float.Parse).ToArray()).ToList();
        bool Near(float[] p, float x, float y) => Math.Abs(p[0] - x) + Math.Abs(p[1] - y) < 0.05;
        // One pass takes 20 s; the square's corners come a quarter of it apart, and the next pass repeats it.
        Assert.True(Near(at[0], 0, 0) && Near(at[5], 4, 0) && Near(at[10], 4, 4) && Near(at[15], 0, 4) && Near(at[20], 0, 0));
        // Sample 21 matches sample 1, so the second pass retraces the first.
        Assert.True(Near(at[21], at[1][0], at[1][1]));
        Assert.DoesNotContain(at, p => p[2] != 0);
    }
}
