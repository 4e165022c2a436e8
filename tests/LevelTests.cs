/*
 * Plays the Level scene through the host and checks several behaviours: the countdown ending the
 * round, the saved high score and level unlock, pause, the score-driven size tiers in both modes,
 * car movement, the crash explosion and the A-key push. Tier reads five tuning values as one
 * string, so the tier tests compare whole tiers at once.
 */
using System;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

public class LevelTests : HostTest
{
    public LevelTests() : base("Level") { }

    static playerSize Size => UnityEngine.Object.FindObjectsOfType<playerSize>()[0];

    /// <summary>The hole's values after a frame at this score, away from the cars.</summary>
    static string Tier(int score)
    {
        // Moving far from the cars keeps a car from being eaten during the frame, which would
        // change the score before the values are read.
        Size.transform.position = new Vector3(-100, 0, -100);
        Size.score.score = score;
        Frames(1);
        // Invariant formatting prints decimals such as 1.5 with a dot, so the expected strings
        // hold in any culture.
        return FormattableString.Invariant($"{Size.player.transform.localScale.x} {Size.coll.localScale.x} {Size.GetComponent<ThirdPersonCharacter>().m_MoveSpeedMultiplier} {Size.close.closestDistance} {onTriggerDestroy.inc}");
    }

    [Fact]
    public void RoundEndsAtZeroWithTheEatenScoreSaved()
    {
        Do("wait 1");
        Assert.Equal("", Text("TimerText"));
        // Level 1 is chosen and played, and the countdown is expected to have run out within 20.05
        // seconds.
        Do("click Main selectLevel 1", "click Main play", "wait 20.05");
        Assert.Null(GameObject.Find("Car1"));
        Assert.InRange(blackHoleGameplay.eaten, 1, 24);
        Assert.Equal(blackHoleGameplay.eaten, Size.score.score);
        Assert.True(Shown("GameOverImage") && !Shown("ControlPanel") && !Shown("GameOverPanel"));
        // At 7 points per eaten car, 3 cars give 21 shown and saved; the fresh prefs file has no
        // high score to beat.
        Assert.Equal((blackHoleGameplay.eaten * 7).ToString(), Text("GameOverText"));
        Assert.Equal(blackHoleGameplay.eaten * 7, PlayerPrefs.GetFloat("highScore"));
        Do("wait 2.5");
        Assert.True(Shown("GameOverPanel"));
    }

    [Fact]
    public void HighScoreIsKeptUnlessBeaten()
    {
        PlayerPrefs.SetFloat("highScore", 1000);
        Do("click Main play", "wait 20.05");
        Assert.True(Shown("GameOverImage"));
        Assert.Equal(1000, PlayerPrefs.GetFloat("highScore"));
    }

    [Fact]
    public void ReachingTheGoalCompletesTheLevelAndUnlocksTheNextOnce()
    {
        Do("click Main selectLevel 3", "wait 6", "click Main play", "wait 19.5");
        Assert.True(timer.over && Shown("LvlCompleteImage") && !Shown("ControlPanel") && !Shown("LvlCompletePanel"));
        Assert.Equal(4, PlayerPrefs.GetInt("unlock"));
        // Clearing unlock and seeing it stay 0 after the panel appears shows the unlock is written
        // only once.
        PlayerPrefs.SetInt("unlock", 0);
        Do("wait 2.5");
        Assert.True(Shown("LvlCompletePanel"));
        Assert.Equal(0, PlayerPrefs.GetInt("unlock"));
        Do("wait 20");
        Assert.False(Shown("GameOverImage"));
    }

    [Fact]
    public void PauseFreezesTheCountdownAndTheGameOver()
    {
        Do("click Main play", "wait 2", "click Main pause");
        float left = timer.time;
        Do("wait 3");
        Assert.Equal(left, timer.time);
        // The time is forced to zero while paused, and the round must not end until resume.
        timer.time = 0;
        Do("wait 1");
        Assert.False(Shown("GameOverImage"));
        Do("click Main resume", "wait 0.1");
        Assert.True(Shown("GameOverImage"));
    }

    [Fact]
    public void ScorePicksTheSizeTierWithBoundsExclusive()
    {
        Assert.Equal("5 1 1.5 7 1", Tier(5));
        Assert.Equal("5 1 1.5 7 1", Tier(20));
        // Score 20 still gets the first tier and 21 the second, so the upper bound belongs to the
        // lower tier.
        Assert.Equal("8 2 2 7 1", Tier(21));
        Assert.Equal("11 3 2.5 9 2", Tier(61));
        Assert.Equal("42 8 4 40 5", Tier(700));
        // At score 700 the last tier's increment is 5, so one car eaten gives 705.
        GameObject.Find("Car1").transform.position = Size.transform.position;
        Frames(1);
        Assert.Equal(705, Size.score.score);
    }

    [Fact]
    public void EasyModeHasItsOwnTierBounds()
    {
        // The scene is restarted because the constructor already started it with easy off.
        Host.easy = true;
        Host.Start("Level");
        Assert.Equal("5 1 1.5 7 1", Tier(0));
        Assert.Equal("5 1 1.5 7 1", Tier(10));
        Assert.Equal("8 2 2 7 1", Tier(11));
        Assert.Equal("42 8 4 40 5", Tier(250));
    }

    [Fact]
    public void CarsDriveAlongTheirLocalMinusZ()
    {
        var car = GameObject.Find("Car2").transform;
        // Turned 90 degrees about y, local -z points along world -x, so ten frames move the car 4
        // units in -x and none in z.
        car.localRotation = Quaternion.Euler(0, 90, 0);
        var from = car.position;
        Frames(10);
        Assert.Equal(-4, car.position.x - from.x, 3);
        Assert.Equal(0, car.position.z - from.z, 3);
    }

    [Fact]
    public void CrashSpawnsAnExplosionRemovedThreeSecondsLater()
    {
        Do("wait 1.5");
        var boom = GameObject.Find("Explosion(Clone)");
        Assert.Equal(30, boom.transform.position.x);
        Assert.InRange(boom.transform.position.z, 1.5f, 2.01f);
        Assert.True(Shown("CrashCar"));
        Do("wait 3");
        Assert.False(Shown("Explosion(Clone)"));
    }

    [Fact]
    public void PressingAPushesTheBodyUpOnce()
    {
        var body = GameObject.Find("Body").GetComponent<Rigidbody2D>();
        // Holding A for a second gives a velocity of 10, not 10 per frame; the second press adds
        // another 10.
        Do("key A 1");
        Assert.Equal(10, body.velocity.y, 3);
        Do("key A 0.1");
        Assert.Equal(20, body.velocity.y, 3);
    }
}
