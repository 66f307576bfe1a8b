using UnityEngine;

public class AudioController : MonoBehaviour
{
	public static AudioController _instance;

	public AudioSource soundSource;
	public AudioSource musicSource;

	void Awake()
	{
		_instance = this;
	}

	public void MuteSound(bool mute)
	{
		if (soundSource != null)
			soundSource.mute = mute;
	}

	public void MuteMusic(bool mute)
	{
		if (musicSource != null)
			musicSource.mute = mute;
	}

	// Plays a clip once at the volume, on the music source when the event names it, else on the sound source.
	public void PlayClip(AudioClip clip, float volume, string nameSource)
	{
		AudioSource source = nameSource == "music" ? musicSource : soundSource;
		if (source != null && clip != null)
			source.PlayOneShot(clip, volume);
	}
}
