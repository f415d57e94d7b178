// Plain stand-in for the Unity engine: audio, animation, particles, UI, navigation, and the small types that
// keep src/'s namespaces; nothing is heard or drawn, the state is kept for the scripts and the host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public enum AudioRolloffMode { Logarithmic }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float spatialBlend;
		public AudioRolloffMode rolloffMode;
		public float minDistance = 1;
		public float maxDistance = 500;
		public bool isPlaying { get; private set; }
		bool paused;

		public void Play() { isPlaying = true; paused = false; }
		public void Pause() { paused |= isPlaying; isPlaying = false; }
		public void UnPause() { isPlaying |= paused; paused = false; }
		public void Stop() { isPlaying = false; paused = false; }
		/// <summary>
		/// The body is empty here, so nothing plays and no field or property changes; Unity plays
		/// the given clip once, scaled by volumeScale.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }

		/// <summary>Plays from a new object at the point that is removed after the clip's length.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1)
		{
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Destroy(go, clip.length);
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public float speed = 1;
		/// <summary>The state that the last CrossFade went to, for the host.</summary>
		public string stateName { get; private set; } = "";

		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
		public void CrossFade(string stateName, float normalizedTransitionDuration) => this.stateName = stateName;
		public void StopPlayback() { }
	}

	public class ParticleSystem : Component
	{
		bool emitting = true;
		public EmissionModule emission => new EmissionModule(this);

		/// <summary>A struct whose setter reaches the system it came from.</summary>
		public struct EmissionModule
		{
			readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }
			public bool enabled { get => system.emitting; set => system.emitting = value; }
		}
	}

	public class Sprite : Object { }

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
	}

	public class RectTransform : Component
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Color color = Color.white;
	}

	public class Slider : Behaviour
	{
		public float value;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour { }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine.AI
{
	public struct NavMeshHit { }

	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		/// <summary>Whether a built surface lies straight below or above the position, within maxDistance.</summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			// The hit is always left at its default in this stub, unlike Unity, which fills it
			// with the nearest point it finds on the NavMesh.
			hit = default;
			foreach (var top in Engine.Live<Unity.AI.Navigation.NavMeshSurface>().SelectMany(s => s.tops))
				if (top.min.x <= sourcePosition.x && sourcePosition.x <= top.max.x && top.min.z <= sourcePosition.z && sourcePosition.z <= top.max.z
					&& Mathf.Abs(sourcePosition.y - top.max.y) <= maxDistance)
					return true;
			return false;
		}
	}

	/// <summary>Walks its object in a straight line to the destination at its speed.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public Vector3 velocity;
		Vector3[] corners;

		public bool hasPath => isOn && corners != null && corners.Length > 1;
		public NavMeshPath path => new NavMeshPath { corners = corners?.ToArray() ?? new Vector3[0] };

		internal override void Toggled(bool on)
		{
			corners = null;
			velocity = Vector3.zero;
		}

		bool Placed(string call)
		{
			if (isOn && NavMesh.SamplePosition(transform.position, out _, 1, NavMesh.AllAreas)) return true;
			Debug.LogError($"\"{call}\" can only be called on an active agent that has been placed on a NavMesh.");
			return false;
		}

		public bool SetDestination(Vector3 target)
		{
			if (!Placed("SetDestination")) return false;
			// The path is only these two points, a straight line to the target; Unity plans a path
			// across the NavMesh, around what blocks the way.
			corners = new[] { transform.position, target };
			return true;
		}

		public bool SetPath(NavMeshPath path)
		{
			if (!Placed("SetPath")) return false;
			corners = path.corners.ToArray();
			return true;
		}

		internal void Move(float dt)
		{
			if (!hasPath || !gameObject.activeInHierarchy) return;
			Vector3 target = corners[corners.Length - 1], to = target - transform.position;
			if (to.magnitude <= speed * dt) { transform.position = target; velocity = Vector3.zero; }
			else { velocity = speed * to.normalized; transform.position += dt * velocity; }
			corners = new[] { transform.position, target };
		}
	}
}

namespace Unity.AI.Navigation
{
	/// <summary>BuildNavMesh takes the tops of the colliders on its object and below it as walkable.</summary>
	public class NavMeshSurface : UnityEngine.Behaviour
	{
		internal List<UnityEngine.Bounds> tops = new List<UnityEngine.Bounds>();

		public void BuildNavMesh()
		{
			tops.Clear();
			foreach (UnityEngine.Transform t in new[] { transform }.Concat(Descendants(transform)))
				tops.AddRange(t.gameObject.components.OfType<UnityEngine.Collider>().Where(c => !c.isTrigger).Select(c => c.bounds));
		}

		static IEnumerable<UnityEngine.Transform> Descendants(UnityEngine.Transform t) =>
			t.Cast<UnityEngine.Transform>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
	}
}
