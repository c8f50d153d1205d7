/*
 * Keeps a single persistent loader that is carried across scenes. Load fades the screen to black
 * over one second while draining volume and a progress bar, holds black for one more second, and
 * then loads the scene asynchronously. When loading completes, it hides the fade, re-enables its
 * EventSystem and sets the game state to Playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour
{
    public static SceneLoader instance;

    public Image progressBar, progressBarValue, fade;
    public EventSystem eventSystem;
    /// <summary>
    /// A second loader destroys itself immediately, and the first one survives scene loads.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            DestroyImmediate(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        progressBarValue.fillAmount = 0;
        progressBar.gameObject.SetActive(false);
        fade.gameObject.SetActive(false);
    }

    public void Load(int sceneId)
    {
        StartCoroutine(LoadLevel(sceneId));
    }

    IEnumerator LoadLevel(int sceneId)
    {
        fade.color = new Color(0, 0, 0, 0);
        AudioListener.volume = Data.globalVolume;

        

        // Start WITHOUT TRANSITION
        progressBarValue.fillAmount = 1;
        progressBar.gameObject.SetActive(true);
        fade.gameObject.SetActive(true);

        float start = Time.time;
        float delay = 1f;
        float end = start + delay;
        // t runs from 0 to at most 1, because the loop stops once Time.time passes end. Example:
        // at t 0.25 the volume is 0.75 × the setting, the bar fill is 0.75 and the fade alpha is
        // 0.25.
        while (Time.time <= end)
        {
            var t = (Time.time - start) / delay;
            AudioListener.volume = Data.globalVolume * (1-t);
            progressBarValue.fillAmount = 1-t;
            fade.color = new Color(0, 0, 0, t);
            yield return null;
        }


        // После старта
        // loading bar off
        progressBar.gameObject.SetActive(false);
        fade.color = Color.black;

        // ЗАДЕРЖКА для загрузки
        start = Time.time;
        delay = 1f;
        end = start + delay;
        // Holds on full black for one second before loading begins.
        while (Time.time <= end)
        {
            yield return null;
        }

        // CHANGE SCENE
        // Disabled during loading so the persistent EventSystem does not clash with one in the new
        // scene.
        eventSystem.gameObject.SetActive(false);
        fade.color = Color.black;

        var loadOperation = SceneManager.LoadSceneAsync(sceneId);
        float progress;
        while (!loadOperation.isDone)
        {
            progress = Mathf.Clamp01(loadOperation.progress / 0.9f);

            yield return null;
        }
        // END WITHOUT TRANSITION
        fade.gameObject.SetActive(false);
        eventSystem.gameObject.SetActive(true);
        Debug.Log(string.Format("Loaded {0}: {1}", Time.time, loadOperation.progress));


        // Applies to whichever Stats currently holds instance.
        Stats.instance.gameState = GameStates.Playing;
    }
}
