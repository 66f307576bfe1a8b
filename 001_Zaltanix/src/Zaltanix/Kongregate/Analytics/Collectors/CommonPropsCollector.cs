/*
 * Builds the shared property set attached to analytics events. It covers a new event id and the
 * balances plus lifetime bought, spent and earned totals for gems, gold and arena tickets. It also
 * adds PvE and PvP counts, player level, tutorial state, spend totals, time offsets, account age,
 * device, OS, network and social identity details, and app version data. Most values come from the
 * injected statistics system, the user controller and the game models. Device identifiers come
 * from the static helpers at the end, which call into Android through JNI and fall back when that
 * fails.
 */
using Zaltanix.Core.Game.Authentication;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.ExtensionMethods;
using Zaltanix.Frameworks.Statistics;
using Zaltanix.Kongregate.Analitics;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Config;
using zaltanix.coreserver;
using zaltanix.corebase;
using zaltanix.corebase.user;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using UnityEngine;
using Zenject;

namespace Zaltanix.Kongregate.Analytics.Collectors
{
    public class CommonPropsCollector : PropCollector
    {
        [InjectAttribute]
        private StatisticsSystem statistics;
        [InjectAttribute]
        private UserController userController;
        [InjectAttribute]
        private IAuthenticationSystem authenticateSystem;
        [InjectAttribute(Id = "localplayer")]
        private IGameDynamicModel gameModel;
        [InjectAttribute]
        private IGameStaticModel gameData;
        [InjectAttribute]
        private CoreServerSettings serverSettings;

        public CommonPropsCollector()
        {
        }

        /// <summary>
        /// The injected model is typed as an interface, so reading this property throws
        /// InvalidCastException if a different implementation is bound.
        /// </summary>
        RingsGameDynamicModel GameModel
        {
            get
            {
                return (RingsGameDynamicModel)gameModel;
            }
        }

