// Stand-ins for the engine's built-in components (the engine is not available here). Colliders only gate taps;
// Animation, Animator, ParticleSystem and AudioSource keep their state. An animation event that a clip would fire is
// data the host gives an Animator: after SetTrigger(trigger), the named method is sent to the object after a delay.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider : Component {
		[SerializeField] bool m_enabled = true;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
	}

	public class BoxCollider : Collider {
		public Vector3 size;
		public Vector3 center;
	}

	public class Animation : MonoBehaviour {
		public AnimationClip clip;
		float playedTime;

		public bool isPlaying { get; private set; }

		public bool Play() {
			isPlaying = true;
			return true;
		}

		public void Stop() { isPlaying = false; }

		public void Rewind() { playedTime = 0f; }

		void Update() {
			if (!isPlaying) return;
			playedTime += Time.deltaTime;
			if (clip != null && playedTime >= clip.length) isPlaying = false;
		}
	}

	public class Animator : MonoBehaviour {
		[Serializable]
		public class AnimationEvent {
			public string trigger;
			public float delay;
			public string method;
		}

		public List<AnimationEvent> events = new List<AnimationEvent>();

		public string lastTrigger { get; private set; }

		public void SetTrigger(string name) {
			lastTrigger = name;
			foreach (AnimationEvent e in events)
				if (e.trigger == name) StartCoroutine(Fire(e));
		}

		System.Collections.IEnumerator Fire(AnimationEvent e) {
			yield return new WaitForSeconds(e.delay);
			gameObject.SendMessage(e.method, null, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Plays from the moment it is enabled, for its duration.
	public class ParticleSystem : MonoBehaviour {
		public float duration = 1f;
		float startedAt = -1f;

		public bool isPlaying { get { return startedAt >= 0f && Time.time - startedAt < duration; } }

		public bool IsAlive() { return isPlaying; }

		void OnEnable() { startedAt = Time.time; }
	}

	public class AudioSource : MonoBehaviour {
		public AudioClip clip;
		public bool loop;
		public bool mute;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }

		public void Stop() { isPlaying = false; }

	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}
