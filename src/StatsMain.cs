/*
 * Gameplay-scene controller extending Stats. It bakes the navigation mesh at start and, while
 * playing, pauses on Escape or raises player death on R. Cursor, overlay, blur, reverb and pause
 * panel switch through the static de_Pause and de_Resume actions, which PauseSound also listens
 * to, so pausing happens by invoking those actions.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Unity.AI.Navigation;

public class StatsMain : Stats
{
    /// <summary>
    /// Hides Stats.instance. AwakeRequired still sets the base field, so both point here.
    /// </summary>
    public static new StatsMain instance;
    [Header("StatsMain")]
    [SerializeField] protected UIPauseController UIPauseController;
    [SerializeField] public GameObject end_P;
    [SerializeField] public GameObject darkOverlay_P;
    [SerializeField] public GameObject v_worldBlur;

    [SerializeField] protected NavMeshSurface navMeshSurface;
    public bool isLockCursor;

    public static Action de_Pause;
    public static Action de_Resume;


    protected override void OnEnable()
    {
        base.OnEnable();
        de_Pause += PauseMain;
        de_Resume += ResumeMain;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        de_Pause -= PauseMain;
        de_Resume -= ResumeMain;
    }

    protected override void Awake()
    {
        // Calls AwakeRequired directly instead of base.Awake, then sets the StatsMain-typed
        // instance.
        AwakeRequired();
        instance = this;
        v_worldBlur.SetActive(false);

        UIPauseController.instance = UIPauseController;
    }
    protected override void Start()
    {
        base.Start();

        // Start runs after every Awake in the scene, so the walls Maze creates in its Awake
        // already exist when the mesh is baked.
        navMeshSurface.BuildNavMesh();
    }

    protected override void Update()
    {
        base.Update();
        if (gameState == GameStates.Playing)
        {
            // base.Update runs NavigateLayers first, so Escape with a UI layer open closes that
            // layer and sets ignorInput to 10, which skips this pause. Pausing also sets 10, so
            // the same press cannot close the new panel.
            if (Input.GetKeyDown(KeyCode.Escape) && UILayer.instance.ignorInput == 0)
            {
                de_Pause?.Invoke();
                UILayer.instance.ignorInput = 10;
            }
            if (Input.GetKeyDown(KeyCode.R))
            {
                Player.de_Death?.Invoke();
            }
        }
    }
    void PauseMain()
    {
        gameState = GameStates.Paused;
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        darkOverlay_P.gameObject.SetActive(true);
        this.UIPauseController.gameObject.SetActive(true);
        exit_P.SetActive(false);
        v_worldBlur.SetActive(true);
        reverb.SetActive(false);
        de_soundUI.Invoke();
    }
    void ResumeMain()
    {
        gameState = GameStates.Playing;
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        darkOverlay_P.gameObject.SetActive(false);
        this.UIPauseController.gameObject.SetActive(false);
        exit_P.SetActive(false);
        v_worldBlur.SetActive(false);
        reverb.SetActive(true);
        de_soundUI.Invoke();
    }


    public void Restart()
    {
        de_soundUI.Invoke();
        // Reloads build index 1 at once, without the SceneLoader fade.
        SceneManager.LoadScene(1);
    }

    public override void Exit()
    {
        de_soundUI.Invoke();
        exit_P.SetActive(true);
    }
    public virtual void ExitDecline()
    {
        de_soundUI.Invoke();
        exit_P.SetActive(false);
    }
    public virtual void ExitAccept()
    {
        de_soundUI.Invoke();
        // Sets the listener to the saved volume, then the loader fades it down from there.
        AudioListener.volume = Data.globalVolume;
        SceneLoader.instance.Load(0);
    }


}