        public override Dictionary<string, object> Collect(params object[] list)
        {
            CommonFields commonFields = new CommonFields();
            this.props = commonFields.GetProps();

            SetProp(CommonFieldsFields.device_event_id, RandomIdGenerator.GenerateNewId());
            SetProp(CommonFieldsFields.hard_currency_balance, userController.GetResourceAmount(RESOURCE_TYPE.GEMS.Description()));
            // Statistic keys join BOUGHT, SPENT or EARNED with the resource name.
            SetProp(CommonFieldsFields.hard_currency_bought, statistics.GetProgressValue("BOUGHT_gems",0));
            SetProp(CommonFieldsFields.hard_currency_spent, statistics.GetProgressValue("SPENT_gems", 0));
            SetProp(CommonFieldsFields.hard_currency_earned, statistics.GetProgressValue("EARNED_gems", 0));
            SetProp(CommonFieldsFields.soft_currency_balance, userController.GetResourceAmount(RESOURCE_TYPE.GOLD.Description()));
            SetProp(CommonFieldsFields.soft_currency_bought, statistics.GetProgressValue("BOUGHT_gold", 0));
            SetProp(CommonFieldsFields.soft_currency_spent, statistics.GetProgressValue("SPENT_gold", 0));
            SetProp(CommonFieldsFields.soft_currency_earned, statistics.GetProgressValue("EARNED_gold", 0));
            SetProp(CommonFieldsFields.soft_currency_2_balance, userController.GetResourceAmount(RESOURCE_TYPE.ARENA_TICKETS.Description()));
            SetProp(CommonFieldsFields.soft_currency_2_bought, statistics.GetProgressValue("BOUGHT_arena_tickets", 0));
            SetProp(CommonFieldsFields.soft_currency_2_spent, statistics.GetProgressValue("SPENT_arena_tickets", 0));
            SetProp(CommonFieldsFields.soft_currency_2_earned, statistics.GetProgressValue("EARNED_arena_tickets", 0));
            SetProp(CommonFieldsFields.num_pve_played, statistics.GetProgressValue("PLAY_PVE", 0));
            SetProp(CommonFieldsFields.num_pve_won, statistics.GetProgressValue("WIN_PVE", 0));
            SetProp(CommonFieldsFields.num_pvp_played, statistics.GetProgressValue("PLAY_PVP", 0));
            SetProp(CommonFieldsFields.num_pvp_won, statistics.GetProgressValue("WIN_PVP", 0));
            SetProp(CommonFieldsFields.current_pve_energy, userController.GetResourceAmount(RESOURCE_TYPE.ENERGY.Description()));
            SetProp(CommonFieldsFields.max_pve_energy, 0);
            // Arena tickets supply both the soft currency 2 balance and the current PvP energy.
            SetProp(CommonFieldsFields.current_pvp_energy, userController.GetResourceAmount(RESOURCE_TYPE.ARENA_TICKETS.Description()));
            SetProp(CommonFieldsFields.max_pvp_energy, 0);
            SetProp(CommonFieldsFields.player_level, gameModel.GetMainCharacter().level);
            int progress_level = GameModel.GetProgressLevel("tutorial_RingsTutorial");
            // The tutorial counts as completed only when its progress level exactly equals the
            // tutorial controller's completed constant.
            SetProp(CommonFieldsFields.tutorial_completed, progress_level == Zaltanix.Controllers.Tutorial.TutorialController.COMPLETED_PROGRESS_LEVEL);
            SetProp(CommonFieldsFields.player_id, gameData.LocalUserId);
            SetProp(CommonFieldsFields.server_player_id, gameData.LocalUserId);
            SetProp(CommonFieldsFields.total_spent_in_usd, statistics.GetProgressValue("TOTAL_USD", 0));
            SetProp(CommonFieldsFields.num_purchases, statistics.GetProgressValue("TOTAL_PURCHASES", 0));
            // Time related offsets
            var timezone = TimeZone.CurrentTimeZone;
            // Only the whole-hour part of the offset is kept, so a zone at UTC+5:30 reports 5 and
            // one at UTC-3:30 reports -3.
            TimeSpan utcOffset = timezone.GetUtcOffset( System.DateTime.Now);
            SetProp(CommonFieldsFields.event_time_offset, utcOffset.Hours);
            SetProp(CommonFieldsFields.event_time, System.DateTime.UtcNow);
            // The converted creation date is used three times: for its own zone offset, as the
            // first play time and for the retention count.
            DateTime createUserDate = statistics.GetProgressValue("CREATE_USER_DATE", 0).ToDateTime();
            utcOffset = timezone.GetUtcOffset(createUserDate);
            SetProp(CommonFieldsFields.first_play_time_offset, utcOffset.Hours);
            SetProp(CommonFieldsFields.first_play_time, createUserDate);
            SetProp(CommonFieldsFields.num_sessions, statistics.GetProgressValue("NUM_SESSIONS", 0));
            // Days is truncated, so an account created 47 hours ago counts as 1 day retained.
            SetProp(CommonFieldsFields.days_retained, (System.DateTime.UtcNow - createUserDate).Days);
            SetProp(CommonFieldsFields.device_type, SystemInfo.deviceModel);
            string os_type = Application.platform.ToString();
            string os_ver = SystemInfo.operatingSystem;
            SetProp(CommonFieldsFields.client_os_type, os_type);
            SetProp(CommonFieldsFields.client_os_version, os_ver);
            // Takes the first two characters of the current language's string form; a shorter
            // value would make Substring throw, and this call sits outside the try block.
            SetProp(CommonFieldsFields.country_code, Language.CurrentLanguage().ToString().Substring(0, 2));
            // Any exception here is swallowed, so keys after the failing call in this block are
            // left unset by this method.
            try
            {
                // Every state other than a carrier data network, including no connection at all,
                // is reported as WIFI.
                string con_type = "WIFI";
                if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                    con_type = "3G/4G";
                SetProp(CommonFieldsFields.data_connection_type, con_type);
                SetProp(CommonFieldsFields.ip_address, Network.player.ipAddress);
                SetProp(CommonFieldsFields.external_ip_address, Network.player.externalIP);
                SetProp(CommonFieldsFields.mac_address, GetMacAddress());
            }
            catch { }
            SetProp(CommonFieldsFields.game_username, userController.GetNick());
            // Social ids are added only for an authenticated user on GooglePlay or GameCenter; for
            // any other network name these keys are left unset here.
            if (authenticateSystem.IsAuthenticated())
            {
                if (authenticateSystem.SocialNetworkName == "GooglePlay")
                {
                    SetProp(CommonFieldsFields.google_play_services_id, UnityEngine.Social.Active.localUser.id);
                    SetProp(CommonFieldsFields.google_play_services_alias, UnityEngine.Social.Active.localUser.userName);
                }
                else if (authenticateSystem.SocialNetworkName == "GameCenter")
                {
                    SetProp(CommonFieldsFields.gamecenter_id, UnityEngine.Social.Active.localUser.id);
                    SetProp(CommonFieldsFields.gamecenter_alias, UnityEngine.Social.Active.localUser.userName);
                }
            }
            SetProp(CommonFieldsFields.session_id, serverSettings.session);
            // Both identifiers are read through JNI on every collect, and each helper catches its
            // own exceptions, so a failed lookup yields a fallback value instead of aborting the
            // event.
            SetProp(CommonFieldsFields.google_ad_id, GetIDFA());
            SetProp(CommonFieldsFields.android_id, GetAndroidID());
            SetProp(CommonFieldsFields.platform, "Android");
            SetProp(CommonFieldsFields.client_version, Application.version);
            SetProp(CommonFieldsFields.bundle_id, Application.identifier);
            SetProp(CommonFieldsFields.first_client_version, statistics.GetProgressValueAsString("FIRST_CLIENT_VERSION", "none"));
            // Stored as a boolean that is true only when the statistic equals 1.
            SetProp(CommonFieldsFields.legacy_user, statistics.GetProgressValue("LEGACY_USER", 0)==1);
            return this.props;
        }

