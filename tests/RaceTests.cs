/*
 * Plays the race through the example host's text commands and checks the screen text it prints,
 * along with objects found in Engine's list. xunit builds a fresh instance for each test, and its
 * constructor registers the levels again and loads the main menu, though Time.time carries on.
 * Cars move either by held axes over whole 0.02 s frames or by being placed on gates with Pass.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One class, so that xunit runs these one at a time: the stand-in's state is static.
public class RaceTests
{
    string screen;

    public RaceTests()
    {
        Levels.Register();
        Application.LoadLevel(0);
    }

    // Types the commands into the example host; keeps the last screen.
    void Play(params string[] commands)
    {
        foreach (var command in commands) screen = Host.Command(command);
    }

    /// <summary>
    /// Puts the car on each gate's centre and plays one 0.02 s frame there. At distance 0 the car
    /// is within the gate's 3 plus its own 1, so Triggers sends OnTriggerEnter, and gates 72
    /// degrees apart are far enough apart for each pass to count.
    /// </summary>
    void Pass(GameObject car, params int[] gates)
    {
        foreach (var gate in gates)
        {
            car.transform.position = Engine.Objects.First(o => o.name == "Checkpoint" + gate).transform.position;
            Play("run 0.02");
        }
    }

    static GameObject[] Cars => Engine.Objects.Where(o => o.GetComponent<RaceProgress>() != null).ToArray();
    static GameController Game => GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

    [Fact]
    public void MainMenuStartsTheRaceForOneOrTwoPlayers()
    {
        Play("click Singleplayer", "run 0.02");
        Assert.Single(Cars);
        Assert.True(Game.Singleplayer.activeSelf && !Game.Multiplayer.activeSelf);
        Application.LoadLevel(0);
        Play("click Multiplayer", "run 0.02");
        Assert.Contains("level TimeTrialsDemo\ncamera (0.0, 6.6, -11.6)\ncar 1 (0.0, 0.0, 0.0)\ncar 2 (0.0, 0.0, -4.0)\n", screen);
        Assert.True(Game.Multiplayer.activeSelf && !Game.Singleplayer.activeSelf);
    }

    [Fact]
    public void CountdownStartsTheCarsAtGo()
    {
        Play("click Singleplayer", "run 1.9");
        Assert.DoesNotContain("RaceStartTimer", screen);
        foreach (var count in new[] { "3", "2", "1" })
        {
            // With 1.9 s already run, 3 shows by 2.1 s, 2 by 3.1 s and 1 by 4.1 s; GO and the lap
            // timer follow at 5.1 s.
            Play(count == "3" ? "run 0.2" : "run 1");
            Assert.Contains("RaceStartTimer: " + count + "\n", screen);
        }
        Assert.DoesNotContain("LapTime", screen);
        Play("run 1");
        Assert.Contains("RaceStartTimer: GO\nLapTime: ", screen);
        Play("run 1");
        Assert.DoesNotContain("RaceStartTimer", screen);
    }

    [Fact]
    public void LapsCountOnlyThroughTheGatesInOrder()
    {
        Play("click Singleplayer", "run 5.1");
        Pass(Cars[0], 0);
        Assert.Contains("LapNumber: 1/3\n", screen);
        Pass(Cars[0], 2, 0, 1, 2, 3, 0);
        Assert.Contains("LapNumber: 1/3\nLapTime", screen);
        Pass(Cars[0], 4, 0);
        Assert.Contains("LapNumber: 2/3\n", screen);
        Pass(Cars[0], 1, 2, 3, 4, 0, 1, 2, 3, 4, 0);
        // The best lap, from gate 0 through gates 1 to 4 and back to 0, is five passes of one 0.02
        // s frame each, so 0.10.
        Assert.Contains("LapNumber: 3/3\nBestLap: 0.10\nTotalTime: ", screen);
        Assert.DoesNotContain("LapTime", screen);
    }

    [Fact]
    public void CameraFollowsOneCarAtAFixedSpread()
    {
        Play("click Singleplayer", "run 0.02");
        Assert.Contains("camera (0.0, 5.4, -8.4)\n", screen);
    }

    [Fact]
    public void EscapeTogglesTheMenuAndRestartKeepsThePlayers()
    {
        Play("click Multiplayer", "run 1", "key Escape");
        Assert.Contains("Restart: Restart\n", screen);
        Play("key Escape");
        Assert.DoesNotContain("Restart", screen);
        Play("key Escape", "click RestartLevel", "run 2.1");
        Assert.Contains("level TimeTrialsDemo\n", screen);
        Assert.Contains("car 2 (0.0, 0.0, -4.0)\nRaceStartTimer: 3\n", screen);
    }

    [Fact]
    public void EachPlayerDrivesOwnCarFromGoToTheFinish()
    {
        Play("click Multiplayer", "run 4.9 Vertical1=1 Vertical2=1");
        Assert.Contains("car 1 (0.0, 0.0, 0.0)\ncar 2 (0.0, 0.0, -4.0)\n", screen);
        Play("run 0.2", "run 1 Vertical2=1");
        Assert.Contains("car 1 (0.0, 0.0, 0.0)\ncar 2 (20.", screen);
        // At 20 units a second while turning 60 degrees a second, one circle takes 2π × 19.1 / 20,
        // about 6 s, so 20 s leaves room for three laps.
        Play("run 20 Vertical1=1 Horizontal1=1");
        Assert.Contains("P1 TotalTime: ", screen);
        var finished = Cars[0].transform.position;
        Play("run 1 Vertical1=1");
        Assert.Equal(finished, Cars[0].transform.position);
    }

    [Fact]
    public void FirstFinishShowsTheRestartMenuOnce()
    {
        // By 5.1 s the race is on, and 18.5 s of full right turn brings car 1 to its finish, yet
        // the restart menu only shows after 3 more seconds.
        Play("click Multiplayer", "run 5.1", "run 18.5 Vertical1=1 Horizontal1=1");
        Assert.True(Game.CheckRaceStatus());
        Assert.DoesNotContain("Restart", screen);
        Play("run 3");
        Assert.Contains("Restart: Restart\n", screen);
        Play("run 22 Vertical2=1 Horizontal2=1");
        Assert.Contains("Restart: Restart\nP1", screen);
        Assert.Contains("P2 TotalTime: ", screen);
    }
}
