/*
 * Runs rewarded video ads across several provider components and keeps a per-day cap on how many
 * have been watched. The watched count and the day it was last reset are stored in PlayerPrefs,
 * and Initialize zeroes the count when the server date has moved to a new day. Initialize must run
 * first: it sets up the providers, hands each one the same five callbacks, and builds the
 * server-given provider order that ShowVideo uses. PreloadVideo asks the providers for ads, and
 * ShowVideo tries them in order until one starts playing. The provider callbacks then send
 * analytics, update the count, preload the next ad and report back through the caller's stored
 * action.
 */
using System.Linq;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zaltanix.Core.Analytics;
using zaltanix.coreserver.controllers;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using UnityEngine;
using Zenject;

namespace zaltanix.video {
    public class VideoAdSystem : MonoBehaviour {
        #region injects
        /// <summary>
        /// Only its Id is read, as the user id given to each provider.
        /// </summary>
        [Inject(Id = "localplayer")] private UserModel _userModel;
        [Inject] private IGameStaticModel _gameStaticModel;
        [Inject] private ServerTimeController _serverTime;
        [Inject] private IAnalyticsProvider _analyticsProvider;

        #endregion

        private const string KEY_WATCHED_VIDEOS              = "VideoAdSystem_watchedVideos";
        private const string KEY_LAST_WATCHED_VIDEOS_RESET_DATE = "VideoAdSystem_lastWatchedVideosResetDate";

        /// <summary>
        /// Set by PreloadVideo. The first provider reply, received or not, invokes it and clears
        /// it, so the caller hears only one result per preload.
        /// </summary>
        private System.Action<bool> _onVideoReceivedAction;
        /// <summary>
        /// Set by ShowVideo and invoked by whichever finish, cancel or fail callback comes later. A
        /// new ShowVideo call replaces it.
        /// </summary>
        private System.Action<bool> _onVideoShownAction;
        /// <summary>
        /// Counts both received and not-received replies since the last PreloadVideo. It is
        /// compared with adProviders.Length to tell when every provider has answered.
        /// </summary>
        private int _adProviderReplies;
        /// <summary>
        /// Makes sure only one Available or NoVideos event is sent per preload round. PreloadVideo
        /// resets it.
        /// </summary>
        private bool _adProviderTracked;
        private string _context;
        /// <summary>
        /// Set while a provider is playing an ad, so a second ShowVideo call is turned away.
        /// </summary>
        private bool _showingVideo;
        private EProvider[] _adProvidersOrder;

        public int watchedVideos {
            get { return PlayerPrefs.GetInt(KEY_WATCHED_VIDEOS, 0);  }
            set { PlayerPrefs.SetInt(KEY_WATCHED_VIDEOS, value); }
        }

        /// <summary>
        /// Uses &gt;= against the config limit, so a limit of 0 blocks every video. With a limit of
        /// 5, a stored count of 5 already returns true.
        /// </summary>
        public bool IsMaxWatchedVideosReached() {
            // read from config
            ConfigurationStaticModel config = _gameStaticModel.GetConfiguration();

            // break if the max videos are reached for today
            bool configMaxVideos = watchedVideos >= config.max_daily_video_ads;

            return configMaxVideos;
        }

        private System.DateTime lastWatchedVideosResetDate {
            get {
                // On first use, the key is seeded with the current server time. Initialize
                // therefore finds the same day and leaves the count at its default of 0.
                if (!PlayerPrefs.HasKey(KEY_LAST_WATCHED_VIDEOS_RESET_DATE)) {
                    lastWatchedVideosResetDate = _serverTime.GetServerTime();
                }
                return PlayerPrefs.GetInt(KEY_LAST_WATCHED_VIDEOS_RESET_DATE).ToDate();
            }
            set {
                PlayerPrefs.SetInt(KEY_LAST_WATCHED_VIDEOS_RESET_DATE, value.ToTimestamp());
            }
        }
        
        // Providers
        public VideoAdProvider[] adProviders;

