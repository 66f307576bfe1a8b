using System;
using System.Collections.Generic;
using UnityEngine;

// The game's named sounds (UI clicks, summons, rewards...): one-shot sounds and one looping sound at a time. A name
// not in the list is looked up in Resources/Audio.
public class AudioCollection : MonoBehaviour
{
	[Serializable]
	public class NamedClip
	{
		public string name;
		public AudioClip clip;
	}

	public static AudioCollection _instance;

	public List<NamedClip> clips = new List<NamedClip>();
	public AudioSource soundSource;
	public AudioSource loopSource;

	void Awake()
	{
		_instance = this;
	}

	public void Play(string clipName)
	{
		AudioClip clip = GetClip(clipName);
		if (clip != null)
			soundSource.PlayOneShot(clip);
	}

	public void PlayLoop(string clipName)
	{
		AudioClip clip = GetClip(clipName);
		if (clip == null)
			return;
		loopSource.clip = clip;
		loopSource.loop = true;
		loopSource.Play();
	}

	public void StopLoop()
	{
		loopSource.Stop();
	}

	private AudioClip GetClip(string clipName)
	{
		if (string.IsNullOrEmpty(clipName))
			return null;
		NamedClip named = clips.Find(c => c.name == clipName);
		if (named != null)
			return named.clip;
		AudioClip loaded = Resources.Load<AudioClip>("Audio/" + clipName);
		if (loaded != null)
			clips.Add(new NamedClip { name = clipName, clip = loaded });
		return loaded;
	}
}
