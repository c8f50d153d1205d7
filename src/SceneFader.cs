/*
 * Fades a black overlay from opaque to clear over end seconds while raising listener volume from 0
 * to Data.globalVolume. It then hides the overlay and unpauses audio, which undoes the pause that
 * Player's finish and death coroutines leave.
 */
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using UnityEngine;
using UnityEngine.UI;

public class SceneFader : MonoBehaviour
{
    
    public Image fade;
    public float start, end = 1;


    private void Awake()
    {
        StartCoroutine(Fade());
    }

    IEnumerator Fade() 
    {
        AudioListener.volume = 0;
        fade.gameObject.SetActive(true);
        var color = Color.black;

        while (start < end)
        {
            // The clamp makes the last frame land exactly on alpha 0 and full volume. Example:
            // when end is 1, at 0.5 seconds the alpha is 0.5.
            start = System.Math.Clamp(start + Time.deltaTime, 0, end);
            color.a = 1 - start / end;
            fade.color = color;
            AudioListener.volume = start / end * Data.globalVolume;
            yield return null;
        }


        fade.gameObject.SetActive(false);
        AudioListener.volume = Data.globalVolume;
        AudioListener.pause = false;
    }

}
