/*
 * Schedules the local push notification for the free gold-merchant rune. It reads the player's
 * GOLD shop state and the merchant's refresh period, then returns one notification timed to the
 * next refresh. If any required model, shop entry or the server clock is missing, it returns an
 * empty array and nothing is scheduled.
 */
using UnityEngine;
using Zenject;
using zaltanix.localpushnotification;
using zaltanix.corebase;
using zaltanix.coreserver.controllers;
using Zaltanix.Rings.Base;

namespace Zaltanix.Rings.Kernel
{
    public class NotificationFreeRune : LocalPushNotificationGenerator
    {        
        [Inject(Id="localplayer")]
        private IGameDynamicModel _dynamicModel;
        [Inject]
        private IGameStaticModel _staticModel;
        [Inject]
        private ServerTimeController _serverTime;
        [Inject(Id="localplayer")]
        private zaltanix.corebase.user.UserModel _player;

        public override PendingNotification[] GenerateNotifications()
        {
            RingsGameDynamicModel _rm_dynamicModel = (RingsGameDynamicModel) _dynamicModel;
            RingsGameStaticModel _rm_staticModel = (RingsGameStaticModel) _staticModel;
            // Each null or missing-key check must pass before the indexer lookups below can run
            // without throwing.
            if (_serverTime == null || _rm_dynamicModel == null || _rm_dynamicModel.merchant_shops == null || !_rm_dynamicModel.merchant_shops.ContainsKey("GOLD") || _rm_dynamicModel.merchant_shops["GOLD"].purchased_items == null || _rm_staticModel == null || _rm_staticModel.GetMerchant("GOLD") == null)
                return new PendingNotification[0];

            string title = Language.Get("NA_FREE_RUNE_TITLE", "NATIVE");
            string ticker = Language.Get("NA_FREE_RUNE_TICKER", "NATIVE");

            PendingNotification _notification;
            // When the rune has already been bought, the timer counts the time left in the current
            // refresh period.
            if (_rm_dynamicModel.merchant_shops["GOLD"].purchased_items.Contains("BASIC_RUNE2"))
            {
                int _localtime = _serverTime.GetServerTimestamp();
                int rune_timeSinceUpdate = _localtime - _rm_dynamicModel.merchant_shops["GOLD"].last_refresh;
                // Example: minutes_to_refresh 60 gives 3600 s, and 1800 s since last_refresh
                // leaves 1800 s. If more than a full period has passed, the result is negative and
                // the date falls before now.
                int rune_seconds = (_rm_staticModel.GetMerchant("GOLD").minutes_to_refresh * 60) - rune_timeSinceUpdate;
                // The delay comes from server timestamps, but it is added to the local clock.
                _notification = new PendingNotification(title, title, ticker, "PLAY_NOTIFICATION", System.DateTime.Now.AddSeconds(rune_seconds), -1, false);
            }

            else
                _notification = new PendingNotification(title, title, ticker, "PLAY_NOTIFICATION", System.DateTime.Now.AddSeconds(_rm_staticModel.GetMerchant("GOLD").minutes_to_refresh * 60), -1, false);
            
            // When the rune has not been bought, the notification fires one full refresh period
            // from now.
            return new PendingNotification[1]{_notification};
        }
    }
}
