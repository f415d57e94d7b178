/*
 * When woken, fades a black image out and audio in over end minus start seconds, then hides the
 * image and sets the listener to the saved volume and unpaused.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SceneFader : MonoBehaviour
{
    public Image fade;
    public float start;
    public float end = 1;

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
            start = Math.Clamp(start + Time.deltaTime, 0, end);
            // With end 1 and start 0.25, alpha is 0.75 and volume is a quarter of the saved
            // volume.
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
