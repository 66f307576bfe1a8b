using System;
using GooglePlayGames;
using UnityEngine;
using Zaltanix.Core.Game.Authentication;

namespace zaltanix.authentication
{
	// Signs the player in to Google Play Games.
	public class AndroidAuthenticationSystem : IAuthenticationSystem
	{
		public AndroidAuthenticationSystem()
		{
			PlayGamesPlatform.Activate();
		}

		public string SocialNetworkName
		{
			get { return "GooglePlay"; }
		}

		public void Authenticate(Action<string> onSuccess, Action<string> onFailure)
		{
			PlayGamesPlatform.Instance.Authenticate(success =>
			{
				if (success)
				{
					Debug.Log("Signed in to Google Play as " + GetUserId());
					if (onSuccess != null)
					{
						onSuccess(GetUserId());
					}
				}
				else
				{
					Debug.Log("Google Play sign-in failed");
					if (onFailure != null)
					{
						onFailure("Google Play sign-in failed");
					}
				}
			});
		}

		public bool IsAuthenticated()
		{
			return PlayGamesPlatform.Instance.IsAuthenticated();
		}

		public string GetUserId()
		{
			return IsAuthenticated() ? PlayGamesPlatform.Instance.GetUserId() : null;
		}
	}
}
