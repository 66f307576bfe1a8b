using System.Collections;
using UnityEngine;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.controllers;
using Zaltanix.Kernel;
using Zenject;

namespace zaltanix.coreserver
{
	/// <summary>
	/// The boot's login: asks the server where the player connects from, then logs in, which brings the player's data.
	/// Sends LoginOkEvent and completes; a failed login sends LoginErrorEvent and is tried again a moment later.
	/// </summary>
	public class TaskLogin : zaltanix.taskmanager.Task
	{
		[SerializeField]
		private float retryDelay = 5f;

		[Inject]
		private ICallUserController callUserController;

		[Inject]
		private ICallGeoIp callGeoIp;

		[Inject]
		private IMessageBusGlobalSubscriber messageBus;

		protected override void DoStart()
		{
			callGeoIp.Call(callObject => Login(callGeoIp.result), callObject => Login(null));
		}

		private void Login(GeoIpResult geoData)
		{
			callUserController.Login(() =>
			{
				messageBus.Notify(new LoginOkEvent());
				Complete();
			}, (result, errorCode) =>
			{
				messageBus.Notify(new LoginErrorEvent(result, errorCode));
				Debug.LogWarning("Login failed with error code " + errorCode + ", trying again in " + retryDelay + " s");
				StartCoroutine(RetryLogin(geoData));
			}, geoData);
		}

		private IEnumerator RetryLogin(GeoIpResult geoData)
		{
			yield return new WaitForSeconds(retryDelay);
			Login(geoData);
		}
	}
}
