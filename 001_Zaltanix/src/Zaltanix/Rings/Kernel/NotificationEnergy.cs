/*
 * Schedules two local push notifications for when the player's energy and arena tickets will be
 * full again. It estimates the time to full from the current amount, a fixed cap and the hourly
 * production of the matching building, then fires each notification that many seconds from now.
 */
using zaltanix.localpushnotification;
using System;
using Zenject;
using zaltanix.buildings;
using zaltanix.corebase;
using zaltanix.corebase.user;


namespace Zaltanix.Rings.Kernel
{
    public class NotificationEnergy : LocalPushNotificationGenerator
    {
        [Inject(Id = "localplayer")]
        private IGameDynamicModel _dynamicModel;

        [Inject]
        private IGameStaticModel _staticModel;

        [Inject(Id = "localplayer")]
        private UserModel _player;



        /// <summary>
        /// Seconds until a resource reaches max. The building's first production value is read as
        /// units per hour. Example: max 60, quantity 45 and production 30 per hour give 1/120 per
        /// second, so 15 missing units take 1800 seconds. When the resource or building is missing,
        /// max itself is returned as the seconds.
        /// </summary>
        protected int getSecondsToMax(string resource, string building, int max) 
        {
            BuildingStaticModel bs = _staticModel.GetBuilding(building);
            if (!_player.resources.ContainsKey(resource) || bs == null) 
            {
                return max;
            }

            int qty = _player.resources[resource].Value;
            int totalMax = max;

            //Returns the secods neccesary to fill the orbs.
            float resourcesPerSecond = _staticModel.GetBuilding(building).resource_production[0] / (60f * 60);

            // The clamp keeps the missing amount between 0 and max, so an overfull resource gives
            // zero seconds.
            return (int)((UnityEngine.Mathf.Clamp(totalMax - qty, 0, max)) / resourcesPerSecond);

        }



        public override PendingNotification[] GenerateNotifications()
        {
            // ENERGY
            int seconds = getSecondsToMax("energy", "ENERGY", 60);


            string title = Language.Get("NA_ENERGY_FULL_TITLE", "NATIVE");
            string ticker = Language.Get("NA_ENERGY_FULL_TICKER", "NATIVE");
 
            // The localized title fills both of the first two arguments, and the notification
            // fires at the local time plus the computed seconds.
            PendingNotification energyNotification = new PendingNotification(
                title,
                title,
                ticker,
                "PLAY_NOTIFICATION",
                DateTime.Now.AddSeconds(seconds),
                -1,
                false);




            // TICKETS
            seconds = getSecondsToMax("arena_tickets", "ARENA_TICKETS", 10);


            title = Language.Get("NA_ARENA_FULL_TITLE", "NATIVE");
            ticker = Language.Get("NA_ARENA_FULL_TICKER", "NATIVE");
 
            PendingNotification arenaNotification = new PendingNotification(
                title,
                title,
                ticker,
                "PLAY_NOTIFICATION",
                DateTime.Now.AddSeconds(seconds),
                -1,
                false);


            return new[] { energyNotification, arenaNotification};
        }
    }
}
