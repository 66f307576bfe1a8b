using System;

namespace Zaltanix.Core.Game.Authentication
{
	// Signs the player in to the platform's social network (Google Play, Game Center).
	public interface IAuthenticationSystem
	{
		// the network's name as the server knows it
		string SocialNetworkName { get; }

		// onSuccess gets the player's id on the network, onFailure the reason
		void Authenticate(Action<string> onSuccess, Action<string> onFailure);

		bool IsAuthenticated();

		// null while the player is not signed in
		string GetUserId();
	}
}
