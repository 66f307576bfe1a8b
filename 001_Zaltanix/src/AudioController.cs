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
}