        public void Initialize() {
            Debug.Log("#Video# Video system initializating...");

            // Update daily watched videos to 0 if it says so
            var ts = _serverTime.GetServerTime();
            // Day of year and year are compared instead of a time span. For example, a stored date
            // of Dec 31 and a server date of Jan 1 differ in both, so the count resets. The reset
            // happens only here, so a session that runs past midnight keeps the old count until
            // the next Initialize.
            if (lastWatchedVideosResetDate.DayOfYear != ts.DayOfYear || lastWatchedVideosResetDate.Year != ts.Year) {
                lastWatchedVideosResetDate = ts;
                watchedVideos = 0;
            }

            var providerIds = _gameStaticModel.GetConfiguration().video_ad_providers_order;
            // Each configured id is parsed with MaxServiceId as the fallback value, and entries
            // that come out as MaxServiceId are dropped. An empty result makes DoShowVideo use the
            // array order instead.
            _adProvidersOrder = providerIds.Select(it => it.ToEnum(EProvider.MaxServiceId)).Where(it => it != EProvider.MaxServiceId).ToArray();
            
            // Initialize providers
            foreach (VideoAdProvider provider in adProviders) {
                // Null slots in the array are skipped here.
                if (provider == null) {
                    continue;
                }
                provider.UserId = this._userModel.Id;
                // All providers share these callbacks, so the shared counters and actions above
                // are not tied to any one provider.
                provider.SetCallbacks(OnVideoReceived, OnVideoNotReceived, OnVideoFinishes, OnVideoCanceled, OnVideoFailed);
                provider.Initialize();
            }

            Debug.Log("#Video# Video system initialization DONE.");
        }
        
        #region Methods

        // Preload a video for next show
        public void PreloadVideo(System.Action<bool> onVideoReceived = null) {
            Debug.Log("#Video# Preloading video.");

            // read from config
            ConfigurationStaticModel config = _gameStaticModel.GetConfiguration();

            // break if the video ads are disabled from the config file
            if (!config.video_ads_enabled) {
                Debug.Log("#Video# Canceling video preload. Video Ads are disabled in the config file.");
                // return false if something went wrong
                if (onVideoReceived != null) {
                    onVideoReceived.Invoke(false);
                }
                return;
            }

            // These counters are reset only when ads are enabled. If ads are disabled, the
            // function has already returned with false.
            _adProviderReplies = 0;
            _adProviderTracked = false;

            // break if the max videos are reached for today
            if (IsMaxWatchedVideosReached()) {
                Debug.Log("#Video# Unable to preload videos. Max videos reached.");
                // return false if something went wrong
                if (onVideoReceived != null) {
                    onVideoReceived.Invoke(false);
                }
                return;
            }

            // set global callback action
            _onVideoReceivedAction = onVideoReceived;
            
            // preload video on each provider
            Debug.Log("#Video# Trying to preload videos for each provider.");
            // Results come back asynchronously through OnVideoReceived or OnVideoNotReceived, not
            // from this call.
            foreach (var provider in this.adProviders) {
                provider.PreloadVideo();
            }
        }

        // Show a preloaded video and set a context
        public void ShowVideo(string context, System.Action<bool> onVideoShown = null) {
            Debug.Log("#Video# Trying to show video");
            // read from config
            ConfigurationStaticModel config = _gameStaticModel.GetConfiguration();

            // break if the video ads are disabled from the config file
            if (!config.video_ads_enabled) {
                Debug.Log("#Video# Canceling visualization. Video Ads are disabled in the config file.");
                // return false if something went wrong
                if (onVideoShown != null) {
                    onVideoShown.Invoke(false);
                }
                return;
            }

            // break if the max videos are reached for today
            if (IsMaxWatchedVideosReached()) {
                // Unlike the disabled case, hitting the cap also sends a MaxVideos analytics event
                // with the given context.
                Debug.Log("#Video# Canceling visualization. Max videos reached as configured in the config file.");

                // Send TagPlay event
                _analyticsProvider.SendEvent(new VideoAdEvent(VideoAdEvent.VIDEO_AD_EVENT_ACTION.MaxVideos, context, null));


                // return false if something went wrong
                if (onVideoShown != null) {
                    onVideoShown.Invoke(false);
                }
                return;
            }

            // Save a context
            _context = context;
            
            // break if another video is being shown
            if (_showingVideo) {
                // This path returns without invoking onVideoShown, so the caller gets no result.
                Debug.Log("#Video# Canceling visualization. Already showing a video.");
                return;
            }
            
            // set global callback action
            _onVideoShownAction = onVideoShown;
            _showingVideo = true;
            
            // show video
            DoShowVideo(onVideoShown);
        }
        /// <summary>
        /// A non-empty server order takes precedence. Otherwise providers are tried in the order
        /// they appear in the inspector array.
        /// </summary>
        private void DoShowVideo(System.Action<bool> onVideoShown = null) {
            
            if (_adProvidersOrder != null && _adProvidersOrder.Length > 0) {
                this.ShowVideoInServerOrder(onVideoShown);
            }
            else {
                this.ShowVideoInDefaultOrder(onVideoShown);
            }
        }
        
