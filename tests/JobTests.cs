/*
 * Plays each job of the game through the levels that Host builds and checks the result on
 * PlayerS's fields, the scene's objects by name and the lines written to the console. Most tests
 * start with Load, which registers the levels, resets the saved best and coin scores and loads a
 * level; the host's actions then advance whole frames, so timings are checked by waiting seconds.
 * Log captures what Debug.Log writes during one action. Engine's object list, the prefs file and
 * static fields such as BgColorsTile.timer are shared by all tests, which is why the assembly
 * turns off parallel runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The jobs of the game, each played through the levels that examples/Play builds.
public class JobTests {

    /// <summary>
    /// DeleteAll first, so no key from an earlier test survives; both scores are written before the
    /// load, so they are on file when the level starts.
    /// </summary>
    static PlayerS Load(string level, int best = 0, int coins = 0) {
        Host.Start();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("Best Score", best);
        PlayerPrefs.SetInt("Coin Score", coins);
        Host.Load(level);
        return PlayerS.Instance;
    }

    static string Log(Action action) {
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        // Console.Out is restored even when the action throws, so later tests still write to the
        // real console.
        try { action(); } finally { Console.SetOut(console); }
        return log.ToString();
    }

    /// <summary>
    /// Inactive and child objects count too; a destroyed object is gone from Engine.objects, so
    /// Find then gives null.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);
    /// <summary>
    /// Only clones end in (Clone), which leaves out the templates and the start tile; the list
    /// keeps creation order.
    /// </summary>
    static GameObject[] Tiles() => Engine.objects.Where(o => o.name.StartsWith("Tile") && o.name.EndsWith("(Clone)")).ToArray();
    static bool Close(Color a, Color b) => Math.Abs(a.r - b.r) + Math.Abs(a.g - b.g) + Math.Abs(a.b - b.b) + Math.Abs(a.a - b.a) < 0.02f;

    // The player's children, 1 for each active one.
    static string Lit(PlayerS p) => string.Concat(Enumerable.Range(0, p.transform.childCount).Select(i => p.transform.GetChild(i).gameObject.activeSelf ? "1" : "0"));

    [Fact]
    public void TapSlowsReleaseSpeedsOnceSetMoveAllowsIt() {
        var p = Load("Game 1");
        // With a set to false, a press leaves speed at 0; only after the setMove click does a
        // press slow it to 0.3, and the release gives 3.
        p.a = false;
        Host.Press();
        Assert.Equal(0f, p.speed);
        Host.Click("setMove");
        Assert.Contains("plays audioToutch", Log(Host.Press));
        Assert.Equal(0.3f, p.speed);
        Host.Release();
        Assert.Equal(3f, p.speed);
        var z = p.transform.position.z;
        // Sixty frames at speed 3 move the player 3 units along z.
        Host.Wait(1);
        Assert.Equal(z + 3, p.transform.position.z, 0.01);
    }

    [Fact]
    public void PassingATileScoresAndSpeedsUp() {
        var p = Load("Game 1");
        // No level object is tagged Test, so Hit makes a temporary one; one pass gives score 1 and
        // the speeds checked to four places.
        Host.Hit("Test");
        Assert.Equal("1", p.textScore.text);
        Assert.Equal(0.301f, p.minSpeed, 4);
        Assert.Equal(3.007f, p.maxSpeed, 4);
    }

    [Fact]
    public void CoinIsHiddenCountedSavedAndShown() {
        var p = Load("Game 1", coins: 4);
        // The coin that was hit ends hidden, and the count goes from 4 to 5 in both the saved
        // value and the text.
        Assert.False(Host.Hit("Coin").activeSelf);
        Assert.NotNull(Find("ps[0](Clone)"));
        Assert.Equal(5, PlayerPrefs.GetInt("Coin Score", 0));
        Assert.Equal("5", p.textCoinScore.text);
    }

    [Fact]
    public void DoublersCountTripleCoinsAndDoubleScoreForTenSeconds() {
        var p = Load("Game 1");
        Host.Hit("CoinDouble");
        Host.Hit("ScoreDouble");
        Assert.True(p.coinX3.gameObject.activeSelf && p.soreX2.gameObject.activeSelf);
        Assert.True(Find("ps[2](Clone)") && Find("ps[3](Clone)"));
        // With both doublers on, one coin adds 3 and one pass adds 2; ten seconds later both signs
        // are hidden and the same pair adds only 1 each, giving 4 and 3.
        Host.Hit("Coin");
        Host.Hit("Test");
        Assert.Equal((3, 2), (p.coinScore, p.scoree));
        Host.Wait(10);
        Assert.False(p.coinX3.gameObject.activeSelf || p.soreX2.gameObject.activeSelf);
        Host.Hit("Coin");
        Host.Hit("Test");
        Assert.Equal((4, 3), (p.coinScore, p.scoree));
    }

    [Fact]
    public void SpeedBoostIgnoresTapsAndRefusesAnotherBoost() {
        var p = Load("Game 1");
        // The Speed boost sets speed 6, makes the body kinematic and lights child 4.
        Host.Hit("Speed");
        Assert.NotNull(Find("ps[1](Clone)"));
        Assert.Equal(6f, p.speed);
        Assert.True(p.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal("110010100000", Lit(p));
        // Neither the press nor the FireSpeed pickup changes anything during the boost: speed
        // stays 6 and no ps[5] clone appears.
        Host.Press();
        Host.Hit("FireSpeed");
        Assert.Equal(6f, p.speed);
        Assert.Null(Find("ps[5](Clone)"));
        // At 3.5 s speed is back to 3 and child 5 has replaced child 4; at 6.1 s only the three
        // base children remain and the body is no longer kinematic.
        Host.Wait(3.5f);
        Assert.Equal(3f, p.speed);
        Assert.Equal("110001100000", Lit(p));
        Host.Wait(2.6f);
        Assert.Equal("110000100000", Lit(p));
        Assert.False(p.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void FireBoostSwitchesItsEffectsOnTheirTimings() {
        var p = Load("Game 1");
        Host.Hit("FireSpeed");
        Assert.NotNull(Find("ps[5](Clone)"));
        Host.Hit("Speed");
        Assert.Null(Find("ps[1](Clone)"));
        Assert.Equal(6f, p.speed);
        // The waits add up, so the patterns hold at 0, 3.5, 5, 8.3, 12 and 17 seconds after the
        // hit; a wait of 0 plays no frame and checks the state right after the pickups.
        foreach (var (wait, lit) in new[] { (0, "110000011000"), (3.5f, "110000011100"), (1.5f, "110000101110"), (3.3f, "110000101000"), (3.7f, "110000100001"), (5, "110000100000") }) {
            Host.Wait(wait);
            Assert.Equal(lit, Lit(p));
        }
        Assert.Equal(3f, p.speed);
    }

    [Fact]
    public void SafeTileSetsTheHeight() {
        var p = Load("Game 1");
        // Only the height is set, from 2.5 to 2.778, with x and z kept.
        p.transform.position = new Vector3(0, 2.5f, 4);
        Host.Hit("SafeMid");
        Assert.Equal(new Vector3(0, 2.778f, 4), p.transform.position);
    }

    [Fact]
    public void FallEndsTheGameOnceAndSavesOnlyABetterScore() {
        // Best 1 and two passes make a better score of 2.
        var p = Load("Game 1", best: 1);
        Host.Hit("Test");
        Host.Hit("Test");
        // Many frames pass after the fall, yet the lose sound and the score report each come
        // exactly once.
        var log = Log(() => { Host.Fall(); Host.Wait(1); });
        Assert.Single(Regex.Matches(log, "plays audioLose"));
        Assert.Single(Regex.Matches(log, "Score 2 reported to YOUR_LEADERBOARD_ID"));
        Assert.False(p.flashBtn.gameObject.activeSelf || p.speedBut.activeSelf || p.gamePlay.activeSelf || p.soundPlayer.activeSelf);
        Assert.False(p.GetComponent<Rigidbody>().isKinematic);
        Assert.True(p.GetComponent<SphereCollider>().isTrigger);
        // Ten digits, not twelve: two children have left the player, Child 1 among them.
        Assert.Equal("0000000000", Lit(p));
        Assert.Null(Find("Child 1").transform.parent);
        Assert.Equal(("BEST SCORE!", "2", "2"), (p.textBest.text, p.outScore.text, p.textBestScore.text));
        Assert.Equal(2, PlayerPrefs.GetInt("Best Score", 0));

        // Load resets best to 0, so a score of 0 is no record: the best text stays empty.
        p = Load("Game 1");
        Host.Fall();
        Assert.Equal(("", "0", "0"), (p.textBest.text, p.outScore.text, p.textBestScore.text));
    }

    [Fact]
    public void HeadStartCostsCoinsAndRunsForBestOver45Seconds() {
        var p = Load("Game 1", best: 200, coins: 50);
        Host.Click("startRiseSpeedB");
        // The head start costs 40 of the 50 coins, leaving 10 saved and shown, with -40 shown
        // until it hides within 1.3 s.
        Assert.Equal(("10", "-40"), (p.textCoinScore.text, p.speedCoin.text));
        Assert.Equal(10, PlayerPrefs.GetInt("Coin Score", 0));
        Assert.True(p.speedCoin.gameObject.activeSelf);
        Assert.NotNull(Find("ps[1](Clone)"));
        Host.Wait(1.3f);
        Assert.False(p.speedCoin.gameObject.activeSelf);
        // Speed is 10 at 1.3 s and back to 3 by 4 s.
        Assert.Equal(10f, p.speed);
        Host.Wait(2.7f);
        Assert.Equal(3f, p.speed);
    }

    [Fact]
    public void HeadStartButtonHidesWhenUnaffordableUnder130OrPastScore3() {
        // 39 coins hide the button even with best 200, and best 120 hides it even with 99 coins;
        // with 40 coins and best 200 it shows at score 3 and hides at 4.
        Assert.False(Load("Game 1", best: 200, coins: 39).speedBut.activeSelf);
        Assert.False(Load("Game 1", best: 120, coins: 99).speedBut.activeSelf);
        var p = Load("Game 1", best: 200, coins: 40);
        for (int i = 0; i < 3; i++) Host.Hit("Test");
        Assert.True(p.speedBut.activeSelf);
        Host.Hit("Test");
        Assert.False(p.speedBut.activeSelf);
    }

    [Fact]
    public void FlashJumpsSixForSevenCoins() {
        var p = Load("Game 1", coins: 8);
        // Score 151 is enough for the flash button and lights child 2, checked after one frame.
        p.scoree = 151;
        Host.Wait(Host.frame);
        Assert.True(p.flashBtn.gameObject.activeSelf);
        Assert.Equal("111000100000", Lit(p));
        var z = p.transform.position.z;
        // The flash jumps exactly 6 along z and costs 7 of the 8 coins; child 3 replaces child 2
        // and the button hides.
        Host.Click("flash");
        Assert.Equal(z + 6, p.transform.position.z);
        Assert.Equal("1", p.textCoinScore.text);
        Assert.Equal(1, PlayerPrefs.GetInt("Coin Score", 0));
        Assert.True(p.flashCoin.gameObject.activeSelf);
        Assert.NotNull(Find("ps[4](Clone)"));
        Assert.False(p.flashBtn.gameObject.activeSelf);
        Assert.Equal("110100100000", Lit(p));
        Host.Wait(1.3f);
        Assert.False(p.flashCoin.gameObject.activeSelf);
    }

    [Fact]
    public void FlashThresholdStartsAt150ThenRisesBy17Or20AndNeedsMoreThan7Coins() {
        var p = Load("Game 1", coins: 7);
        // Each time the button shows it is clicked, which spends coins and raises the next
        // threshold.
        bool Shows(int score) {
            p.scoree = score;
            Host.Wait(Host.frame);
            var shown = p.flashBtn.gameObject.activeSelf;
            if (shown) Host.Click("flash");
            return shown;
        }
        // Seven coins are too few even at 151; the count is then raised to 50 for the series.
        Assert.False(Shows(151));
        p.coinScore = 50;
        // Shown at 151, 168, 185 and 205 but not one below each: after 150 the limit rises by 17,
        // 17 and then 20.
        Assert.Equal(new[] { false, true, false, true, false, true, false, true },
            new[] { 150, 151, 167, 168, 184, 185, 204, 205 }.Select(Shows));
    }

    [Fact]
    public void SoundSettingIsSavedAndSwitchesThePickedTrack() {
        var p = Load("Game 1");
        var tracks = new[] { p.audioBack1, p.audioBack2, p.audioBack3 };
        // Each round turns sound off, which hides all three tracks and shows the off button, then
        // picks a track and turns sound on: pick 0 plays track 0, 1 plays 1 and 3 plays 2.
        foreach (var (pick, track) in new[] { (0, 0), (1, 1), (3, 2) }) {
            Host.Click("soundOff");
            Host.Wait(0.1f);
            Assert.False(p.c);
            Assert.Equal("000", string.Concat(tracks.Select(t => t.activeSelf ? 1 : 0)));
            Assert.True(Find("soundOffB").activeSelf && !Find("soundOnB").activeSelf);
            p.randomAudio = pick;
            Host.Click("soundOn");
            Host.Wait(0.1f);
            Assert.Equal(Enumerable.Range(0, 3).Select(i => i == track), tracks.Select(t => t.activeSelf));
            Assert.True(Find("soundOnB").activeSelf && !Find("soundOffB").activeSelf);
        }
        Host.Click("soundOff");
        // Host.Load rather than Load, so the saved Sound value of 0 is kept and the new level
        // starts with the off button shown.
        Host.Load("Game 1");
        Assert.Equal(0, PlayerPrefs.GetInt("Sound", 1));
        Assert.True(Find("soundOffB").activeSelf);
    }

    [Fact]
    public void StartShowsSavedScoresAndSignsInOncePerRun() {
        // Resets the private static flag, which outlives level loads, so that the first load
        // activates Play Games.
        typeof(PlayerS).GetField("isPlayActive", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        PlayerS p = null;
        Assert.Contains("Play Games activated", Log(() => p = Load("Game 1", best: 42, coins: 7)));
        Assert.True(Social.localUser.authenticated);
        Assert.Equal(("42", "7"), (p.textBestScore1.text, p.textCoinScore.text));
        Assert.DoesNotContain("Play Games activated", Log(() => Host.Load("Game 2")));
    }

    [Fact]
    public void TilePathLaysTenTilesEndToEndAndGrowsWithTheScore() {
        Load("Game 1");
        var tiles = Tiles();
        Assert.Equal(10, tiles.Length);
        for (int i = 0; i < 10; i++) {
            // Ten clones end to end, each 10 further along z: 10, 20 and so on up to 100.
            Assert.Equal(new Vector3(0, 0, 10 * (i + 1)), tiles[i].transform.position);
        }
        // Child 1 is Pickups and its child 0 the Coin, so at least one tile shows a coin.
        Assert.Contains(tiles, t => t.transform.GetChild(1).GetChild(0).gameObject.activeSelf);
        for (int i = 0; i < 5; i++) Host.Hit("Test");
        Assert.Equal(15, Tiles().Length);
    }

    [Fact]
    public void TileKindsWidenWithTheScoreAndNeverRepeat() {
        var p = Load("Game 1");
        // Seeded after the load, so the 100 spawns for each score repeat on every run.
        Random.InitState(7);
        foreach (var (score, kinds) in new[] { (70, 3), (71, 4), (91, 5), (151, 8), (301, 9) }) {
            p.scoree = score;
            var before = Tiles().Length;
            for (int i = 0; i < 100; i++) MTile.Instance.spawnTile();
            // A clone's name is its template's plus (Clone), so distinct names count the kinds
            // spawned: 3 at score 70, 4 at 71, 5 at 91, 8 at 151 and 9 at 301.
            Assert.Equal(kinds, Tiles().Skip(before).Select(t => t.name).Distinct().Count());
        }
        var names = Tiles().Select(t => t.name).ToArray();
        // No clone shares its name with the one made just before it, across all spawns.
        Assert.DoesNotContain(1, Enumerable.Range(1, names.Length - 1).Select(i => names[i] == names[i - 1] ? 1 : 0));
    }

    [Fact]
    public void ZigzagAttachesColouredTilesGrowsWithTheScoreAndRestarts() {
        Load("Zigzag");
        var zigzag = manegTile.Instance;
        var tiles = Tiles();
        Assert.Equal(10, tiles.Length);
        for (int i = 1; i < 10; i++) {
            var top = tiles[i - 1].transform.GetChild(0);
            // Each tile sits on the Left or the Right point of the previous tile's Top.
            Assert.Contains(tiles[i].transform.position, new[] { top.GetChild(0).position, top.GetChild(1).position });
        }
        Assert.All(tiles, t => Assert.All(t.transform.GetChild(0).GetComponent<MeshFilter>().mesh.colors32, c => Assert.Equal(zigzag.groupColor[0], c)));
        Host.Hit("Test");
        Assert.Equal(11, Tiles().Length);
        // One pass adds an eleventh tile, coloured with the blend of group colours 1 and 2 at
        // Mathf.Tan(0.2f) / 0.25.
        Assert.Equal(Color32.Lerp(zigzag.groupColor[1], zigzag.groupColor[2], Mathf.Tan(0.2f) / 0.25f), Tiles()[10].transform.GetChild(0).GetComponent<MeshFilter>().mesh.colors32[0]);
        Host.Click("restartLeve");
        // After the click's frame the old manegTile counts as destroyed and Zigzag's index 3 is
        // loaded.
        Assert.False(zigzag);
        Assert.Equal(3, Application.loadedLevel);
    }

    [Fact]
    public void RestartAndHomeShowAnAdFadeAndLoadTheirLevels() {
        // From Game 1 the restart button loads index 2, and from Game 2 the home button loads
        // index 1.
        foreach (var (from, button, to) in new[] { ("Game 1", "restartLeve", 2), ("Game 2", "home", 1) }) {
            Load(from);
            Host.Wait(0.5f);
            Assert.Contains("Ad shown", Log(() => Host.Click(button)));
            // Twelve frames in, the black image is more than half opaque and the level is still
            // the old one; nine frames later the new level is loaded.
            Host.Wait(0.2f);
            Assert.True(Find("BlackScreen").GetComponent<Image>().color.a > 0.5f);
            Assert.Equal(Array.IndexOf(Application.levels, from), Application.loadedLevel);
            Host.Wait(0.15f);
            Assert.Equal(to, Application.loadedLevel);
        }
    }

    [Fact]
    public void RateOpensTheStorePageAndLeaderShowsTheBoard() {
        Load("Game 1");
        Assert.Contains("Open market://details?id=com.example.game", Log(() => Host.Click("RateButton")));
        Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID", Log(() => Host.Click("ShowLeader")));
    }

    [Fact]
    public void BackgroundBlendsByTimerAndWrapsItsColours() {
        Load("Game 1");
        var colors = Object.FindObjectOfType<BgColorsTile>().colors;
        var material = Find("Background").GetComponent<Renderer>().material;
        // The timer is static, so it is reset here; one second moves it to 1/13.
        BgColorsTile.timer = 0;
        Host.Wait(1);
        Assert.Equal(1 / 13f, BgColorsTile.timer, 3);
        // Puts the timer past 1, plays one frame, and returns the index of the colour the material
        // now matches.
        int Next() {
            BgColorsTile.timer = 1.05f;
            Host.Wait(Host.frame);
            return Array.FindIndex(colors, c => Close(c, material.color));
        }
        var first = Next();
        // Each step moves one colour on, modulo the count: with three colours and first at 2, the
        // next are 0, 1 and 2, so the wrap is crossed.
        for (int k = 1; k <= colors.Length; k++) {
            Assert.Equal((first + k) % colors.Length, Next());
        }
        // After the loop the colour is first again, so timer 0.5 gives the midpoint between it and
        // the next one.
        BgColorsTile.timer = 0.5f;
        Host.Wait(Host.frame);
        Assert.True(Close(Color.Lerp(colors[first], colors[(first + 1) % colors.Length], 0.5f), material.color));
    }

    [Fact]
    public void BlackScreenFadesInAtStartAndBackToBlackOnFlash() {
        // The static flag is reset first, as it survives from earlier tests.
        BlackScreen.flash = false;
        Load("Game 1");
        var image = Find("BlackScreen").GetComponent<Image>();
        Assert.Equal(Color.black, image.color);
        // Black at the start and clear after 0.4 s; raising flash brings it back above 0.9 alpha
        // within 0.4 s and clears the flag.
        Host.Wait(0.4f);
        Assert.Equal(Color.clear, image.color);
        BlackScreen.flash = true;
        Host.Wait(0.4f);
        Assert.True(image.color.a > 0.9f);
        Assert.False(BlackScreen.flash);
    }

    [Fact]
    public void MenuPlayLoadsGame1() {
        Load("Menu");
        Host.Click("playLeve");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void VehicleDrivesBackPastItsWaypointsAndIsDestroyed() {
        Load("Game 1");
        var vehicle = Object.FindObjectOfType<moveVehicles>();
        Host.Wait(1);
        // z is about -2 after one second, checked to one decimal place; the vehicle is alive at
        // 2.9 s and destroyed by 3.1 s.
        Assert.Equal(-2, vehicle.transform.position.z, 1);
        Host.Wait(1.9f);
        Assert.True(vehicle);
        Host.Wait(0.2f);
        Assert.False(vehicle);
    }

    [Fact]
    public void TrackerMovesToTheNextWaypointWithinHalfAUnitAndWraps() {
        Load("Game 1");
        var walker = Object.FindObjectOfType<moveToPath>();
        Assert.Equal(walker.positions[0].position, walker.transform.position);
        // Placed on the last waypoint, the walker's next index wraps to 0.
        walker.transform.position = walker.positions[2].position;
        Host.Wait(Host.frame);
        Assert.Equal(0, walker.nowIndex);
        // Being 0.4 units beside waypoint 0 is near enough to move the index on to 1.
        walker.transform.position = walker.positions[0].position + new Vector3(0.4f, 0, 0);
        Host.Wait(Host.frame);
        Assert.Equal(1, walker.nowIndex);
    }
}
