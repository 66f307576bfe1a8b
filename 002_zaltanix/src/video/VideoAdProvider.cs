/*
 * Abstract base for ad networks driven by VideoAdSystem, which sets UserId, registers its handlers
 * through SetCallbacks and then calls Initialize; each network implements PreloadVideo, ShowVideo
 * and availability.
 */
using System;
using Zenject;

namespace zaltanix.video {
    public abstract class VideoAdProvider : UnityEngine.MonoBehaviour, IVideoAdProvider, IInitializable, IDisposable {

        #region public fields

        public EProvider AdProvider { get; protected set; }
        public abstract string UserId { set; }
        public abstract bool IsVideoAvailable { get; protected set; }

        #endregion

        #region protected fields

        protected Action OnVideoReceivedAction;
        protected Action OnVideoNotReceivedAction;
        protected Action<string, bool> OnVideoFinishedAction;
        protected Action OnVideoCanceledAction;
        protected Action OnVideoPlaybackFailed;
        
        #endregion

        #region abstract

        public abstract void Initialize();
        public abstract void Dispose();
        public abstract void PreloadVideo();
        /// <summary>
        /// VideoAdSystem treats a true result as handled and tries no further provider after it.
        /// </summary>
        public abstract bool ShowVideo();

        #endregion

        #region public methods
        /// <summary>
        /// The dismissed handler goes to OnVideoCanceledAction and the failed-to-render handler to
        /// OnVideoPlaybackFailed; all five actions stay null until this runs.
        /// </summary>
        public void SetCallbacks(Action adReceivedCallback, Action adNotReceivedCallback, Action<string, bool> adFinishedCallback, Action adDismissedCallback, Action adFailedToRenderCallback) {
            this.OnVideoReceivedAction = adReceivedCallback;
            this.OnVideoNotReceivedAction = adNotReceivedCallback;
            this.OnVideoFinishedAction = adFinishedCallback;
            this.OnVideoCanceledAction = adDismissedCallback;
            this.OnVideoPlaybackFailed = adFailedToRenderCallback;
        }
        #endregion
    }
}
