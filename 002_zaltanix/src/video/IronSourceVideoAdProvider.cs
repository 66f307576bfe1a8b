using System.Collections;
using UnityEngine;
using Zenject;

namespace zaltanix.video
{
	// Stands in for the IronSource rewarded video service, which cannot be had on this host: it says what it is asked,
	// has a video ready a moment after each preload, and plays it for its length to the end, rewarded.
	public class IronSourceVideoAdProvider : VideoAdProvider
	{
		public float videoSeconds = 2f;

		[Inject]
		private IronSourceSettings settings;

		private string userId;
		private bool isVideoAvailable;
		private bool initialized;

		public override string UserId
		{
			set { userId = value; }
		}

		public override bool IsVideoAvailable
		{
			get { return isVideoAvailable; }
			protected set { isVideoAvailable = value; }
		}

		private void Awake()
		{
			AdProvider = EProvider.IronSource;
		}

		public override void Initialize()
		{
			if (initialized)
				return;
			initialized = true;
			Debug.Log("#Video# IronSource (stand-in) initialized for user " + userId + ", game " + (settings != null ? settings.gameId : string.Empty));
		}

		public override void Dispose()
		{
			StopAllCoroutines();
			IsVideoAvailable = false;
		}

		public override void PreloadVideo()
		{
			Debug.Log("#Video# IronSource (stand-in) loads a video");
			StartCoroutine(Load());
		}

		private IEnumerator Load()
		{
			yield return null;
			IsVideoAvailable = true;
			if (OnVideoReceivedAction != null)
				OnVideoReceivedAction();
		}

		public override bool ShowVideo()
		{
			if (!IsVideoAvailable)
			{
				Debug.Log("#Video# IronSource (stand-in) has no video loaded");
				if (OnVideoNotReceivedAction != null)
					OnVideoNotReceivedAction();
				return false;
			}
			IsVideoAvailable = false;
			Debug.Log("#Video# IronSource (stand-in) plays a video of " + videoSeconds + "s");
			StartCoroutine(Play());
			return true;
		}

		private IEnumerator Play()
		{
			yield return new WaitForSeconds(videoSeconds);
			Debug.Log("#Video# IronSource (stand-in) video watched to the end");
			if (OnVideoFinishedAction != null)
				OnVideoFinishedAction(EProvider.IronSource.ToString(), true);
		}
	}
}
