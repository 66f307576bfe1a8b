using System;
using UnityEngine;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using Zenject;

namespace zaltanix.coreserver.controllers
{
	/// <summary>
	/// The player's account on the game server: the login (the player's id is kept on this device, so the same player
	/// comes back), the nick and the avatar.
	/// </summary>
	public class CallUserController : ICallUserController
	{
		public const string USER_ID_KEY = "zaltanix_id_user";

		[Inject]
		private CallFactory callFactory;

		[Inject]
		private CoreServerSettings settings;

		[Inject(Id = "localplayer")]
		private UserModel userModel;

		public void Login(Action onOk, Action<CallBase, int> onFail, GeoIpResult geoData)
		{
			CallUserLogin call = callFactory.Create<CallUserLogin>();
			call.IdUser = PlayerPrefs.GetString(USER_ID_KEY, string.Empty);
			if (geoData != null)
			{
				call.CountryCode = geoData.country_code;
			}
			call.Call(callObject =>
			{
				settings.session = call.session;
				PlayerPrefs.SetString(USER_ID_KEY, userModel.id_user);
				PlayerPrefs.Save();
				Debug.Log("Logged in to the game server as " + userModel.id_user + " (" + userModel.nick.Value + ")");
				if (onOk != null)
				{
					onOk();
				}
			}, callObject =>
			{
				if (onFail != null)
				{
					onFail(callObject, callObject.errorCode);
				}
			});
		}

		public void ChangeNick(string nick, Action onOk, Action<int> onFail)
		{
			CallChangeNick call = callFactory.Create<CallChangeNick>();
			call.Nick = nick;
			call.Call(callObject => { if (onOk != null) onOk(); }, callObject => { if (onFail != null) onFail(callObject.errorCode); });
		}

		public void ChangeAvatar(string avatar, Action onOk, Action<int> onFail)
		{
			CallChangeAvatar call = callFactory.Create<CallChangeAvatar>();
			call.Avatar = avatar;
			call.Call(callObject => { if (onOk != null) onOk(); }, callObject => { if (onFail != null) onFail(callObject.errorCode); });
		}
	}
}
