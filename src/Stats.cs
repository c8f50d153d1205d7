/*
 * Sets up the per-scene singletons in Awake so that other Start methods can use them. On first
 * launch, it writes default settings to PlayerPrefs. On every start, it loads sensitivity and
 * volume into Data, the listener and the settings sliders. Each frame it reloads the scene on the
 * Reset action and advances UI layer navigation.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Stats : MonoBehaviour
{
    public static Stats instance;

    /// <summary>
    /// Raising it plays the ButtonUI one-shot on soundsUI.
    /// </summary>
    public static System.Action de_soundUI;

    [Header("Stats")]
    [SerializeField] protected UILayer UILayer;
    [SerializeField] protected UISettingsController settingsController;
    [SerializeField] protected GameObject sceneLoader_prf;

    [SerializeField] protected AudioSource soundsUI;

    [SerializeField] protected GameObject exit_P;

    [Header("Debug")]
    public GameStates gameState = GameStates.Playing;


    protected virtual void OnEnable()
    {
        de_soundUI += UIsound;
    }

    protected virtual void OnDisable()
    {
        de_soundUI -= UIsound;
    }

    protected virtual void Awake()
    {
        AwakeReqiered();
    }

    /// <summary>
    /// Publishes the inspector references to their static instances and initializes Data, all
    /// during Awake.
    /// </summary>
    protected virtual void AwakeReqiered()
    {
        instance = this;
        global::UILayer.instance = UILayer;
        UISettingsController.instance = settingsController;
        Data.Initialize();


    }

    protected virtual void Start()
    {
        StartRequired();
    }

    protected void StartRequired()
    {
        // A loader is created from the prefab only when none already persists from an earlier
        // scene.
        if (SceneLoader.instance == null)
        {
            SceneLoader.instance = Instantiate(sceneLoader_prf).GetComponent<SceneLoader>();
        }

        // The gameEnter key marks a launch that has happened before. Without the key, settings are
        // reset and defaults of 0.5 and an empty save are stored.
        if (PlayerPrefs.HasKey("gameEnter"))
        {
            PlayerPrefs.SetInt("gameEnter", 1);
            PlayerPrefs.Save();
        }
        else
        {
            // set default

            UISettingsController.instance.ResetSettings();
            Data.globalSensetivity = 0.5f;
            Data.globalVolume = 0.5f;

            PlayerPrefs.SetInt("gameEnter", 0);
            PlayerPrefs.SetFloat("sens", Data.globalSensetivity);
            PlayerPrefs.SetFloat("volume", Data.globalVolume);
            PlayerPrefs.SetString("save", "");
            PlayerPrefs.Save();

            AudioListener.volume = Data.globalVolume;
        }

        // Both branches end here, reading the stored values back and applying them to audio and
        // the sliders.
        Data.globalSensetivity = PlayerPrefs.GetFloat("sens");
        Data.globalVolume = PlayerPrefs.GetFloat("volume");
        AudioListener.volume = Data.globalVolume;
        UISettingsController.instance.sensSl.value = Data.globalSensetivity;
        UISettingsController.instance.volumeSl.value = Data.globalVolume;
    }

    protected virtual void Update()
    {
        if (Inputs.Actions[InputsEnum.Reset.ToString()].pressedDown)
        {
            // The same Reset action also raises Player.de_Finish in Player.Update while the state
            // is Playing.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }

        global::UILayer.NavigateLayers();
    }

    void UIsound()
    {
        soundsUI.PlayOneShot(global.GetSound("UI/Sounds/ButtonUI"));
    }

    public virtual void Exit()
    {
        
    }
}
