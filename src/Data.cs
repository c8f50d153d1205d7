/*
 * Holds global settings and asset caches; ImageBuffer and MaterialBuffer start with an "error"
 * entry that global's getters fall back to. Initialize applies input settings and volume, unpauses
 * audio, preloads four sounds into SoundManager's buffer and then raises isDataReady.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data : MonoBehaviour
{
    public static bool isDataReady = false;
    public static float globalSensetivity = 0.5f;
    public static float globalVolume = 0.5f;

    public static Dictionary<string, Sprite> ImageBuffer = new()
    {
        ["error"] = global.GetImageRaw("error")
    };
    public static Dictionary<string, Material> MaterialBuffer = new()
    {
        ["error"] = global.GetMaterialRaw("error")
    };

    public static void Initialize()
    {
        Inputs.InitSettings();

        AudioListener.volume = globalVolume;
        AudioListener.pause = false;

        global.GetSound("UI/Sounds/ButtonUI");
        global.GetSound("Entity/Sounds/Walk");
        global.GetSound("Entity/Sounds/Run");
        global.GetSound("Entity/Sounds/EmiterPickUp");



        isDataReady = true;
    }
}
