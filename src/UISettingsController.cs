/*
 * Settings panel that toggles itself open and closed, stores sensitivity and volume from its
 * sliders into Data and PlayerPrefs, and resets everything to defaults.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISettingsController : UILayer
{
    public static UISettingsController instance;
    public Slider sensSl;
    public Slider volumeSl;

    public void Settings()
    {
        // Toggling the object fires the UILayer OnEnable or OnDisable, pushing it onto or popping
        // it off the layer stack.
        if (gameObject.activeInHierarchy) gameObject.SetActive(false);
        else gameObject.SetActive(true);

        Stats.de_soundUI.Invoke();
    }
    public void ChangeSens()
    {
        Data.globalSensetivity = sensSl.value;
        PlayerPrefs.SetFloat("sens", Data.globalSensetivity);
        PlayerPrefs.Save();
    }
    public void ChangeVolume()
    {
        Data.globalVolume = volumeSl.value;
        PlayerPrefs.SetFloat("volume", Data.globalVolume);
        PlayerPrefs.Save();
        AudioListener.volume = Data.globalVolume;
    }
    public void ResetSettings()
    {
        Data.globalSensetivity = 0.5f;
        Data.globalVolume = 0.5f;

        // DeleteAll erases every stored key, so the keys needed afterwards are written again
        // before Save, with both settings back at 0.5.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("gameEnter", 0);

        PlayerPrefs.SetFloat("sens", Data.globalSensetivity);
        PlayerPrefs.SetFloat("volume", Data.globalVolume);

        PlayerPrefs.SetString("save", "");

        PlayerPrefs.Save();

        sensSl.value = Data.globalSensetivity;
        volumeSl.value = Data.globalVolume;
        AudioListener.volume = Data.globalVolume;
        AudioListener.pause = false;
    }
}
