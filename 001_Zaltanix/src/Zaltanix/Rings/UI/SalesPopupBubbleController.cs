/*
 * Shows a localized countdown until a sale's expiry, given as Unix seconds. Setup only stores the
 * expiry and arms the timer, which starts in OnEnable, so Setup must run before the object becomes
 * active. Dispose stops the timer and disarms it.
 */
using System;
using zaltanix.coreserver.controllers;
using Zaltanix.ExtensionMethods;
using TMPro;
using UnityEngine;
using Zenject;

namespace Zaltanix.Rings.UI
{
	public class SalesPopupBubbleController : MonoBehaviour , IDisposable
	{
				[SerializeField]
		private TMP_Text text;
		[SerializeField]
		private CountDown countDown;
		[Inject]
		private ServerTimeController timeController;

		private Action onEndTime;
		private string key;
		private bool startCountDown;
		private int expirationTime;

		public void Setup( string text , int expirationTime , string key , Action onEndTime )
		{
			SetCountDown( expirationTime );
			this.onEndTime = onEndTime;
			this.key = key;
		}

		private void SetCountDown( int expirationTime )
		{
			this.expirationTime = expirationTime;
			this.startCountDown = true;
		}

		private void OnEnable()
		{
			if( startCountDown )
			{
				var date = new DateTime( 1970 , 1 , 1 , 0 , 0 , 0 , DateTimeKind.Utc );
				date = date.AddSeconds( expirationTime );
				// Remaining time is expiry minus the current UTC time; an expiry 3600 seconds
				// ahead gives a one-hour span.
				var timeSpan = date.Subtract( DateTime.UtcNow );
				UpdateLabel( timeSpan );
				// Stopping first lets a re-enable restart the timer from a fresh span.
				countDown.Stop();
				countDown.Init( timeSpan , UpdateLabel , onEndTime );
				countDown.StartCountDown();
			}
		}

		private void UpdateLabel( TimeSpan obj )
		{
			// The localized text is a format string whose first placeholder receives the formatted
			// time.
			string resultTime = string.Format( LanguageWrapper.Get( key , LanguageSheetType.BUILDER ) , obj.ToUnits( -1 , RingsMiscExtensions.TIME_UNIT.SECOND , RingsMiscExtensions.TIME_UNIT.DAY , true ) );
			this.text.text = resultTime;
		}

		public void Dispose()
		{
			countDown.Stop();
			startCountDown = false;
		}
	}
}
