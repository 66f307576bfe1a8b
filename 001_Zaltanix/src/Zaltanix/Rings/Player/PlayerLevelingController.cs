/*
 * Watches the main player's level and opens the level-up popup when it changes. Initialize stores
 * the models, publishes the instance in the static _instance and subscribes OnLevelChanged.
 * FreeResources unsubscribes each stored subscription and drops the list. The first level
 * notification after Initialize is swallowed through the static firstTime flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Messaging;
using Zaltanix.Rings.UI;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Battle;
using Zenject;
using Zaltanix.Rings.Base;

namespace Zaltanix.Rings.Player
{
    public class PlayerLevelingController
    {
        List<IDisposable> subscriptions;
        private RingsCharacterDynamicModel mainPlayer;
        private RingsGameStaticModel ringsGameStaticModel;
        public static PlayerLevelingController _instance = null;

        private bool _isInitialized = false;

        /// <summary>
        /// This field is static, so all instances share it, and Initialize resets it to false.
        /// </summary>
        static bool firstTime;        

        #region PUBLIC
        public void Initialize(RingsCharacterDynamicModel _mainPlayer, RingsGameStaticModel _ringsGameStaticModel)
        {
            // _isInitialized is never cleared, not even by FreeResources, so later calls on the
            // same instance do nothing.
            if (_isInitialized) return;
            
            firstTime = false;

            #region INIT VARIABLES
            _instance = this;
            ringsGameStaticModel = _ringsGameStaticModel;

            mainPlayer = _mainPlayer;
            subscriptions = new List<IDisposable>();

            IDisposable subscription = mainPlayer.SubscribeToLevel(OnLevelChanged);
            subscriptions.Add(subscription);

            _isInitialized = true;
            #endregion            
        }

        public void FreeResources()
        {
            foreach(IDisposable sub in subscriptions)
            {
                mainPlayer.UnSubscribeLocal(sub);
            }
            subscriptions = null;
        }

        public void OnLevelChanged(int _lvl)
        {
            if (!firstTime)
            {
                firstTime = true;
                return;
            }
            // Passes one more than the reported level: a notification of 4 opens the popup with 5.
            MenuProvider.EnableLevelUpPopup(_lvl + 1, ringsGameStaticModel);
        }
        #endregion
    }
}
