/*
 * Controls a friend's send-gift button. Init caches the Button, shows the first configured gift
 * icon and amount, and keeps the shared end-of-day countdown. SetAsReadyToSendGift and SetAsGifted
 * then swap between active and inactive content, and the time label follows the countdown only
 * while the gift is already sent. Init must come before both setters, which use the button and
 * countdown it stores.
 */
using zaltanix.corebase;
using zaltanix.coreserver.friends;
using Zaltanix.ExtensionMethods;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Core.Game.AssetsProviders;
using Zenject;

namespace Zaltanix.Rings.UI
{
	[RequireComponent( typeof( Button ) )]
	public class SendGiftButtonController : MonoBehaviour
	{
				[SerializeField]
		private Image resourceIcon;
		[SerializeField]
		private TextMeshProUGUI quantityLabel;
		[SerializeField]
		private GameObject contentAsActive;
		[SerializeField]
		private GameObject contentAsInactive;
		[SerializeField]
		private TextMeshProUGUI timeText;

		private CountDown endOfDayCountDown;
		private Button button;

		public void Init(
			Friend friend ,
			CountDown countDown ,
			IGameStaticModel staticModel ,
			IAssetProvider assetProvider )
		{
			this.button = this.GetComponent<Button>();
			this.button.interactable = false;
			var config = staticModel.GetConfiguration();
			// Only index 0 of gift_resources and gift_values is read, so each needs at least one
			// entry.
			var rcSpritePath = ConfigResources.GetIconDefault( config.gift_resources[0] );
			this.resourceIcon.sprite = assetProvider.ProvideResourceByName<Sprite>( rcSpritePath );
			this.quantityLabel.text = config.gift_values[0];

			this.endOfDayCountDown = countDown;
			this.button.interactable = false;
		}

		public void SetAsReadyToSendGift()
		{
			this.contentAsActive.gameObject.SetActive( true );
			this.contentAsInactive.gameObject.SetActive( false );
			// Unsubscribing stops the countdown's ticks from updating the time label while the
			// button is ready.
			this.endOfDayCountDown.RemoveOnTickListener( this.SetupTextLabel );
			this.button.interactable = true;
		}

		public void SetAsGifted()
		{
			this.contentAsActive.gameObject.SetActive( false );
			this.contentAsInactive.gameObject.SetActive( true );
			this.endOfDayCountDown.AddOnTickListener( this.SetupTextLabel );
			this.button.interactable = false;
			Debug.LogWarning( this.button.name );
		}

		private void SetupTextLabel( System.TimeSpan obj )
		{
			this.timeText.text = obj.ToUnits(-1, RingsMiscExtensions.TIME_UNIT.SECOND ,  RingsMiscExtensions.TIME_UNIT.DAY , true );
		}
	}
}
