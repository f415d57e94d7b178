/*
 * Pauses and resumes this object's AudioSource on StatsMain's pause and resume actions, staying
 * subscribed only while enabled.
 */
using UnityEngine;

public class PauseSound : MonoBehaviour
{
    AudioSource audioS;

    void OnEnable()
    {
        StatsMain.de_Pause += Pause;
        StatsMain.de_Resume += Resume;
    }
    void OnDisable()
    {
        StatsMain.de_Pause -= Pause;
        StatsMain.de_Resume -= Resume;
    }

    private void Awake()
    {
        audioS = GetComponent<AudioSource>();
    }

    void Pause()
    {
        audioS.Pause();
    }
    void Resume()
    {
        audioS.UnPause();
    }
}
