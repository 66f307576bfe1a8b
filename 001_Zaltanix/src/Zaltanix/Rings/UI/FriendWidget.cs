/*
 * Draws one row of a friends list from FriendWidgetData: nick, level, avatar, an optional
 * send-gift button and a colored last-connection line. Initialize clears the delete selection and
 * the fade left by earlier use, then Refresh fills the row. Button handlers pass the widget
 * itself, or the nick for invites, to callbacks held in the data, so the list owner decides what
 * selecting, deleting, inviting and gifting do, and the widget only toggles its own delete marker.
 */
using System;
using zaltanix.coreserver.friends;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
	public class FriendWidget : BaseWidget
	{
		[SerializeField]
		Text nickLabel;
		[SerializeField]
		TextMeshProUGUI levelLabel;
		[SerializeField]
		Image image;
		[SerializeField]
		GameObject deleteButton;
		[SerializeField]
		GameObject deleteSelected;
		[SerializeField]
		CanvasGroup canvasGroup;
		[SerializeField]
		TextMeshProUGUI lastConnection;
		[SerializeField]
		Color connectionGreen;
		[SerializeField]
		Color connectionYellow;
		[SerializeField]
		Color connectionRed;
        [SerializeField]
        SendGiftButtonController sendGiftButton;

        [SerializeField]
        CountDown countDown;

        bool selectedToDelete;
	
		private FriendWidgetData data
		{
			get{ return (FriendWidgetData)baseData; } 
			set{ baseData = value; }
		}

		public override void Initialize (BaseWidgetData _data)
		{
			base.Initialize (_data);
			selectedToDelete = false;
			ActivateDeleteButton (false);
            // Undoes an earlier FadeOut, which leaves alpha at 0.
            canvasGroup.alpha = 1f;
            // The countdown from the data replaces whatever the serialized field held and is
            // handed to the gift button on Refresh.
            countDown = data.countDown;
			Refresh ();
		}

		public override void Refresh ()
		{
			nickLabel.text = data.nick;
			// The stored level is shown plus one, so level 0 displays as "1".
			levelLabel.text = (data.level+1).ToString();
			image.sprite = data.icon;
            if(sendGiftButton != null)
            {
                sendGiftButton.Init(data.friend,countDown,data.staticModel,data.assetProvider);
                // The gifted state is read from the friend object on each Refresh.
                if(data.friend.todayGifted)
                {
                    sendGiftButton.SetAsGifted();
                } else
                {
                    sendGiftButton.SetAsReadyToSendGift();
                }
            }
			SetLastConnection ();
		}

		void SetLastConnection ()
		{
			
			// Any chat status except OFFLINE counts as connected.
			if (data.statusChat != zaltanix.chat.PhotonChatController.statusChat.OFFLINE)
			{
				lastConnection.color = connectionGreen;
				lastConnection.text = LanguageWrapper.Get("BU_FRIEND_CONNECTED", LanguageSheetType.BUILDER);
			} else
			{
				// The gap is server time minus last connection, read as seconds. More than 7 whole
				// days turns the text red, and anything shorter turns it yellow.
				int lastConn = data.serverTimeStamp - data.lastConnection;

				TimeSpan span = System.TimeSpan.FromSeconds(lastConn);

				if ((int)span.TotalDays > 7)
				{
					lastConnection.color = connectionRed;
				} else
				{
					lastConnection.color = connectionYellow;
				}

                string stringLastConn = string.Empty;

                // Only the largest nonzero unit is shown, with a leading space: 90000 seconds is 1
                // day and 1 hour and gives " 1d", and 5400 gives " 1h". A zero gap leaves the
                // suffix empty.
                if ((int)span.TotalDays > 0)
                {
                    stringLastConn = " " + (int)span.TotalDays + "d";
                }
                else
                if (span.Hours > 0)
                {
                    stringLastConn = " " + span.Hours + "h";
                } else
                {
					if (span.Minutes > 0)
					{
						stringLastConn = " " + span.Minutes + "m";
					} else
					{
						if (span.Seconds > 0)
						{
							stringLastConn = " " + span.Seconds + "s";
						}
					}
				}

				// The suffix is inserted into the localized template through string.Format.
				lastConnection.text = string.Format(LanguageWrapper.Get("BU_FRIEND_LAST_CONNECTION", LanguageSheetType.BUILDER), stringLastConn);
			}

		}

		public void SetAsConnected ()
		{
			lastConnection.color = connectionGreen;
			lastConnection.text = LanguageWrapper.Get("BU_FRIEND_CONNECTED", LanguageSheetType.BUILDER);
		}

		public void ActivateDeleteButton (bool active)
		{
			// Does nothing unless both objects are assigned. The selected marker is hidden either
			// way, but selectedToDelete itself is reset only by Initialize.
			if (deleteButton != null && deleteSelected != null)
			{
				deleteButton.SetActive (active);
				deleteSelected.SetActive (false);
			}
		}

        public void OnSendGiftClicked ()
		{
            if (data.OnSendGift != null)
			{
                data.OnSendGift (this);
			}
		}

		public void OnDeleteSelected ()
		{
			if (deleteSelected == null)
			{
				return;
			}
			// The callback for the current state runs before the flag flips, so the first tap
			// reports a selection and the next one a deselection.
			if (selectedToDelete)
			{
				if (data.OnDeleteDeselected != null)
				{
					data.OnDeleteDeselected (this);
				}
				deleteSelected.SetActive (false);
			} else
			{
				if (data.OnDeleteSelected != null)
				{
					data.OnDeleteSelected (this);
				}
				deleteSelected.SetActive (true);
			}
			selectedToDelete = !selectedToDelete;
		}

		public void OnInviteClicked ()
		{
			if (data.OnAddFriendClicked != null)
			{
				data.OnAddFriendClicked (data.nick);
			}
		}

		public string GetNick ()
		{
			// Returns an empty string while the widget has no data.
			if (data != null)
			{
				return data.nick;
			}
			return string.Empty;
		}

		public void FadeOut ()
		{
			// Fades the row to transparent over 0.15 seconds with DOTween, and Initialize restores
			// full alpha.
			canvasGroup.DOFade (0f, 0.15f);
		}

		protected override void BlockingWidget ()
		{
		}

		protected override void UnBlockingWidget ()
		{
		}

        internal void SetAsGifted()
        {
            sendGiftButton.SetAsGifted();
            // Also disables the Button component on the gift button so it can't be clicked again.
            sendGiftButton.GetComponent<Button>().interactable = false;
        }
    }
}
