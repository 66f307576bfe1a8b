using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zaltanix.ExtensionMethods;
using zaltanix.coreserver.controllers;

namespace Zaltanix.Rings.UI
{
	// The arena's new rivals button: counts down to the next free refresh of the rivals and can be pressed then.
	[RequireComponent(typeof(CountDown))]
	public class ReloadRivalsWidget : MonoBehaviour
	{
		[Inject] private ServerTimeController serverTime;

		public Button reloadButton;
		public TextMeshProUGUI timeLabel;

		private CountDown countDown;

		public void Init(int _lastRefreshTime, TimeSpan _refreshTime)
		{
			countDown = GetComponent<CountDown>();
			int secondsLeft = _lastRefreshTime + (int)_refreshTime.TotalSeconds - serverTime.GetServerTimestamp();
			if (secondsLeft <= 0)
			{
				OnEnd();
				return;
			}
			reloadButton.interactable = false;
			countDown.Init(TimeSpan.FromSeconds(secondsLeft), OnTick, OnEnd);
			countDown.StartCountDown();
		}

		private void OnTick(TimeSpan _left)
		{
			timeLabel.text = _left.ToUnits();
		}

		private void OnEnd()
		{
			reloadButton.interactable = true;
			timeLabel.text = LanguageWrapper.Get("BU_ARENA_NEW_RIVALS", LanguageSheetType.BUILDER);
		}

		public void Dispose()
		{
			if (countDown == null)
				return;
			countDown.Stop();
			countDown.RemoveOnTickListener(OnTick);
		}
	}
}
