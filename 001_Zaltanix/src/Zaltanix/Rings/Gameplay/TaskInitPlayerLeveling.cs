/*
 * Task that initializes the leveling controller of the static game model with the local player's
 * main character, then completes.
 */
using zaltanix.corebase;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Base;
using Zenject;
using UnityEngine;

namespace Zaltanix.Rings.Gameplay
{
    public class TaskInitPlayerLeveling : zaltanix.taskmanager.Task
    {
        [Inject] private IGameStaticModel _gameStaticModel;
        /// <summary>
        /// This field needs a container binding with the id "localplayer".
        /// </summary>
        [Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;

        /// <summary>
        /// These properties cast on every access. An InvalidCastException is thrown if the injected
        /// models are not the Rings types.
        /// </summary>
        private RingsGameDynamicModel gameDynamicModel => (RingsGameDynamicModel)_gameDynamicModel;
        private RingsCharacterDynamicModel mainPlayer => (RingsCharacterDynamicModel)gameDynamicModel.GetMainCharacter();
        private RingsGameStaticModel gameStaticModel => (RingsGameStaticModel)_gameStaticModel;

        protected override void DoStart()
        {
            UnityEngine.Debug.LogError("DOSTART");
            gameStaticModel.playerLevelingController.Initialize(mainPlayer, gameStaticModel);
            Complete();
        }
    }
}