        private void ShowVideoInServerOrder(System.Action<bool> onVideoShown = null) {
            Debug.Log("#Video# Showing video in server order.");
            
            // The configured ids are walked in order, trying each provider whose AdProvider
            // matches. For example, with order [B, A] and array [A, B], B is tried first.
            // Providers whose id is not listed are never tried. The first ShowVideo that returns
            // true ends the search, and its outcome arrives later through the callbacks.
            foreach (var providerId in _adProvidersOrder) {
                foreach (var provider in this.adProviders) {
                    if (provider.AdProvider != providerId) {
                        continue;
                    }

                    var showVideo = provider.ShowVideo();
                    if (showVideo) {
                        return;
                    }
                }
            }
            // When no provider could start, the busy flag is cleared and the caller is told false
            // right away.
            _showingVideo = false;
            onVideoShown?.Invoke(false);
        }
        
        private void ShowVideoInDefaultOrder(System.Action<bool> onVideoShown = null) {
            Debug.Log("#Video# Showing video in default order.");
            
            foreach (var provider in this.adProviders) {
                var showVideo = provider.ShowVideo();
                if (showVideo) {
                    return;
                }
            }
            _showingVideo = false;
            onVideoShown?.Invoke(false);
        }


        #endregion

        #region Callbacks

        private void OnVideoReceived() {
            Debug.Log("#Video# Received new video.");
            this._showingVideo = false;
            _adProviderReplies++;

            if (!_adProviderTracked) {
                _adProviderTracked = true;
                // Sent once per round, on the first successful reply.
                _analyticsProvider.SendEvent(new VideoAdEvent(VideoAdEvent.VIDEO_AD_EVENT_ACTION.Available, null, null));
            }

            // send message via global callback action
            if (_onVideoReceivedAction != null) {
                _onVideoReceivedAction(true);
                _onVideoReceivedAction = null;
            }
        }

        private void OnVideoNotReceived() {
            Debug.Log("#Video# Recived NO new video.");
            
            // send message via global callback action
            _adProviderReplies++;
            // NoVideos is sent only after every provider has answered and none has succeeded. For
            // example, with 3 providers, the third not-received reply sends it. If any received
            // reply came first, the tracked flag stops it.
            if (_adProviderReplies == adProviders.Length && !_adProviderTracked) {
                _adProviderTracked = true;
                // Send TagPlay event
                _analyticsProvider.SendEvent(new VideoAdEvent(VideoAdEvent.VIDEO_AD_EVENT_ACTION.NoVideos, null, null));
            }

            // send asynchronous result to callback
            if (_onVideoReceivedAction != null) {
                _onVideoReceivedAction(false);
            }
            _onVideoReceivedAction = null;
        }

        private void OnVideoFinishes(string adProviderId, bool videoWasRewarded) {
            Debug.Log($"#Video# Video has finished. Rewarded: {videoWasRewarded}");
            this._showingVideo = false;

            // Send TagPlay event
            _analyticsProvider.SendEvent(new VideoAdEvent(VideoAdEvent.VIDEO_AD_EVENT_ACTION.Saw, _context, adProviderId));

            // Increment the watched videos
            watchedVideos++;

            Debug.Log("#Video# Preloading the next video after finishing one.");
            // preload next
            PreloadVideo();
            
            // send message via callback action
            if (_onVideoShownAction != null) {
                // This passes the provider's rewarded flag, so the caller can tell a completed
                // reward from an early close.
                _onVideoShownAction(videoWasRewarded);
            }
            
        }

        /// <summary>
        /// A cancel does not add to the watched count, unlike a finished video.
        /// </summary>
        private void OnVideoCanceled() {
            Debug.Log("#Video# Video has been canceled by the user.");
            
            this._showingVideo = false;
            _analyticsProvider.SendEvent(new VideoAdEvent(VideoAdEvent.VIDEO_AD_EVENT_ACTION.Cancelled, _context, null));

            Debug.Log("#Video# Preloading the next video after canceling one.");
            // preload next
            this.PreloadVideo();
            
            // send message via callback action
            if (_onVideoShownAction != null) {
                _onVideoShownAction(false);
            }
        }

        /// <summary>
        /// A failure sends no analytics event and does not add to the watched count. It only frees
        /// the busy flag, preloads, and reports false.
        /// </summary>
        private void OnVideoFailed() {
            Debug.Log("#Video# Video failed to be shown.");
            
            this._showingVideo = false;

            Debug.Log("#Video# Preloading the next video after failing to show the previous one.");
            // preload next
            this.PreloadVideo();
            
            // send message via callback action
            if (_onVideoShownAction != null) {
                _onVideoShownAction(false);
            }
        }

        #endregion
        
        /// <summary>
        /// Reports whether a show is worth trying: false once the daily cap is reached, otherwise
        /// true if any provider says it has an ad ready.
        /// </summary>
        public bool IsVideoAvailable() {
            if (IsMaxWatchedVideosReached()) {
                return false;
            }

            foreach (var t in this.adProviders) {
                if (t.IsVideoAvailable) {
                    return true;
                }
            }

            return false;
        }
    }
}
