/*
 * Static helpers play one-off sounds: a clip, or one picked from a list, plays from a temporary
 * GameObject that destroys itself when the clip ends. A null clip is reported, and the shared
 * error clip plays at that position instead. SoundsGroup and SoundInfo only hold clip lists, or a
 * clip with its volume.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public static AudioClip errorSound => SoundsBuffer["error"].clip;

	/// <summary>
	/// Seeded with the "error" entry so errorSound resolves; any other key must be added before it
	/// is looked up.
	/// </summary>
	public static Dictionary<string, SoundInfo> SoundsBuffer = new Dictionary<string, SoundInfo>() { ["error"] = new SoundInfo(@global.GetSoundRaw("error"), 1) };

	/// <summary>
	/// Replaces the clip and volume on an existing source and restarts playback from the beginning.
	/// </summary>
	public static void ChangeSound(AudioSource audioSource, AudioClipData data)
	{
		audioSource.clip = data.clip;
		audioSource.volume = data.volume;
		audioSource.Play();
	}

	/// <summary>
	/// Returns false with a warning for a null or empty list and plays nothing in that case.
	/// </summary>
	public static bool PlaySound(List<AudioClip> clips, Vector3 pos, float volume = 1)
	{
		bool Error()
		{
			@global.WarningSound("No sounds");
			return false;
		}
		if (clips == null)
		{
			return Error();
		}
		if (clips.Count == 0)
		{
			return Error();
		}
		// Picks a random index with a new System.Random on each call, using a fixed spatial blend
		// of 0.8 and no parent.
		return PlaySound(clips[new System.Random().Next(clips.Count)], pos, volume, 0.8f);
	}
	/// <summary>
	/// A null clip is only warned about here; PlaySoundTemp then plays the error clip and returns
	/// false.
	/// </summary>
	public static bool PlaySound(AudioClip clip, Vector3 pos, float volume = 1, float spatialBlend = 0.8f, Transform parent = null)
	{
		if (clip == null)
		{
			@global.WarningSound($"at {pos}");
		}
		return PlaySoundTemp(clip, pos, volume, spatialBlend, parent);
	}

	static bool PlaySoundTemp(AudioClip clip, Vector3 position, float volume = 1f, float spatialBlend = 1f, Transform parent = null)
	{
		/*
		 * Создает объект с AudioSource, и звуком. После чего позиция и родитель  перемезаются и подставляются желанные параметры.
		 * Звук запускается, по истечении времени вокспроизведения аудиоклипа, объект уничтожается.
		 */
		if (clip == null)
		{
			AudioSource.PlayClipAtPoint(errorSound, position, volume);
			return false;
		}

		// Position is set before parent, and setting the parent keeps the world position, so the
		// sound starts at the given world point.
		GameObject go = new GameObject("TempAudio")
		{
			transform =
			{
				position = position,
				parent = parent
			}
		};

		AudioSource aSource = go.AddComponent<AudioSource>();
		aSource.clip = clip;
		aSource.spatialBlend = spatialBlend;
		aSource.volume = volume;
		aSource.rolloffMode = AudioRolloffMode.Logarithmic;
		aSource.minDistance = 0;
		aSource.maxDistance = 100;
		aSource.Play();
		// Destroyed after clip.length seconds, which matches playback because pitch is left
		// unchanged.
		Destroy(go, clip.length);

		return true;
	}

}
public class SoundsGroup
{
	public List<AudioClip> pickUp;
	public List<AudioClip> hit;
	public List<AudioClip> destroy;

	public SoundsGroup() { }

	public SoundsGroup(List<AudioClip> pickUp, List<AudioClip> hit, List<AudioClip> destroy)
	{
		this.pickUp = pickUp;
		this.hit = hit;
		this.destroy = destroy;
	}
}

public class SoundInfo
{
	public AudioClip clip;
	public float volume = 1;

	public SoundInfo(AudioClip clip, float volume = 1)
	{
		this.clip = clip;
		this.volume = volume;
	}
}
