/*
 * Keeps a single persistent loader that fades screen and audio to black over one second, disables
 * input, and loads a scene by build index asynchronously. It then restores input and marks the
 * game as playing.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour
{
	public static SceneLoader instance;
	public Image fade;
	public EventSystem eventSystem;

	private void Awake()
	{
		// Singleton code. не дает создать больше одного объекта типа SceneLoader
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			// A duplicate destroys itself and returns early, so it never reaches DontDestroyOnLoad
			// and never touches the fade image.
			DestroyImmediate(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		fade.gameObject.SetActive(false);
	}

	public void Load(int sceneId)
	{
		StartCoroutine(LoadLevel(sceneId));
	}

	IEnumerator LoadLevel(int sceneId)
	{
		float start, delay, end;
		// Records the fade window; the loop reads start, delay and end from this.
		void Set(float _delay)
		{
			start = Time.time;
			delay = _delay;
			end = start + delay;
		}

		//Fade
		fade.color = new Color(0, 0, 0, 0);
		fade.gameObject.SetActive(true);

		Set(1);
		while (Time.time <= end)
		{
			// At half a second into the one-second window, alpha is 0.5 and volume is half the
			// saved volume.
			var progress = (Time.time - start) / delay;
			AudioListener.volume = Data.globalVolume * (1 - progress);
			fade.color = new Color(0, 0, 0, progress);
			yield return null;
		}
		// The loop can exit before progress reaches 1, so the image is forced fully black here.
		fade.color = Color.black;

		// Input stays off from the end of the fade until the new scene has finished loading.
		eventSystem.gameObject.SetActive(false);

		//Loading
		var async = SceneManager.LoadSceneAsync(sceneId);


		while (!async.isDone)
		{
			yield return null;
		}

		Debug.Log(string.Format("Loaded {0}: {1}", Time.time, async.progress));
		Stats.instance.gameState = GameStates.Playing;
		fade.gameObject.SetActive(false);
		eventSystem.gameObject.SetActive(true);
	}
}
