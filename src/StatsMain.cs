/*
 * Builds a maze level at start and runs its pause, resume, restart and exit flow. Start merges two
 * 41 by 41 grids and opens areas for emitters, the centre and four border exits. It then spawns
 * walls on closed cells and some hills on open inner cells. Pausing and resuming go through the
 * static de_Pause and de_Resume delegates, which this object joins only while enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StatsMain : Stats
{
    public static StatsMain instance;
    /// <summary>
    /// Static so other code can pause or resume without holding a reference; callers use ?. because
    /// nothing may be attached when they fire.
    /// </summary>
    public static System.Action de_Pause, de_Resume;

    [Header("StatsMain")]
    [SerializeField] protected GameObject darkOverlay_P;
    [SerializeField] protected UIPauseController UIPauseController;
    [SerializeField] public GameObject end_P;

    [SerializeField] private GameObject wall_prf;
    [SerializeField] private GameObject wall1_prf;
    [SerializeField] private GameObject hill_prf;
    [SerializeField] private GameObject seal_prf;
    [SerializeField] private GameObject finish_prf;
    [SerializeField] private Transform mazeHolder;
    [SerializeField] private Transform mazeDetailsHolder;
    [SerializeField] private GameObject emmiter_prf;
    [SerializeField] public GameObject v_worldBlur;
    [SerializeField] protected Unity.AI.Navigation.NavMeshSurface navMeshSurface;
    /// <summary>
    /// True means open floor; a wall is spawned on each false cell, and the array stays empty until
    /// Start replaces it.
    /// </summary>
    public bool[,] maze = new bool[0, 0];
    [SerializeField] private float mazeBlend = 20;
    public bool isLockCursor;

    protected override void OnEnable()
    {
        base.OnEnable();

        StatsMain.de_Pause += PauseMain;
        StatsMain.de_Resume += ResumeMain;
    }
    protected override void OnDisable()
    {
        base.OnDisable();

        StatsMain.de_Pause -= PauseMain;
        StatsMain.de_Resume -= ResumeMain;
    }

    protected override void Awake()
    {
        // Calls AwakeReqiered instead of base.Awake, then publishes this object and its serialized
        // pause panel as static instances.
        AwakeReqiered();

        instance = this;
        v_worldBlur.SetActive(false);
        UIPauseController.instance = this.UIPauseController;
    }
    protected override void Start()
    {
        base.Start();

        navMeshSurface.BuildNavMesh();

        // Blends in a second maze: each cell open in it may also be opened in the first, with odds
        // from mazeBlend, so extra passages appear and no open cell is ever closed.
        maze = new MazeGenerator().GenerateMaze(41, 41);

        bool[,] maze2 = new MazeGenerator().GenerateMaze(41, 41);

        for (int x = 0; x < maze.GetLength(0); x++)
        {
            for (int y = 0; y < maze.GetLength(1); y++)
            {
                if (maze2[x, y] && global.Chance(mazeBlend)) maze[x, y] = true;
            }
        }

        Vector2 pos = new Vector2();

        #region Spawnt
        void SpawnFinish(int x, int y)
        {
            // Opening the cell makes the wall loop below leave a gap there; for example, cell (0,
            // 21) on a 41 grid sits at world (-41, 0, 101).
            maze[x, y] = true;
            var finish = Instantiate(finish_prf);
            finish.transform.position = new Vector3(2 * x - maze.GetLength(0), 0, 100 + 2 * y - maze.GetLength(1));
        }
        // SpawnWall and SpawnHill read the shared pos captured from Start, so pos must hold the
        // current cell's world position before each call.
        void SpawnWall()
        {
            GameObject wall;
            if (global.Chance(10)) wall = Instantiate(wall1_prf, mazeHolder);
            else wall = Instantiate(wall_prf, mazeHolder);
            wall.transform.position = new Vector3(pos.x, 0, pos.y);
        }
        void SpawnHill()
        {
            float r = global.R();
            if (global.Chance(10) && r > 0)
            {
                GameObject hill;
                hill = Instantiate(hill_prf, mazeHolder);
                hill.transform.position = new Vector3(pos.x, 6, pos.y);
                hill.transform.localScale = new Vector3(1, r, 1);
            }
        }
        #endregion

        int emitersCount = global.R(2, 5);
        var tempV2 = new Vector2();
        for (int i = 0; i < emitersCount; i++)
        {
            // With integer division, /2*2 rounds down to an even index, e.g. 17 becomes 16; the 3
            // by 3 block around that cell is then opened so the emitter stands in a clear area.
            tempV2.x = global.R(2, maze.GetLength(0) - 5) / 2 * 2;
            tempV2.y = global.R(2, maze.GetLength(1) - 5) / 2 * 2;

            for (int _x = -1; _x < 2; _x++)
            {
                for (int _y = -1; _y < 2; _y++)
                {
                    maze[(int)tempV2.x + _x, (int)tempV2.y + _y] = true;
                }
            }
            var emiter_01 = Instantiate(emmiter_prf, mazeDetailsHolder);
            emiter_01.transform.position = new Vector3(2 * tempV2.x - maze.GetLength(0), 0.1f, 100 + 2 * tempV2.y - maze.GetLength(1));
        }

        pos = new Vector2(maze.GetLength(0) / 2, maze.GetLength(1) / 2);

        tempV2.x = maze.GetLength(0) / 2;
        tempV2.y = maze.GetLength(1) / 2;
        // On a 41 grid this opens cells 18 to 21 on each axis; the emitter uses cell 19, so it
        // lands at (-3, 0.1, 97).
        for (int _x = -2; _x < 2; _x++)
        {
            for (int _y = -2; _y < 2; _y++)
            {
                maze[(int)tempV2.x + _x, (int)tempV2.y + _y] = true;
            }
        }
        var emiter_02 = Instantiate(emmiter_prf, mazeDetailsHolder);
        emiter_02.transform.position = new Vector3(2 * (tempV2.x - 1) - maze.GetLength(0), 0.1f, 100 + 2 * (tempV2.y - 1) - maze.GetLength(1));

        // Places one exit on each edge at an odd index, e.g. an R result of 20 yields 21; these
        // calls must run before the wall loop so their cells are already open.
        SpawnFinish(0, global.R(maze.GetLength(1) - 2) / 2 * 2 + 1);
        SpawnFinish(global.R(maze.GetLength(0) - 2) / 2 * 2 + 1, 0);
        SpawnFinish(global.R(maze.GetLength(0) - 2) / 2 * 2 + 1, maze.GetLength(1) - 1);
        SpawnFinish(maze.GetLength(0) - 1, global.R(maze.GetLength(1) - 2) / 2 * 2 + 1);

        for (int x = 0; x < maze.GetLength(0); x++)
        {
            for (int y = 0; y < maze.GetLength(1); y++)
            {
                // Cells sit 2 units apart, with x = 2x - 41 and z = 100 + 2y - 41 on a 41 grid, so
                // the maze spans x -41 to 39 and z 59 to 139.
                pos = new Vector2(2 * x - maze.GetLength(0), 100 + 2 * y - maze.GetLength(1));

                if (!maze[x, y]) SpawnWall();
            }
        }
        // Skips the outer ring, so hills go only on open inner cells.
        for (int x = 1; x < maze.GetLength(0) - 1; x++)
        {
            for (int y = 1; y < maze.GetLength(1) - 1; y++)
            {
                pos = new Vector2(2 * x - maze.GetLength(0), 100 + 2 * y - maze.GetLength(1));

                if (maze[x, y]) SpawnHill();
            }
        }
    }
    protected override void Update()
    {
        UILayer.NavigateLayers();

        // If NavigateLayers just closed a layer, it set ignorInput to 4, so the same Back press
        // does not also pause; with no layer open the count stays 0 and the game pauses.
        if (gameState == GameStates.Playing && Inputs.Actions[InputsEnum.Back.ToString()].pressedDown && UILayer.instance.ignorInput == 0)
        {
            de_Pause?.Invoke();
            UILayer.instance.ignorInput = 4;
        }
    }

    private void PauseMain()
    {
        gameState = GameStates.Paused;
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        darkOverlay_P.gameObject.SetActive(true);
        UIPauseController.gameObject.SetActive(true);
        exit_P.SetActive(false);

        v_worldBlur.SetActive(true);

        // The UI click ignores the listener pause below, so it is heard.
        soundsUI.ignoreListenerPause = true;
        de_soundUI.Invoke();
        // Pauses all AudioListener sources.
        AudioListener.pause = true;
    }
    private void ResumeMain()
    {
        gameState = GameStates.Playing;
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        darkOverlay_P.gameObject.SetActive(false);
        UIPauseController.gameObject.SetActive(false);

        v_worldBlur.SetActive(false);

        AudioListener.pause = false;
        de_soundUI.Invoke();
    }

    public void Restart()
    {
        de_soundUI.Invoke();
        SceneManager.LoadScene(1);
    }
    public override void Exit()
    {
        de_soundUI.Invoke();
        exit_P.SetActive(true);
    }
    public virtual void ExitDecline()
    {
        de_soundUI.Invoke();
        exit_P.SetActive(false);
    }
    public virtual void ExitAccept()
    {
        de_soundUI.Invoke();
        // Restores the listener volume from the saved setting before returning to scene 0.
        AudioListener.volume = Data.globalVolume;
        SceneManager.LoadScene(0);
    }
}
