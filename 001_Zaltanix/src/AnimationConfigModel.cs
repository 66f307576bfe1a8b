/*
 * Serializable animation configuration: an identifier, an animation type, a flag with animation
 * and trigger names, and a list of external events. Each event has a type, an index, a time in
 * seconds, a name, a disabled flag and optional audio clips with volume and source name.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AnimationConfigModel
{
    public string idName;

    public ConfigAnimation.ANIMATION_TYPE visual;

    public bool useAnimation;
    public string animation;
    public string trigger;
    [SerializeField]
    public List<ExternalEvent> eventsList;
    
    [System.Serializable]
    public class ExternalEvent
    {
        public bool isDisabled;
        public ConfigAnimation.TYPE_EVENT typeEvent;
        public int index;
        public float secondsTime;
        public string name;
        [Header("AUDIO SECTION")]
        public AudioExternalEvent audio;
        public bool isNewAudio;
    }
    [System.Serializable]
    public class AudioExternalEvent
    {
        public List<AudioClip> clip;
        public float volume;
        public string nameSource;
    }
}
