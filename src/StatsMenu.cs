/*
 * Runs the main menu: Start sets the Menu state with a free cursor, Play switches to Cutscene and
 * loads scene 1, and Exit quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StatsMenu : Stats
{
    [Header("StatsMenu")]
    public GameObject UI;
    public GameObject reverb;

    /// <summary>
    /// Left empty so that setup runs in Start, through AwakeReqiered and StartRequired.
    /// </summary>
    protected override void Awake() { }
    protected override void Start()
    {
        AwakeReqiered();

        instance = this;
        gameState = GameStates.Menu;
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        StartRequired();
    }
    protected override void Update()
    {
        base.Update();

        // Keeps the reverb object active.
        reverb.SetActive(true);
    }

    public void Play()
    {
        // The Cutscene check stops repeated clicks from starting the load again.
        if (gameState != GameStates.Cutscene)
        {
            gameState = GameStates.Cutscene;
            UI.SetActive(false);
            de_soundUI.Invoke();
            SceneLoader.instance.Load(1);
        }
    }
    public void Exit()
    {
        de_soundUI.Invoke();
        Application.Quit();
    }
}
