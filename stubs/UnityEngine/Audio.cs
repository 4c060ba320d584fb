// Stand-in for the Unity engine: audio and animation. Nothing is heard or moved: a clip plays for
// its length on the simulated clock, and every play is recorded for the host.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;

		/// <summary>A silent clip of the given length in seconds.</summary>
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public enum AudioRolloffMode
	{
		Linear
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1f;
		public float dopplerLevel = 1f;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode;
		private float level = 1f;
		[NonSerialized] private bool playing;
		[NonSerialized] private float playStart;

		// As in Unity, the volume stays within 0..1.
		public float volume
		{
			get { return level; }
			set { level = Mathf.Clamp01(value); }
		}

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.time < playStart + clip.length); }
		}

		public void Play()
		{
			if (clip == null) return;
			playing = true;
			playStart = Time.time;
			Player.Events.Add("sound " + clip.name);
		}

		public void Stop() { playing = false; }

		public void PlayOneShot(AudioClip sound) { PlayOneShot(sound, 1f); }
		/// <summary>
		/// The volume scale is ignored here; Unity multiplies the source's volume by it.
		/// </summary>
		public void PlayOneShot(AudioClip sound, float volumeScale)
		{
			if (sound != null) Player.Events.Add("sound " + sound.name);
		}

		public static void PlayClipAtPoint(AudioClip sound, Vector3 position) { PlayClipAtPoint(sound, position, 1f); }
		/// <summary>
		/// This stub only records the sound; Unity creates a temporary object with an AudioSource
		/// at the position and destroys it when the clip ends.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip sound, Vector3 position, float volume)
		{
			if (sound != null) Player.Events.Add("sound " + sound.name);
		}
	}

	public class AnimationClip : Object
	{
		public AnimationClip(string name)
		{
			this.name = name;
		}
	}

	[Serializable]
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public List<AnimationState> states = new List<AnimationState>();

		public void AddClip(AnimationClip newClip, string newName)
		{
			states.Add(new AnimationState { name = newName, clip = newClip });
			if (clip == null) clip = newClip;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s == null ? null : s.clip;
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in states) if (s.name == name) return s;
				return null;
			}
		}

		public bool Play()
		{
			if (clip == null) return false;
			foreach (AnimationState s in states) if (s.clip == clip) return Play(s.name);
			return false;
		}

		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			s.time = 0;
			Player.Events.Add("animation " + animation + " on " + gameObject.name);
			return true;
		}

		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
	}
}
