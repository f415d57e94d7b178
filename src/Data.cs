/*
 * Keeps game-wide static settings and resource caches; Initialize applies input settings and
 * volume, unpauses audio, preloads four sounds into the sound cache, then sets isDataReady.
 */
using UnityEngine;

using System.Collections.Generic;

using Debug = UnityEngine.Debug;

public class Data : MonoBehaviour
{
    public static bool isDataReady = false;

    public static float globalSensetivity = 0.5f;
    public static float globalVolume = 0.5f;
    public static void Initialize()
    {
        Inputs.InitSettings();

        AudioListener.volume = globalVolume;
        AudioListener.pause = false;

        global.GetSound("UI/Sounds/ButtonUI");
        global.GetSound("Entity/Sounds/Walk");
        global.GetSound("Entity/Sounds/Run");
        global.GetSound("Entity/Sounds/EmmiterPickUp");

        isDataReady = true;
    }

    /// <summary>
    /// The "error" sprite is what the image getters return when a path fails to load.
    /// </summary>
    public static Dictionary<string, Sprite> ImageBuffer = new Dictionary<string, Sprite>()
    {
        { "error", global.GetImageRaw("error") },
    };
    public static Dictionary<string, Material> MaterialBuffer = new Dictionary<string, Material>()
    {
        { "error", global.GetMaterialRaw("error")},
    };
}
