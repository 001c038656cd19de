// Stand-in for Unity's audio (AudioSource, AudioClip, UnityEngine.Audio mixers): keeps playback state, makes no sound.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, time;
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
		/// <summary>
		/// The delay is ignored and playing starts at once, unlike Unity, which waits the given
		/// seconds before the clip starts.
		/// </summary>
		public void PlayDelayed(float delay) => isPlaying = true;
		public void Pause() => isPlaying = false;
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		Dictionary<string, float> values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
	}

	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer;
	}
}
