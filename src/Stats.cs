/*
 * Base scene controller that sets the scene-wide instances in Awake, creates the persistent
 * SceneLoader if none exists, and loads or seeds the saved sensitivity and volume. Each frame it
 * drives UI layer navigation and turns reverb off while the game is paused. Subclasses reuse
 * AwakeRequired and StartRequired, and click sounds run through the shared de_soundUI action.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class Stats : MonoBehaviour
{
	public static Stats instance;
	[Header("Stats")]
	[SerializeField] protected UILayer UILayer;
	[SerializeField] protected UISettingsController settingsController;
	[SerializeField] protected GameObject sceneLoader_prf;
	[SerializeField] protected AudioSource soundsUI;
	[SerializeField] protected GameObject exit_P;

	[SerializeField] public GameObject reverb;

	/// <summary>
	/// Each enabled Stats adds UIsound to this action. Callers invoke it without a null check, so a
	/// Stats must be enabled when they do.
	/// </summary>
	public static Action de_soundUI;

	[SerializeField] public GameObject error_prf;

	protected virtual void OnEnable()
	{
		de_soundUI += UIsound;
	}

	private void UIsound()
	{
		soundsUI.PlayOneShot(@global.GetSound("UI/Sounds/ButtonUI"), 0.8f);
	}

	protected virtual void OnDisable()
	{
		de_soundUI -= UIsound;
	}

	protected virtual void Awake()
	{
		AwakeRequired();
	}

	protected virtual void AwakeRequired()
	{
		instance = this;
		// Sets the static instances from serialized references, so UILayer and settings code reach
		// this scene's objects.
		UILayer.instance = UILayer;
		UISettingsController.instance = settingsController;
		Data.Initialize();
	}

	protected virtual void Start()
	{
		StartRequired();
	}

	protected void StartRequired()
	{
		if (SceneLoader.instance == null)
		{
			SceneLoader.instance = Instantiate(sceneLoader_prf).GetComponent<SceneLoader>();
		}




		// If the key is missing, this is the first run: settings reset to 0.5 and the defaults are
		// saved. Otherwise the key is simply set to 1.
		if (PlayerPrefs.HasKey("gameEnter"))
		{
			PlayerPrefs.SetInt("gameEnter", 1);
			PlayerPrefs.Save();

		}
		else
		{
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
		// Both branches read the values back from PlayerPrefs, so the sliders and listener always
		// show the stored settings.
		Data.globalSensetivity = PlayerPrefs.GetFloat("sens");
		Data.globalVolume = PlayerPrefs.GetFloat("volume");
		AudioListener.volume = Data.globalVolume;

		UISettingsController.instance.sensSl.value = Data.globalSensetivity;
		UISettingsController.instance.volumeSl.value = Data.globalVolume;


	}

	protected virtual void Update()
	{
		UILayer.NavigateLayers();
		reverb.SetActive(gameState != GameStates.Paused);
	}

	public virtual void Exit()
	{
	}

	[Header("Debug")]
	public GameStates gameState = GameStates.Playing;
}
