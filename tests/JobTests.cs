using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// One short test a job of shared/JOBS.md, through the scenes that play/ builds, then the rules
/// the jobs rest on. The game keeps its state in statics, so the tests run one at a time.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Returns the status text that the assertions search in.
    /// </summary>
    static string Run(string line) => Host.Run(line);
    static Player Player => Player.instance;
    /// <summary>
    /// Indexes the first Bot found, so it throws when the scene holds none.
    /// </summary>
    static Bot Creature => Object.FindObjectsOfType<Bot>()[0];
    static GameObject Find(string name) => GameObject.Find(name);

    /// <summary>The maze on a first launch, loaded straight through the SceneManager and faded in.</summary>
    static void Maze()
    {
        // Clearing prefs gives every maze test the defaults of 0.5 for sensitivity and volume.
        PlayerPrefs.DeleteAll();
        Host.Start();
        SceneManager.LoadScene(1);
        // Sixty frames cover the fade-in, which J6 shows still rising at 10 frames and done by 55.
        Run("60");
    }

    [Fact]
    public void J1_FirstLaunchWritesDefaults_LaterLaunchesReadTheSavedSettings()
    {
        PlayerPrefs.DeleteAll();
        Host.Start();
        Assert.Equal((GameStates.Menu, CursorLockMode.None), (Stats.instance.gameState, Cursor.lockState));
        Assert.True(PlayerPrefs.HasKey("gameEnter"));
        Assert.Equal((0.5f, 0.5f), (PlayerPrefs.GetFloat("sens"), PlayerPrefs.GetFloat("volume")));

        PlayerPrefs.SetFloat("sens", 0.3f);
        PlayerPrefs.SetFloat("volume", 0.8f);
        // A second launch must read the saved values and not overwrite them with defaults.
        Host.Start();
        Run("60");
        Assert.Equal((0.3f, 0.8f), (UISettingsController.instance.sensSl.value, UISettingsController.instance.volumeSl.value));
        Assert.Equal(0.8f, AudioListener.volume);
        var reverb = ((StatsMenu)Stats.instance).reverb;
        Assert.True(reverb.activeSelf);
        Run("1");
        Assert.True(reverb.activeSelf);
    }

    [Fact]
    public void J2_PlayFadesOutLoadsTheMazeOnce()
    {
        PlayerPrefs.DeleteAll();
        Host.Start();
        Run("click Play");
        Run("25");
        // After 25 frames of the fade-out, the volume and the fade alpha both sit near half their
        // range.
        Assert.InRange(AudioListener.volume, 0.2f, 0.3f);
        Assert.InRange(SceneLoader.instance.fade.color.a, 0.4f, 0.6f);
        ((StatsMenu)Stats.instance).Play();
        Run("80");
        var maze = StatsMain.instance;
        Assert.Contains("scene 1 | Playing", Run("60"));
        Assert.Same(maze, StatsMain.instance);
    }

    [Fact]
    public void J3_ExitQuits()
    {
        Host.Start();
        Run("click Exit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void J4_EscapeClosesTheTopPanelOnly()
    {
        Host.Start();
        Assert.Contains("panels [UI_P Settings_P] stack [Settings_P]", Run("click Settings"));
        // Settings toggles: the second click closes it and empties the stack.
        Assert.Contains("stack [] | volume", Run("click Settings"));
        Run("click Settings");
        Assert.Contains("stack [] | volume", Run("key Escape"));

        Maze();
        Run("key Escape");
        // In the maze, Settings stacks on top of Pause.
        Assert.Contains("stack [Pause_P Settings_P]", Run("click Settings"));
        // Escape pops only Settings, so the game stays paused.
        Assert.Contains("Paused | player", Run("key Escape"));
        Assert.Contains("stack [Pause_P]", Host.Status());
    }

    [Fact]
    public void J5_SlidersSaveAndApply_ResetRestoresDefaults()
    {
        Maze();
        Run("key Escape");
        Run("click Settings");
        Run("slide volume 0.2");
        Run("slide sens 1");
        // The volume slider applies and saves at once.
        Assert.Equal((0.2f, 0.2f), (AudioListener.volume, PlayerPrefs.GetFloat("volume")));
        Run("key Escape 5");
        Run("key Escape 5");
        Run("mouse 10 0");
        // At sensitivity 1, a mouse move of 10 turns the camera 20 degrees.
        Assert.Equal(20f, PlayerCamera.instance.rot.y, 3);

        // An unrelated key shows that Reset deletes every pref, not only the settings.
        PlayerPrefs.SetString("other", "1");
        Run("key Escape");
        Run("click Settings");
        Run("click ResetSettings");
        Assert.Equal((0.5f, 0.5f, 0.5f), (Data.globalSensetivity, PlayerPrefs.GetFloat("volume"), AudioListener.volume));
        Assert.False(PlayerPrefs.HasKey("other"));
    }

    [Fact]
    public void J6_TheMazeHasFourExitsEmittersWallsAndFadesIn()
    {
        PlayerPrefs.DeleteAll();
        Host.Start();
        SceneManager.LoadScene(1);
        Run("10");
        // Ten frames into the fade-in the volume is near 0.1 of its 0.5 target.
        Assert.InRange(AudioListener.volume, 0.05f, 0.15f);
        Run("45");
        Assert.Equal(0.5f, AudioListener.volume);

        var exits = Object.FindObjectsOfType<Finish>().Select(f => f.transform.position).ToList();
        Assert.Equal(4, exits.Count);
        // Maze cell (i, j) sits at x = 2i - 41 and z = 2j + 59, so border cells 0 and 40 lie on x
        // -41 or 39 and on z 59 or 139. A sum of 4 over 4 exits puts each exit on the border.
        Assert.Equal(4, new[] { exits.Count(e => e.x == -41), exits.Count(e => e.x == 39), exits.Count(e => e.z == 59), exits.Count(e => e.z == 139) }.Sum());
        Assert.InRange(Object.FindObjectsOfType<EmmiterPickUp>().Length, 3, 5);
        var maze = StatsMain.instance.maze;
        // One Wall child exists for each closed cell.
        Assert.Equal(maze.Cast<bool>().Count(open => !open), Find("Maze").transform.Cast<Transform>().Count(t => t.name.StartsWith("Wall")));
        Assert.True(UnityEngine.AI.NavMesh.SamplePosition(Vector3.zero, out _, 1, UnityEngine.AI.NavMesh.AllAreas));
    }

    [Fact]
    public void J7_WalkRunJumpLookAndFootsteps()
    {
        Maze();
        Run("key W 20");
        Assert.True(Player.transform.position.z > 100);
        Assert.Equal((WalkSound.Walk, true), (Player.walkSound, Player.as_footsteps.isPlaying));
        Run("10");
        // Footsteps stop within 10 frames of releasing W.
        Assert.False(Player.as_footsteps.isPlaying);
        Assert.True(Player.reverb.activeSelf);
        Run("1");
        Assert.True(Player.reverb.activeSelf);
        Assert.InRange(Vector3.Distance(Player.transform.Find("body").Find("head").position, PlayerCamera.instance.transform.position), 0, 0.05f);

        Input.held.Add(KeyCode.LeftShift);
        var x = Player.transform.position.x;
        Run("key D 10");
        // Held keys are cleared before asserting so that later runs do not keep sprinting.
        Input.held.Clear();
        // Ten frames of running sideways move about 1 to 1.3 units.
        Assert.InRange(Player.transform.position.x - x, 0.9f, 1.3f);
        Assert.Equal((WalkSound.Run, 1.5f), (Player.walkSound, PlayerCamera.instance.animatorInHandContainer.speed));

        Run("key Space");
        Run("10");
        Assert.True(Player.transform.position.y > 0.5f);
        Run("mouse 0 -200");
        // Pitch is clamped at 85 degrees however far the mouse moves.
        Assert.Equal(85f, PlayerCamera.instance.rot.x);
    }

    [Fact]
    public void J8_LidarWhileTheLeftButtonIsHeld()
    {
        Maze();
        Assert.Contains("lidar on", Run("key Mouse0 3"));
        Assert.Contains("lidar off", Run("1"));
        Input.held.Add(KeyCode.Mouse0);
        Run("1");
        // Pausing turns the lidar off even while Mouse0 is still held.
        Assert.Contains("lidar off", Run("key Escape"));
        Input.held.Clear();
    }

    [Fact]
    public void J9_PickUpThrowAndPickUpAgain()
    {
        Maze();
        var pickup = Object.FindObjectsOfType<EmmiterPickUp>().OrderBy(e => Vector3.Distance(e.transform.position, Player.transform.position)).First();
        // The player starts 1.5 units past the pickup on z, so walking back with S reaches it.
        Player.transform.position = pickup.transform.position + new Vector3(0, -0.1f, 1.5f);
        Assert.Contains("emitters 1", Run("key S 30"));
        Assert.Contains("sound EmiterPickUp", Host.Status());

        Run("key Mouse1");
        var thrown = Object.FindObjectsOfType<Emmiter>().Single();
        Run("5");
        Assert.True(thrown.GetComponent<Rigidbody>().linearVelocity.z > 4);
        Player.transform.position = thrown.transform.position;
        // Standing on the thrown emitter at once gives nothing back during the cooldown.
        Assert.Contains("emitters 0", Run("5"));
        Run("60");
        // Trigger enter fires only for a pair that newly overlaps, so the player steps away before
        // coming back.
        Player.transform.position = thrown.transform.position + new Vector3(0, 0, 2);
        Run("5");
        Player.transform.position = thrown.transform.position;
        Assert.Contains("emitters 1", Run("5"));
    }

    [Fact]
    public void ThrowIsRefusedWithinTheCooldownOrWithNoneLeft()
    {
        Maze();
        Player.emmiters = 1;
        Run("key Mouse1");
        // With none left, a throw 30 frames later is refused.
        Assert.Contains("emitters 0", Run("30"));
        Run("key Mouse1");
        Player.emmiters = 2;
        Run("key Mouse1");
        // A second throw straight after the first is refused by the cooldown, leaving two emitters
        // in the world.
        Assert.Contains("emitters 1", Run("key Mouse1"));
        Assert.Equal(2, Object.FindObjectsOfType<Emmiter>().Length);
    }

    [Fact]
    public void J10_EscapePausesEverythingAndEscapeResumesIt()
    {
        Maze();
        Run("key W 10");
        var handSpeed = PlayerCamera.instance.animatorInHandContainer.speed;
        Assert.Contains("Paused | player", Run("key Escape"));
        Assert.Contains("panels [Pause_P DarkOverlay_P Blur]", Host.Status());
        // Pausing stops the bot's navigation and sets both animators to speed 0.
        Assert.Equal((true, CursorLockMode.None, false), (AudioListener.pause, Cursor.lockState, Creature.nav.enabled));
        Assert.Equal((0f, 0f), (Player.animator.speed, PlayerCamera.instance.animatorInHandContainer.speed));

        Run("5");
        Assert.Contains("Playing | player", Run("key Escape"));
        Assert.Contains("panels [] stack []", Run("10"));
        Assert.Equal((false, CursorLockMode.Locked, true), (AudioListener.pause, Cursor.lockState, Creature.nav.enabled));
        // On resume the hand animator gets back the speed it had before the pause.
        Assert.Equal((1f, handSpeed), (Player.animator.speed, PlayerCamera.instance.animatorInHandContainer.speed));
    }

    [Fact]
    public void J11_RestartExitDeclineAccept()
    {
        Maze();
        var first = StatsMain.instance;
        Run("key Escape");
        Run("click Restart");
        Assert.NotSame(first, StatsMain.instance);
        Run("60");
        Run("key Escape");
        Assert.Contains("Exit_P", Run("click Exit"));
        Assert.DoesNotContain("Exit_P", Run("click ExitDecline"));
        Run("click Exit");
        Run("click ExitAccept");
        Assert.Contains("scene 0 | Menu", Run("60"));
        Assert.Equal(Data.globalVolume, AudioListener.volume);
    }

    [Fact]
    public void J12_TouchingAnExitOrPressingR_Finishes()
    {
        Maze();
        Player.transform.position = Object.FindObjectsOfType<Finish>()[0].transform.position;
        Run("5");
        Assert.True(AudioListener.volume < Data.globalVolume);
        Assert.Contains("Finish", Run("55"));
        Assert.True(StatsMain.instance.end_P.GetComponent<UnityEngine.UI.Image>().color.a >= 0.99f);
        Assert.Equal((true, CursorLockMode.None), (AudioListener.pause, Cursor.lockState));

        Maze();
        Run("key R");
        Assert.Contains("Finish", Run("55"));
    }

    [Fact]
    public void J13_CreaturesWanderThenChaseInDanger()
    {
        Maze();
        var bot = Creature;
        var hips = bot.animator.transform.GetChild(0);
        Assert.NotNull(hips.GetComponent<CapsuleCollider>());
        Assert.NotNull(hips.GetChild(0).GetComponent<CapsuleCollider>());
        // A danger radius of 0 keeps the bot wandering so that its walk targets can be collected.
        bot.dangerRadius = 0;
        var targets = new HashSet<Vector3>();
        // The loop collects at most three distinct walk targets within 12000 frames.
        for (int i = 0; i < 12000 && targets.Count < 3; i++)
        {
            Run("1");
            if (bot.state == BotState.Walk && bot.nav.hasPath && targets.Add(bot.nav.path.corners[1]))
            {
                Assert.InRange(Vector3.Distance(bot.nav.path.corners[1], bot.transform.position), 0, 6);
                // The state lock lasts the path length at speed 0.5, less the one frame already
                // run.
                Assert.Equal(global.NavMeshPathLength(bot.nav) / 0.5f - Time.deltaTime, bot.stateLockT, 3);
            }
        }
        Assert.Equal((BotState.Walk, 0.5f, true), (bot.state, bot.nav.speed, bot.animator.GetBool("Walk")));
        // Cell index (x + 41) / 2, (z - 59) / 2 maps each target back to an open maze cell.
        Assert.All(targets, t => Assert.True(StatsMain.instance.maze[(int)(t.x + 41) / 2, (int)(t.z - 100 + 41) / 2]));

        (bot.dangerRadius, Player.godMod) = (5, true);
        Player.transform.position = bot.transform.position + new Vector3(3, 0, 0);
        Run("1");
        Assert.Equal((BotState.Danger, 2f), (bot.state, bot.nav.speed));
        Player.transform.position += new Vector3(20, 0, 0);
        Run("100");
        // Once chasing, the bot stays in Danger for 100 frames after the player moves 20 units
        // off.
        Assert.Equal(BotState.Danger, bot.state);
    }

    [Fact]
    public void J14_ACreatureReachingThePlayerKillsIt_UnlessGodMod()
    {
        Maze();
        Player.godMod = true;
        Creature.transform.position = Player.transform.position;
        Run("40");
        Assert.Contains("Playing", Host.Status());

        Maze();
        Run("key W 10");
        Creature.transform.position = Player.transform.position;
        Assert.Contains("Cutscene", Run("40"));
        Assert.Contains("End_P", Host.Status());
        Assert.Equal((CursorLockMode.None, true, false), (Cursor.lockState, AudioListener.pause, Player.as_footsteps.isPlaying));
        // On death the player's collider is removed and the camera is set spinning.
        Assert.Null(Player.transform.Find("body").Find("collider").GetComponent<Collider>());
        Assert.NotEqual(Vector3.zero, PlayerCamera.instance.GetComponent<Rigidbody>().angularVelocity);
    }

    [Fact]
    public void J15_RReloadsTheMenu()
    {
        Host.Start();
        var menu = Stats.instance;
        Run("key R");
        Assert.Contains("scene 0 | Menu", Run("1"));
        Assert.NotSame(menu, Stats.instance);
    }

    [Fact]
    public void J16_SoundsPlayAtAPointAndMissingResourcesFallBack()
    {
        Host.Start();
        Assert.True(SoundManager.PlaySound(new List<AudioClip> { global.GetSound("Entity/Sounds/Run") }, Vector3.zero));
        Assert.NotNull(Find("TempAudio"));
        Run("10");
        Assert.Null(Find("TempAudio"));
        // An empty list or a null clip is refused, and the fallback clip named error is played.
        Assert.False(SoundManager.PlaySound(new List<AudioClip>(), Vector3.zero));
        Assert.False(SoundManager.PlaySound((AudioClip)null, Vector3.zero));
        Assert.Equal("error", AudioSource.lastPlayed);

        Assert.Same(global.GetSound("Entity/Sounds/Walk"), global.GetSound("Entity/Sounds/Walk"));
        Assert.Equal("error", global.GetSound("none").name);
        // A missing image falls back to the error entry, while a missing material gives null.
        Assert.Same(Data.ImageBuffer["error"], global.GetImage("none"));
        Assert.Same(global.GetMaterial("Blueprint"), global.GetMaterial("Blueprint"));
        Assert.Null(global.GetMaterial("none"));
    }

    [Fact]
    public void J17_ThePanelSlidesAwayWhileItsCounterIsOpen()
    {
        Host.Start();
        var ui = Find("UI_P");
        Run("click Settings");
        Run("15");
        // While Settings is open, UI_P fades to alpha 0 and slides to x -400 within 15 frames.
        Assert.Equal((0f, -400f), (ui.GetComponent<CanvasGroup>().alpha, ui.GetComponent<RectTransform>().anchoredPosition.x));
        Run("click Settings");
        Run("15");
        Assert.Equal((1f, 0f), (ui.GetComponent<CanvasGroup>().alpha, ui.GetComponent<RectTransform>().anchoredPosition.x));
    }

    [Fact]
    public void J18_Helpers()
    {
        Maze();
        var rolls = Enumerable.Range(0, 2000).Select(_ => (global.R(-2, 3), global.Rq(2), global.R(), global.R100())).ToList();
        // R(-2, 3) excludes 3, so both R and Rq(2) span -2 to 2.
        Assert.Equal((-2, 2, -2, 2), (rolls.Min(r => r.Item1), rolls.Max(r => r.Item1), rolls.Min(r => r.Item2), rolls.Max(r => r.Item2)));
        Assert.True(rolls.All(r => r.Item3 >= 0 && r.Item3 <= 0.99f && r.Item4 > 0 && r.Item4 <= 99));
        Assert.Equal((false, true, false, true), (global.B(0), global.B(100), global.Chance(0), global.Chance(100)));
        Assert.Equal((1f, 0f), (global.Saturate(2), global.Saturate(-1)));

        var path = new UnityEngine.AI.NavMeshPath();
        Creature.nav.CalculatePath(Creature.transform.position + new Vector3(3, 0, 4), path);
        Creature.nav.SetPath(path);
        // The offset (3, 0, 4) gives a path of length 5.
        Assert.Equal(5f, global.NavMeshPathLength(Creature.nav), 3);
        // Flat floor gives 0, and nothing below the point gives -1.
        Assert.Equal((0f, -1f), (global.AngleUpNormalUnderGo(Player.transform.position), global.AngleUpNormalUnderGo(new Vector3(0, -50, 0))));
        Assert.True(global.RayScreen());
        global.LookAway(Creature.transform, Creature.transform.position - Vector3.forward);
        Assert.Equal(Vector3.forward, Creature.transform.forward);
        global.SetLayer(Creature.gameObject, 7);
        Assert.Equal(7, Creature.animator.transform.GetChild(0).gameObject.layer);

        var called = false;
        Player.Invoke(() => called = true, 0.5f);
        Run("20");
        // Twenty frames stay short of 0.5 seconds, and thirty reach it.
        Assert.False(called);
        Run("10");
        Assert.True(called);

        global.DebugCube(Player.transform);
        Run("1");
        Assert.Null(Find("Cube").GetComponent<BoxCollider>());

        var errors = new StringWriter();
        var stderr = System.Console.Error;
        System.Console.SetError(errors);
        // The warning is written even with debugAI off; debugAI is set back to true for later
        // tests.
        global.debugAI = false;
        global.WarningLoad("load");
        global.debugAI = true;
        System.Console.SetError(stderr);
        Assert.Contains("Warning (Load): load", errors.ToString());

        global.DebugGrid3D(new Vector3(0, 50, 0));
        var box = Find("Cube").AddComponent<BoxCollider>();
        Find("Cube").transform.position = new Vector3(0, 50, 0);
        global.DebugOverlapBoxRecolor(box);
        Assert.Equal("BlueprintRed", global.Grid3Dgo[10, 10, 10].GetComponent<Renderer>().material.name);
        Assert.Equal("Blueprint", global.Grid3Dgo[0, 0, 0].GetComponent<Renderer>().material.name);
        // The grid is destroyed so that later tests do not find it.
        Object.DestroyImmediate(global.Grid3D);
    }

    [Fact]
    public void TheMazeIsPerfectWithAClosedBorder()
    {
        var maze = new MazeGenerator().GenerateMaze(41, 41);
        var open = new List<(int x, int y)>();
        for (int x = 0; x < 41; x++)
            for (int y = 0; y < 41; y++)
            {
                // Every cell with both coordinates odd is open.
                Assert.True(maze[x, y] || x % 2 == 0 || y % 2 == 0);
                Assert.False(maze[x, y] && (x == 0 || y == 0 || x == 40 || y == 40));
                if (maze[x, y])
                    open.Add((x, y));
            }
        int edges = open.Count(c => c.x < 40 && maze[c.x + 1, c.y]) + open.Count(c => c.y < 40 && maze[c.x, c.y + 1]);
        var seen = new HashSet<(int, int)> { open[0] };
        // Open cells never touch the border, so neighbour lookups stay within 0 to 40.
        var todo = new Stack<(int x, int y)>(seen);
        while (todo.Count > 0)
        {
            var (x, y) = todo.Pop();
            foreach (var n in new[] { (x + 1, y), (x - 1, y), (x, y + 1), (x, y - 1) })
                if (maze[n.Item1, n.Item2] && seen.Add(n))
                    todo.Push(n);
        }
        Assert.Equal(open.Count, seen.Count);
        // A connected set of open cells with exactly one fewer link than cells is a tree, so every
        // pair of cells has a single path.
        Assert.Equal(open.Count - 1, edges);
    }
}
