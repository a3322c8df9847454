/*
 * Builds small level scenes in code and checks the level flow: the start trigger's running clock
 * and the finish's frozen final time, the results screen with counted-up stats, rank, saved
 * progress and buttons, the wall version of that screen, and the teleporters, spawn position and
 * fall catcher. Each level builder passed to LevelScenes.Start is a lambda that also sets the
 * test's locals. Every load of that level, whether a restart or a button press, therefore points
 * those locals at the new objects. ClockTo fast-forwards the clock to just below a whole second to
 * test time formatting at that edge.
 */
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Xunit;

public class LevelFlowTests
{
    static readonly Vector3 Spawn = new Vector3(0, 1, 0);
    /// <summary>
    /// FinishLine is 40 units ahead of Spawn, inside the floor, which runs from z -50 to 50.
    /// </summary>
    static readonly Vector3 FinishLine = new Vector3(0, 1, 40);


    static StartTimer StartLine(Vector3 at)
    {
        // A thin trigger across the path at the given point; the tests read its timer text.
        var start = LevelScenes.Volume<StartTimer>("StartTrigger", at, new Vector3(6, 3, 1));
        start.timerText = LevelScenes.Text("TimerText");
        return start;
    }

    // Runs the level clock on to a time whose milliseconds round up to 1000, like 59.9996 s.
    static void ClockTo(StartTimer start, float seconds)
    {
        // Half-second frames cover most of the time quickly, and the run stops about a second
        // short so that the last frame can be sized exactly.
        Engine.FrameTime = 0.5f;
        Engine.RunFor(seconds - 1f - start.GetTimer());
        // One frame of exactly the remaining time puts the clock on the target: from 59.0 s, a
        // 0.9996 s frame lands on 59.9996 s. The 0.02 s frame time is then restored for later
        // steps.
        Engine.FrameTime = seconds - start.GetTimer();
        Engine.Step();
        Engine.FrameTime = 0.02f;
    }