        /// <summary>
        /// Returns the address of the first Ethernet interface whose status is Up and stops at that
        /// match. Other interface types, such as wireless, are skipped, and an empty string comes
        /// back when nothing matches. PhysicalAddress.ToString gives hex digits with no separators.
        /// </summary>
        public static string GetMacAddress()
        {
            string macAddresses = string.Empty;
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType != NetworkInterfaceType.Ethernet)
                    continue;
                if (nic.OperationalStatus == OperationalStatus.Up)
                {
                    macAddresses = nic.GetPhysicalAddress().ToString();
                    break;
                }
            }
            return macAddresses;
        }

        /// <summary>
        /// Asks Google Play services' AdvertisingIdClient for the advertising id info of the
        /// current Unity activity. The id is returned only when isLimitAdTrackingEnabled is false
        /// and the id is non-empty. Otherwise, or when any JNI call throws, the device model name
        /// is returned.
        /// </summary>
        public static string GetIDFA()
        {
            string advertisingId = string.Empty;
            string retVal = string.Empty;
            bool trackingEnabled = false;
            try { 
            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaClass client = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");

            AndroidJavaObject infoObject = client.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", currentActivity);

            advertisingId = infoObject.Call<string>("getId").ToString();

            trackingEnabled = infoObject.Call<bool>("isLimitAdTrackingEnabled");
                if (trackingEnabled || string.IsNullOrEmpty(advertisingId))
                    retVal = SystemInfo.deviceModel;
                else
                    retVal = advertisingId;
            }
            catch (Exception) {
                retVal = SystemInfo.deviceModel;
            }

            return retVal;
        }

        /// <summary>
        /// Reads the Settings.Secure "android_id" value through the activity's content resolver;
        /// any exception, such as the Java classes being unavailable, returns an empty string.
        /// </summary>
        public string GetAndroidID()
        {
            try {
            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");

            AndroidJavaClass secureSettings = new AndroidJavaClass("android.provider.Settings$Secure");

            string android_id = secureSettings.CallStatic<string>("getString", contentResolver, "android_id");

            return android_id;
            }
            catch (Exception) {
                return string.Empty;
            }
        }
    }
}
