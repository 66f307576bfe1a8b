/*
 * Startup task that, when a splash screen is assigned, resets its progress, fires its enter-button
 * handler and applies the saved mute settings. It completes whether or not a splash screen is set.
 */
using zaltanix.taskmanager;
using UnityEngine;
using zaltanix.game.ui;

namespace Zaltanix.Rings.Gameplay
{
    public class TaskEnterGame : Task
    {
        public SplashScreen splashScreen;

        protected override void DoStart()
        {
            if (this.splashScreen != null)
            {
                this.splashScreen.SetProgress(0);
                this.splashScreen.OnEnterButtonClick();
                // A stored 0 means muted. When the key is missing, the default of 1 leaves both
                // sound and music on.
                bool voiceSoundMuted = PlayerPrefs.GetInt("muteSound", 1) == 0 ? true : false;
                bool musicMuted = PlayerPrefs.GetInt("muteMusic", 1) == 0 ? true : false;
                if (AudioController._instance != null)
                {
                    AudioController._instance.MuteSound(voiceSoundMuted);
                    AudioController._instance.MuteMusic(musicMuted);
                }
            }
            this.Complete();
        }
    }
}
