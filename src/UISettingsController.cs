/*
 * Backs a settings panel whose sliders write mouse sensitivity and volume into static `Data`
 * fields and into PlayerPrefs, saving on every change. Volume also sets `AudioListener.volume`
 * straight away. Resetting restores both to 0.5, rewrites the stored keys, moves the sliders to
 * match and unpauses audio.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UISettingsController : UILayer
{
    public static UISettingsController instance;

    public Slider sensSl;
    public Slider volumeSl;

    /// <summary>
    /// Toggles the panel's visibility, then plays the UI sound whether it opened or closed.
    /// </summary>
    public void Settings()
    {
        if (gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }

        Stats.de_soundUI();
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
        // Erases every PlayerPrefs key, not just the settings ones; only the keys rewritten below
        // exist afterwards.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("gameEnter", 0);
        PlayerPrefs.SetFloat("sens", Data.globalSensetivity);
        PlayerPrefs.SetFloat("volume", Data.globalVolume);
        PlayerPrefs.SetString("save", "");
        PlayerPrefs.Save();
        sensSl.value = Data.globalSensetivity;
        volumeSl.value = Data.globalVolume;
        AudioListener.volume = Data.globalVolume;

        // The reset also resumes any paused audio.
        AudioListener.pause = false;
    }
}
