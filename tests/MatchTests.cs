/*
 * Plays the Match scene through GameManager button calls, screen drags and direct edits to scores
 * and positions. The tests check the player's name and colour, steering, which props a hole may
 * swallow, the rivals, the leaderboard and crowns, round eliminations, the off-screen arrows,
 * pause, reload and the camera. Rival is 1-based, so Rival(k) is enemyTransforms[k - 1], and
 * dirImages[k - 1] is its arrow. StartAway and Feed let one prop at a time reach the player's
 * hole, because the hole is parked far from everything else.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests : HostTest
{
    public MatchTests() : base("Match") { }

    static GameManager Gm => GameManager.instance;
    static PlayerController Player => Gm.player;
    static EnemyController Rival(int i) => Gm.enemyTransforms[i - 1].GetComponent<EnemyController>();

    /// <summary>Starts the match with the player's hole far from the rivals and the props.</summary>
    static void StartAway()
    {
        Do("click GameManager StartGame", "wait 0.3");
        // The hole is moved after StartGame and its short wait.
        Player.transform.position = new Vector3(200, 0, 200);
    }

    /// <summary>Drops the first prop with the tag into the player's hole and waits a second.</summary>
    static GameObject Feed(string tag)
    {
        var prop = GameObject.FindGameObjectsWithTag(tag)[0];
        // Half a unit off centre is still inside the hole, and the one-second wait leaves room for
        // the half-second gap between growths.
        prop.transform.position = Player.transform.position + new Vector3(0.5f, 0, 0);
        Host.Wait(1);
        return prop;
    }

    [Fact]
    public void TypedNameIsSavedAndShownOverTheHole()
    {
        Do("type NameField Bob", "click GameManager ChangePlayerName", "click GameManager StartGame", "wait 0.5");
        Assert.Contains("hole Bob at", Do("show"));
        // Home reloads the scene, and the field is refilled from the saved name.
        Do("click GameManager Home", "wait 0.1");
        Assert.Contains("NameField: [Bob]", Do("show"));
    }

    [Fact]
    public void EmptiedNameFieldGetsTheSavedNameBack()
    {
        // Saving an empty field puts the saved name back in the field and leaves the pref
        // unchanged.
        Do("type NameField Bob", "click GameManager ChangePlayerName", "type NameField ", "click GameManager ChangePlayerName");
        Assert.Contains("NameField: [Bob]", Do("show"));
        Assert.Equal("Bob", PlayerPrefs.GetString("PlayerName"));
    }

    [Fact]
    public void SwatchColoursThePlayersMaterial()
    {
        Do("click GameManager ChangePlayerColor Blue");
        Assert.Contains("colour RGBA(0.000, 0.000, 1.000, 1.000)", Do("show"));
    }

    [Fact]
    public void PlayStartsTheMatch()
    {
        // adReady is cleared first, so seeing it true later shows that starting the match set it.
        Monotization.adReady = false;
        Do("click GameManager StartGame", "wait 0.1");
        Assert.True(Player.enabled && Enumerable.Range(1, 7).All(i => Rival(i).enabled));
        Assert.True(Shown("GameplayPanel") && !Shown("MainPanel") && Monotization.adReady);
        // Row1 is still empty at 0.1 s and filled by 0.25 s, so the leaderboard fills after a
        // short delay.
        Assert.Equal("", Text("Row1"));
        Do("wait 0.15");
        Assert.StartsWith("1 - ", Text("Row1"));
    }

    [Fact]
    public void DraggingSteersTheHoleCappedAtItsSpeed()
    {
        StartAway();
        var from = Player.transform.position;
        // 100 px up the screen over a 1280 px width is 4 units a second along -z.
        Do("press 640 360", "drag 640 460", "wait 1");
        var moved = Player.transform.position - from;
        Assert.Equal(0, moved.x, 3);
        Assert.Equal(-4, moved.z, 3);
        from = Player.transform.position;
        // This drag is twenty times longer than the first one, yet the hole moves only about 15
        // units in -x in a second, which shows its speed is capped.
        Do("drag 2640 360", "wait 1", "release");
        Assert.InRange((Player.transform.position - from).x, -15.3f, -15f);
    }

    [Fact]
    public void SmallObjectsSinkAndAreEatenGrowingTheHole()
    {
        StartAway();
        var small = GameObject.FindGameObjectsWithTag("Small")[0];
        small.transform.position = Player.transform.position;
        // Two frames are enough for the prop to start sinking; eating it takes up to a second.
        Frames(2);
        Assert.True(small.transform.position.y < 0);
        Host.Wait(1);
        Assert.False(small.activeInHierarchy);
        Assert.Equal(1, Player.score);
        Assert.Equal(1.2f, Player.hole.localScale.x, 3);
        Assert.Equal(-15.05f, Player.cam.diff.y, 3);
        Assert.Equal(1, Player.GetComponent<AudioSource>().plays);
    }

    [Fact]
    public void BiggerObjectsWaitForThePlayersThresholds()
    {
        StartAway();
        // At score 0 a Medium is not even pulled down; it stays at y 0.
        var medium = Feed("Medium");
        Assert.Equal(0, medium.transform.position.y);
        // Each threshold is checked by setting the score just below it and feeding one Small. The
        // bigger prop, still lying in the hole, is then checked again once the score rises.
        Player.score = 23;
        Feed("Small");
        Assert.True(medium.activeInHierarchy);
        Feed("Small");
        Assert.False(medium.activeInHierarchy);
        var large = Feed("Large");
        Assert.True(large.activeInHierarchy);
        Player.score = 35;
        Feed("Small");
        Assert.False(large.activeInHierarchy);
        var extraLarge = Feed("ExtraLarge");
        Assert.True(extraLarge.activeInHierarchy);
        Player.score = 80;
        Feed("Small");
        Assert.False(extraLarge.activeInHierarchy);
    }

    [Fact]
    public void GrowthComesAtMostOnceInHalfASecondAndPeopleGoOnContact()
    {
        StartAway();
        var smalls = GameObject.FindGameObjectsWithTag("Small").Take(2).ToList();
        // Both Smalls are eaten, but the score rises once, because growth comes at most once in
        // half a second.
        smalls.ForEach(s => s.transform.position = Player.transform.position);
        Host.Wait(0.6f);
        Assert.Equal(1, Player.score);
        Assert.All(smalls, s => Assert.False(s.activeInHierarchy));
        var person = GameObject.Find("human1");
        // A person one unit off centre is removed after a single frame, without sinking, and it
        // raises the score.
        person.transform.position = Player.transform.position + new Vector3(1, 0, 0);
        Frames(1);
        Assert.False(person.activeInHierarchy);
        Assert.Equal(2, Player.score);
        var next = GameObject.Find("human2");
        // The second person is removed at once but adds nothing, since the last growth came only a
        // frame before.
        next.transform.position = person.transform.position;
        Frames(1);
        Assert.False(next.activeInHierarchy);
        Assert.Equal(2, Player.score);
    }

    [Fact]
    public void RivalsWanderAndSwallowWhatTheySpot()
    {
        // Rival 2's position is taken before the match starts; being more than 5 units away 3.2 s
        // later shows it wandered.
        var start = Rival(2).transform.position;
        Do("click GameManager StartGame", "wait 0.1");
        var rival = Rival(1);
        // Rival 1 is sent off alone, so the prop placed 8 units along its left eye's view is seen
        // only by it.
        rival.transform.position = new Vector3(-200, 0, -200);
        Host.Wait(3.2f);
        Assert.True(Vector3.Distance(start, Rival(2).transform.position) > 5);
        var prop = GameObject.FindGameObjectsWithTag("Small")[0];
        prop.transform.position = rival.eyeLeft.position + rival.eyeLeft.forward * 8;
        int score = rival.score;
        Host.Wait(4);
        Assert.False(prop.activeInHierarchy);
        Assert.Equal(score + 1, rival.score);
        Assert.Equal(1.2f, rival.hole.localScale.x, 3);
        Assert.Equal(1, rival.m_System.main.startSizeMultiplier);
    }

    [Fact]
    public void LeaderboardShowsTopThreeAndThePlayersPlaceUnderOneCrown()
    {
        Do("click GameManager StartGame", "wait 0.3");
        var crowns = Enumerable.Range(1, 7).Select(i => Rival(i).crown).Append(Player.crown).ToList();
        // Rival i gets 10i points, so Rival 7 leads with 70 and the player is last with 0.
        for (int i = 1; i <= 7; i++) Rival(i).score = 10 * i;
        Player.score = 0;
        Gm.ScoreAdded();
        // The fourth row shows the player's own place when the player is outside the top three,
        // and it is tinted with a red channel of 1.
        Assert.Equal(new[] { "1 - Gus  70", "2 - Finn  60", "3 - Eve  50", "8 - Guest123 0" }, Gm.scoreText.Select(t => t.text));
        Assert.Equal(1, Gm.scoreText[3].color.r);
        Assert.True(Rival(7).crown.activeSelf);
        Player.score = 65;
        Gm.ScoreAdded();
        // At 65 the player is inside the top three, so the fourth row shows fourth place with a
        // red channel of 0.
        Assert.Equal(new[] { "1 - Gus  70", "2 - Guest123  65", "3 - Finn  60", "4 - Eve  50" }, Gm.scoreText.Select(t => t.text));
        Assert.Equal(0, Gm.scoreText[3].color.r);
        Player.score = 100;
        Gm.ScoreAdded();
        // Of the eight crowns, only the leader's is active.
        Assert.Equal(new[] { Player.crown }, crowns.Where(c => c.activeSelf));
    }

    [Fact]
    public void LastPlaceGoesOutEachRoundAndTheLastOneLeftWins()
    {
        Do("click GameManager StartGame", "wait 0.1");
        // A score of 1000 keeps the player out of last place in every round.
        Player.score = 1000;
        Gm.ScoreAdded();
        Do("wait 60.1");
        var rivals = Enumerable.Range(1, 7).Select(Rival).ToList();
        // Exactly one rival must match the eliminated banner; that rival's object and arrow are
        // turned off, and its score is the lowest.
        var gone = rivals.Single(r => Text("EliminatedText") == r.nameText.text + " Eliminated");
        Assert.False(gone.gameObject.activeSelf || Gm.dirImages[rivals.IndexOf(gone)].gameObject.activeSelf);
        Assert.All(rivals, r => Assert.True(r.score >= gone.score));
        Assert.True(Shown("GameplayPanel") && Gm.statusText.text == "");
        Do("wait 2.1");
        Assert.False(Shown("EliminatedText"));
        // Rounds after the first are shown as 20 seconds; six more of them fit in the 130-second
        // wait, leaving the player as winner.
        Assert.Equal("20", Gm.timerText.text);
        Do("wait 130");
        Assert.Equal("Winner", Gm.statusText.text);
        Assert.All(rivals, r => Assert.False(r.gameObject.activeSelf));
    }

    [Fact]
    public void ARivalAlreadyOutTiedWithLiveOnesDoesNotTakeTheirPlaceInTheNextRound()
    {
        Do("click GameManager StartGame", "wait 0.1");
        // Every prop is turned off, so eating cannot change the scores set below.
        foreach (var tag in new[] { "ExtraSmall", "Small", "Medium", "Large", "ExtraLarge" })
            foreach (var prop in GameObject.FindGameObjectsWithTag(tag)) prop.SetActive(false);
        Player.score = 1000;
        // Rivals 2, 6 and 7 get 1 and the rest keep their scores, so Rival 3 goes out in the first
        // round.
        Rival(2).score = Rival(6).score = Rival(7).score = 1;
        Gm.ScoreAdded();
        Do("wait 60");
        Assert.False(Rival(3).gameObject.activeSelf);
        Rival(7).score = 2;
        Gm.ScoreAdded();
        Do("wait 22");
        // Two rivals out means the second round removed a live rival rather than picking the one
        // already out again.
        Assert.Equal(2, Enumerable.Range(1, 7).Count(i => !Rival(i).gameObject.activeSelf));
    }

    [Fact]
    public void ThePlayerOutEndsTheMatchWithResultsAnAdAndButtons()
    {
        Do("click GameManager StartGame", "wait 0.1");
        // At -1 the player is last and goes out when the first round ends.
        Player.score = -1;
        Gm.ScoreAdded();
        int ads = Monotization.adsShown;
        Do("wait 60.1");
        Assert.Equal("Guest123 Eliminated", Text("EliminatedText"));
        Assert.Equal("Gameover", Gm.statusText.text);
        Assert.Equal("8 - Guest123  -1", Gm.finalScoreTexts[7].text);
        Assert.False(Shown("GameplayPanel") || Shown("GameoverPanel"));
        // The results follow in steps: panel after 2 s, then an ad at 4 s while Home is hidden,
        // then both buttons at 6 s.
        Do("wait 2");
        Assert.True(Shown("GameoverPanel") && ads == Monotization.adsShown);
        Do("wait 2");
        Assert.True(!Shown("HomeButton") && ads + 1 == Monotization.adsShown);
        Do("wait 2");
        Assert.True(Shown("HomeButton") && Shown("ReplayButton"));
    }

    [Fact]
    public void OffScreenRivalsGetArrowsAtTheEdgePointingTheirWay()
    {
        Do("click GameManager StartGame", "wait 1");
        var arrow = Gm.dirImages[0];
        // The camera looks along -z: screen right is world -x, the top far -z, the bottom near +z.
        foreach (var (x, z, angle, edge) in new[] { (-100f, -10f, 0f, 1254.4f), (100f, -10f, 180f, 25.6f), (0f, -300f, 90f, 705.6f), (0f, 12f, 270f, 14.4f), (-300f, -300f, 0f, 1254.4f) })
        {
            Rival(1).transform.position = new Vector3(x, 0, z);
            Frames(1);
            Assert.True(arrow.gameObject.activeSelf);
            Assert.Equal(angle, arrow.eulerAngles.z, 2);
            Assert.Equal(edge, angle % 180 == 0 ? arrow.position.x : arrow.position.y, 1);
        }
        // The last, diagonal case clamps both axes, so the arrow sits at the top-right corner.
        Assert.Equal(705.6f, arrow.position.y, 1);
        // A rival just in front of the camera is on screen, so its arrow is hidden.
        Rival(1).transform.position = new Vector3(0, 0, -5);
        Frames(1);
        Assert.False(arrow.gameObject.activeSelf);
    }

    [Fact]
    public void PauseFreezesTheRoundUntilResume()
    {
        Do("click GameManager StartGame", "wait 2.1");
        int ads = Monotization.adsShown;
        // The timer reads 58 after 2.1 s and still reads 58 after 5 paused seconds; pausing also
        // shows one ad.
        Do("click GameManager Pause", "wait 5");
        Assert.Equal("58", Gm.timerText.text);
        Assert.True(Shown("PausePanel") && !Shown("GameplayPanel") && ads + 1 == Monotization.adsShown);
        Do("click GameManager Resume", "wait 1");
        Assert.Equal("57", Gm.timerText.text);
        Assert.True(!Shown("PausePanel") && Shown("GameplayPanel") && Monotization.adReady);
    }

    [Fact]
    public void HomeReloadsTheSceneAndReplayStartsTheMatchAtOnce()
    {
        Do("click GameManager StartGame", "wait 1", "click GameManager Home", "wait 0.1");
        Assert.True(Shown("MainPanel") && !Shown("GameplayPanel"));
        Do("click GameManager Replay", "wait 0.1");
        Assert.True(Shown("GameplayPanel") && !Shown("MainPanel") && Player.enabled);
        // Replay starts the match straight after the reload, and PlayAgain is back at 0
        // afterwards.
        Assert.Equal(0, PlayerPrefs.GetInt("PlayAgain"));
    }

    [Fact]
    public void CameraFollowsFromAboveAndBehindClosingHalfTheGap()
    {
        Do("click GameManager StartGame", "wait 1");
        var cam = Player.cam.transform;
        // With the hole at the origin, the camera sits 15 above and 15 behind it in +z.
        Assert.Equal(new Vector3(0, 15, 15), cam.position);
        Player.transform.position = new Vector3(10, 0, 0);
        Frames(1);
        // Each frame closes half the remaining gap: x goes from 0 to 5, then to 7.5, towards 10.
        Assert.Equal(5, cam.position.x, 3);
        Frames(1);
        Assert.Equal(7.5f, cam.position.x, 3);
    }
}