    [Fact]
    public void TheClockStartsWhenThePlayerWalksInAndTheFinishWritesTheFinalTime()
    {
        StartTimer start = null;
        StopTimer stop = null;
        PlayerMovement player = null;
        LevelScenes.Start(() =>
        {
            LevelScenes.Floor();
            player = LevelScenes.Player(Spawn);
            start = StartLine(new Vector3(0, 1, 4));
            stop = LevelScenes.Volume<StopTimer>("FinishTrigger", FinishLine, new Vector3(6, 3, 1));
            stop.timerText = LevelScenes.Text("FinalTimeText");
        });
        Engine.RunFor(1f);
        // The player spawns before the start line at z 4, so the minutes:seconds:milliseconds text
        // still shows zero.
        Assert.Equal("0:00:000", start.timerText.text);

        // Holding W for a second carries the player past z 4, so the clock has started but shows
        // under a second.
        Engine.Press(KeyCode.W);
        Engine.RunFor(1f);
        Engine.Release(KeyCode.W);
        Assert.True(player.transform.position.z > 4f);
        Assert.Matches(@"^0:00:[1-9]\d\d$", start.timerText.text);

        ClockTo(start, 59.9996f);
        LevelScenes.MoveTo(player, FinishLine);
        // At 59.9996 s the milliseconds would round to 1000, yet the final text reads 0:59:999.
        Assert.Equal("0:59:999", stop.timerText.text);
        // After the finish, the start timer's text no longer changes.
        string shown = start.timerText.text;
        Engine.RunFor(1f);
        Assert.Equal(shown, start.timerText.text);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    // The results panel: time, kills and restarts texts, Main Menu and Next Level buttons wired as in the Inspector.
    static (GameObject, TMP_Text, TMP_Text, TMP_Text, Button, Button) ResultPanel(UnityAction toMenu, UnityAction toNext)
    {
        var panel = new GameObject("ResultPanel", typeof(RectTransform));
        // Both buttons are children of the panel, so showing or hiding the panel covers them too.
        Button menu = LevelScenes.UiButton("MainMenuButton", panel.transform), next = LevelScenes.UiButton("NextLevelButton", panel.transform);
        menu.onClick.AddListener(toMenu);
        next.onClick.AddListener(toNext);
        // The tuple order must match the deconstruction in ResultsLevel and WallLevel: time,
        // kills, restarts, then menu and next.
        return (panel, LevelScenes.Text("TimeText", panel.transform), LevelScenes.Text("KillsText", panel.transform),
            LevelScenes.Text("RestartsText", panel.transform), menu, next);
    }

    // A level with the results screen as its finish: counters, the level manager and the panel.
    static StopTimerWithUI ResultsLevel()
    {
        LevelScenes.Floor();
        var player = LevelScenes.Player(Spawn);
        var finish = LevelScenes.Volume<StopTimerWithUI>("FinishTrigger", FinishLine, new Vector3(6, 3, 1));
        // The start line sits on the spawn, so the clock starts at load without any walking.
        finish.startTimer = StartLine(Spawn);
        finish.playerMovement = player;
        var killCounter = new GameObject("KillCounter").AddComponent<KillCounter>();
        killCounter.killCountText = LevelScenes.Text("KillCountText");
        finish.killCounter = killCounter;
        finish.restartCounter = new GameObject("RestartCounter").AddComponent<RestartCounter>();
        finish.levelManager = new GameObject("LevelManager").AddComponent<LevelManager>();
        (finish.resultPanel, finish.timerText, finish.killsText, finish.restartsText, finish.mainMenuButton, finish.nextLevelButton)
            = ResultPanel(finish.ReturnToMainMenu, finish.GoToNextLevel);
        finish.rankText = LevelScenes.Text("RankText", finish.resultPanel.transform);
        return finish;
    }

    [Fact]
    public void TheResultsScreenCountsUpShowsAndSavesTheRankAndLeadsOn()
    {
        StopTimerWithUI finish = null;
        // Both level slots use the same builder, so Level1 (index 2) and Level2 (index 3) are both
        // results levels, and finish is reset on every load.
        LevelScenes.Start(() => finish = ResultsLevel(), () => finish = ResultsLevel());
        Assert.False(finish.resultPanel.activeSelf);
        // 40 kills and a time just under 10 s give the SSS rank this test expects.
        for (int i = 0; i < 40; i++)
            finish.killCounter.IncrementKillCount(new GameObject("Enemy" + i));
        ClockTo(finish.startTimer, 9.9996f);
        LevelScenes.MoveTo(finish.playerMovement, FinishLine);
        Assert.True(finish.resultPanel.activeSelf);
        Assert.False(finish.playerMovement.enabled);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);

        // The stats count up: 1.5 s in, the kills shown are partway to 40. By 3.1 s every text
        // holds its final value, while the rank text is still empty.
        Engine.RunFor(1.5f);
        int shownKills = int.Parse(finish.killsText.text);
        Assert.InRange(shownKills, 1, 39);
        Engine.RunFor(1.6f);
        Assert.Equal("0:09:999", finish.timerText.text);
        Assert.Equal("40", finish.killsText.text);
        Assert.Equal("0", finish.restartsText.text);
        Assert.Equal("", finish.rankText.text);
        // The rank shows about a second after the counts. The test expects 0 saved under
        // Level1Rank for SSS and 1 under Level2Completed.
        Engine.RunFor(1f);
        Assert.Equal("RANK: SSS", finish.rankText.text);
        Assert.Equal(0, PlayerPrefs.GetInt("Level1Rank"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level2Completed"));

        // Next Level from build index 2 loads index 3.
        finish.nextLevelButton.onClick.Invoke();
        Engine.Step(2);
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);

        // Level 1 again, restarted once and finished without kills: rank E, the best rank stays.
        Engine.LoadScene(2);
        Engine.Step();
        finish.playerMovement.RestartLevel();
        Engine.Step(2);
        LevelScenes.MoveTo(finish.playerMovement, FinishLine);
        // No kills give rank E, yet Level1Rank keeps the 0 from the SSS run, so a worse result
        // leaves the saved rank alone.
        Engine.RunFor(4.1f);
        Assert.Equal("1", finish.restartsText.text);
        Assert.Equal("RANK: E", finish.rankText.text);
        Assert.Equal(0, PlayerPrefs.GetInt("Level1Rank"));

        finish.mainMenuButton.onClick.Invoke();
        Engine.Step();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    static StopTimerWithDifferentWalls WallLevel()
    {
        LevelScenes.Floor();
        var player = LevelScenes.Player(Spawn);
        StartLine(Spawn);
        // Unlike in ResultsLevel, these counters are created without being assigned to the wall.
        new GameObject("KillCounter").AddComponent<KillCounter>().killCountText = LevelScenes.Text("KillCountText");
        new GameObject("RestartCounter").AddComponent<RestartCounter>();
        var wall = LevelScenes.Volume<StopTimerWithDifferentWalls>("Wall", FinishLine, new Vector3(6, 3, 1));
        // The tag selects which level's labels the wall writes; WallTrigger2 gives the Level 2
        // texts checked below.
        wall.tag = "WallTrigger2";
        (wall.resultPanel, wall.timerText, wall.killsText, wall.restartsText, wall.mainMenuButton, wall.nextLevelButton)
            = ResultPanel(wall.ReturnToMainMenu, wall.GoToNextLevel);
        return wall;
    }

    [Fact]
    public void TheWallShowsItsLevelsResultsAndItsButtonsLoadTheLevelAfterOrTheMenu()
    {
        StopTimerWithDifferentWalls wall = null;
        // Level1 and Level3 build the wall level and Level2 is empty, so the wall exists at build
        // indices 2 and 4, and wall is reset when index 4 loads.
        LevelScenes.Start(() => wall = WallLevel(), () => { }, () => wall = WallLevel());
        var player = Object.FindObjectOfType<PlayerMovement>();
        ClockTo(Object.FindObjectOfType<StartTimer>(), 9.9996f);
        LevelScenes.MoveTo(player, FinishLine);
        Assert.True(wall.resultPanel.activeSelf);
        // These texts carry labels, unlike the bare numbers of StopTimerWithUI, and the time shows
        // 0:09:999 as there.
        Assert.Equal("Level 2 Time: 0:09:999", wall.timerText.text);
        Assert.Equal("Kills: 0", wall.killsText.text);
        Assert.Equal("Restarts: 0", wall.restartsText.text);
        Assert.False(player.enabled);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);

        // Scene 2 is the code's "Level 2": its next level is scene 4.
        wall.nextLevelButton.onClick.Invoke();
        // The load of index 4 resets wall, so the Main Menu press below uses the new scene's
        // button, which leads to build index 1.
        Engine.Step(2);
        Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
        wall.mainMenuButton.onClick.Invoke();
        Engine.Step();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    /// <summary>
    /// Passes when the positions are closer than the tolerance, 0.1 by default.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float within = 0.1f)
        => Assert.True(Vector3.Distance(expected, actual) < within, $"{actual} is not at {expected}");

    [Fact]
    public void TeleportsMoveThePlayerToTheirTargetsAndTheSpawnComesFromTheLastScene()
    {
        // The static position is set before the scene loads, and the check right after loading
        // shows the player placed there instead of at Spawn.
        PlayerPositionManager.playerPosition = new Vector3(3, 1, 7);
        PlayerMovement player = null;
        TeleportUnderLevel catcher = null;
        LevelScenes.Start(() =>
        {
            LevelScenes.Floor();
            player = LevelScenes.Player(Spawn);
            new GameObject("PlayerInitializer").AddComponent<PlayerInitializer>().player = player.gameObject;
            // Each teleporter stands on the floor's centre line at its own z, so one MoveTo enters
            // just one of them.
            LevelScenes.Volume<Teleport1>("Teleport1", new Vector3(0, 1, 10), new Vector3(4, 3, 1)).Teleport_Point = new Vector3(5, 1, 50);
            LevelScenes.Volume<TeleportOnTouch>("TeleportOnTouch", new Vector3(0, 1, 20), new Vector3(4, 3, 1));
            LevelScenes.Volume<TeleportPlayersOnTouch>("TeleportPlayers", new Vector3(0, 1, 30), new Vector3(4, 3, 1))
                .playerContainer = player.transform;
            catcher = LevelScenes.Volume<TeleportUnderLevel>("UnderLevel", new Vector3(0, -20, -70), new Vector3(20, 2, 20));
            catcher.playerContainer = player.transform;
            catcher.textMeshPro = LevelScenes.Text("MessageText");
            var teleportTree = new GameObject("Tree").AddComponent<TeleportPlayer>();
            teleportTree.playerObject = player.gameObject;
            teleportTree.tree = teleportTree.gameObject;
            teleportTree.transform.position = new Vector3(10, 1, 60);
            var tree = new GameObject("TeleportingTree").AddComponent<TreeTeleport>();
            tree.playerObject = player.gameObject;
            tree.transform.position = new Vector3(-10, 1, 80);
        });
        Near(new Vector3(3, 1, 7), player.transform.position);

        LevelScenes.MoveTo(player, new Vector3(0, 1, 10));
        Near(new Vector3(5, 1, 50), player.transform.position);
        LevelScenes.MoveTo(player, new Vector3(0, 1, 20));
        // No destination is set for TeleportOnTouch or TeleportPlayersOnTouch here, so the
        // expected spots come from the components' own values.
        Near(new Vector3(-2318.493f, -5.916f, -1335.8f), player.transform.position, 0.5f);
        LevelScenes.MoveTo(player, new Vector3(0, 1, 30));
        Near(new Vector3(20.6f, 45.581f, -93.807f), player.transform.position, 0.5f);
        // Both trees send the player to the same spot by the red marker.
        LevelScenes.MoveTo(player, new Vector3(10, 1, 58));
        // Stopping 2 units short of each tree still sends the player; the two arrivals are checked
        // at different heights.
        Near(new Vector3(1.52157f, 2.02f, -0.1209154f), player.transform.position, 1.5f);
        LevelScenes.MoveTo(player, new Vector3(-10, 1, 78));
        Near(new Vector3(1.52157f, 1f, -0.1209154f), player.transform.position, 1f);

        // Off the edge: the fall ends in the catcher, which puts the player back with a message.
        LevelScenes.MoveTo(player, new Vector3(0, 1, -70));
        Engine.RunFor(2.5f);
        Near(new Vector3(0, 1, 0), player.transform.position, 0.5f);
        Assert.StartsWith("OH, SORRY", catcher.textMeshPro.text);
        // The message clears within two more seconds.
        Engine.RunFor(2f);
        Assert.Equal("", catcher.textMeshPro.text);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
