/*
 * Task that sets the chat controller's region from the device language, then completes.
 */
using zaltanix.core.game.chat;
using zaltanix.taskmanager;
using Zenject;
using UnityEngine;
using Zaltanix.Core.Game.Utils;

namespace zaltanix.game
{
    public class TaskInitRegionChat : Task
    {
        [Inject]
        private ChatController _chatController;

        protected override void DoStart()
        {
            // The region is the name of the SystemLanguage member, for example "Spanish" on a
            // Spanish-language device.
            SystemLanguage deviceLanguage = LanguageUtil.GetDeviceLanguage();
            string region = deviceLanguage.ToString();
            this._chatController.chatRegion = region;
            Complete();
        }
    }
}
