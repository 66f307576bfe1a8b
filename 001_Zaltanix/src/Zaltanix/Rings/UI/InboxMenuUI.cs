/*
 * Drives the inbox menu. It lists the unexpired messages from CoreInBoxSystem in pooled widgets,
 * shows the selected message's text and action buttons in a side panel, and sends claim, delete,
 * accept-friend or decline-friend requests. Every server callback for these requests goes to
 * DoRefresh, which waits until each running claim animation has reported back through
 * FinishClaimAnimation, then rebuilds the list and restarts countdowns. The selected message is
 * tracked as an id that the deselect coroutine and the action handlers share. Seen state is kept
 * per message id in PlayerPrefs: it is written when a message is selected and removed when the
 * message is claimed or deleted.
 */
namespace Zaltanix.Rings.UI
{
    using System.Collections;
    using System.Collections.Generic;
    using zaltanix.corebase;
    using zaltanix.coreserver.calls.inbox;
    using zaltanix.coreserver.controllers;
    using zaltanix.rings.chat;
    using Zaltanix.Core.Game.AssetsProviders;
    using Zaltanix.Core.Game.Base.Events;
    using Zaltanix.Core.Game.Base.Model.Inbox;
    using Zaltanix.Core.Game.Base.Systems;
    using global::Assets.Zaltanix.Kongregate.Analytics.Collectors;
    using System;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;
    using TMPro;

    public class InboxMenuUI : BaseMenuUI
    {
        /// <summary>
        /// Widget pool. Widgets are reused in order and grown from messagePrefab when there are
        /// more messages than widgets; surplus widgets are deactivated, not destroyed.
        /// </summary>
        [SerializeField] List<InboxItemWidget> messageWidgets = new List<InboxItemWidget>();
        /// <summary>
        /// These objects are moved to the end of the sibling order after every rebuild, so they
        /// stay below the message widgets in the layout.
        /// </summary>
        [SerializeField] List<GameObject> emptyChildrend = new List<GameObject>();
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private Text descriptionText;
        [SerializeField] private InboxItemWidget messagePrefab;
        [SerializeField] private VerticalLayoutGroup messagesGrid;
        [SerializeField] private Button claimButton;
        [SerializeField] private Button acceptButton;
        [SerializeField] private Button declineButton;
        [SerializeField] private TextMeshProUGUI claimButtonText;
        [SerializeField] private TextMeshProUGUI inBoxEmptyText;

        [SerializeField] private CanvasGroup rightPanel;

        /// <summary>
        /// Prefix of the PlayerPrefs key. The full key is prefix plus message id, with the id as
        /// the value, e.g. id "abc" is stored under "MESSAGE_SEEN_KEY_abc". A non-empty value means
        /// the message has been seen.
        /// </summary>
        private const string MESSAGE_SEEN = "MESSAGE_SEEN_KEY_";

        /// <summary>
        /// Empty string means no message is selected.
        /// </summary>
        private string messageSelected = string.Empty;

        [Inject] private CoreInBoxSystem coreInBoxSystem;
        [Inject] private IAssetProvider assetProvider;
        [Inject] private BuildingConstructorManager buildingManager;
        [Inject] protected ServerTimeController _serverTime;
        [Inject] private FriendsSystem friendSystem;

        [Inject] private PrivateChatController privateChatController;

        [Inject] public EconomyTransactionsCollector economyTransactionsCollector;

        [Inject] public KongregateRingsController kongregateController;

        /// <summary>
        /// Ids whose widgets reported expiry since the last rebuild; the list is reset on every
        /// rebuild. Selecting one of these ids shows its buttons disabled.
        /// </summary>
        private List<string> expiredMessages = new List<string>();

        /// <summary>
        /// Maps each shown message id to its widget, so ClaimMessage can animate the right widget.
        /// Ids must be unique per rebuild, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        private Dictionary<string, InboxItemWidget> usedWidgets = new Dictionary<string, InboxItemWidget>();

        /// <summary>
        /// Local X positions of the scroll rect: -600 while a message is selected and the side
        /// panel is visible, -330 when nothing is selected.
        /// </summary>
        private int leftValue = -600;
        private int rightValue = -330;

        /// <summary>
        /// Number of claim animations still running. ClaimMessage increments it and
        /// FinishClaimAnimation decrements it. WaitForClaimAnimation holds the rebuild until it
        /// reaches zero, so widgets are not reassigned mid-animation.
        /// </summary>
        int doingClaimAnimation = 0;

        public override void Initialize()
        {
            base.Initialize();
            RefreshInboxToClaim(true);
            // Resets the counter on each initialization, so a count left over from an earlier
            // opening cannot block later refreshes.
            doingClaimAnimation = 0;
            // -1 means the refresh time was never stamped, so only the first initialization sets
            // it here.
            if(GameMenuUI.lastInBoxRefresh == -1)
            {
                GameMenuUI.lastInBoxRefresh = Time.time;
            }
        }

        protected override void InitializeAfterEnable()
        {
            base.InitializeAfterEnable();
            // Restarts the widget countdowns against the current server time each time the menu is
            // enabled.
            RefreshTimeleft();
        }

        /// <summary>
        /// Only active widgets get a countdown; inactive pooled widgets are skipped.
        /// </summary>
        private void RefreshTimeleft()
        {
            var timestamp = _serverTime.GetServerTimestamp();
            for (int i = 0; i < messageWidgets.Count; i++)
            {
                if (messageWidgets[i].gameObject.activeSelf)
                    messageWidgets[i].InitCountDown(timestamp);
            }         
        }

        /// <summary>
        /// Clears selection and expiry state, hides the side panel, then fills widgets in the order
        /// of GetSortedMessagesIds. Only messages that exist and have time left are shown.
        /// </summary>
        private void RefreshInboxToClaim(bool reposition = true)
        {
            usedWidgets = new Dictionary<string, InboxItemWidget>();
            descriptionText.text = string.Empty;
            messageSelected = string.Empty;
            expiredMessages = new List<string>();
            claimButton.interactable = false;

            rightPanel.DOFade(0, 0.15f);
            scrollRect.GetComponent<RectTransform>().DOLocalMoveX(rightValue, 0.15f).SetEase(Ease.OutQuad);

            List<string> sortedMessagesIds = coreInBoxSystem.GetSortedMessagesIds();
            int messagesToShow = 0;
            for (int i = 0; i < sortedMessagesIds.Count; i++)
            {
                Message message = coreInBoxSystem.GetMessage(sortedMessagesIds[i]);
                // Remaining seconds are expiration minus server time. For example, expiration 1000
                // at server time 940 gives 60 and the message is shown; at 1000 or later it gives
                // 0 or less and the message is skipped. A missing message gets 0, so it is skipped
                // too.
                int timeLeft = message != null ? message.expiration - _serverTime.GetServerTimestamp() : 0;

                if (message != null && timeLeft > 0)
                {
                    InboxItemWidget widget;
                    // The next pooled widget is used when one exists; otherwise a new one is
                    // instantiated under the grid and added to the pool.
                    if (messageWidgets.Count > messagesToShow)
                    {
                        widget = messageWidgets[messagesToShow];
                        widget.gameObject.SetActive(true);
                    }
                    else
                    {
                        widget = Instantiate(messagePrefab, messagesGrid.transform);
                        messageWidgets.Add(widget);
                    }
                    // The new flag comes from the PlayerPrefs seen key. The three callbacks link
                    // the widget back to selection, deselection and expiry here.
                    widget.Initialize(
                        new InboxItemWidgetData(
                            assetProvider, 
                            message, 
                            NewMessage(message.id), 
                            OnMessageSelected, 
                            OnMessageDeselected, OnMessageExpired));
                    messagesToShow++;
                    usedWidgets.Add(message.id, widget);
                }
            }
            // Hides the pool's leftovers. For example, with 5 pooled widgets and 3 messages shown,
            // indices 3 and 4 are deactivated.
            for (int i = messagesToShow; i < messageWidgets.Count; i++)
            {
                messageWidgets[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < emptyChildrend.Count; i++)
            {
                emptyChildrend[i].GetComponent<RectTransform>().SetAsLastSibling();
            }

            if (reposition)
            {
                // 1 scrolls the list to its top.
                scrollRect.verticalNormalizedPosition = 1;
            }

            // The empty-inbox text appears only when no message passed the filter above.
            if(messagesToShow > 0)
            {
                inBoxEmptyText.text = string.Empty;
                inBoxEmptyText.gameObject.SetActive(false);
            }
            else
            {
                inBoxEmptyText.text = LanguageWrapper.Get("BU_INBOX_EMPTY_TEXT", LanguageSheetType.BUILDER);
                inBoxEmptyText.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Ignores a repeat selection of the current message and ids that CoreInBoxSystem no longer
        /// knows.
        /// </summary>
        private void OnMessageSelected(string messageId)
        {
            if (messageId == messageSelected) {
                return;
            }

            Message message = coreInBoxSystem.GetMessage(messageId);
            if (message == null) {
                return;
            }

            // For these three types the body is a format string, and the sender fills its {0}
            // placeholder.
            if (message.GetType() == Message.MessageType.Friend ||
                message.GetType() == Message.MessageType.ClaimRequest ||
                message.GetType() == Message.MessageType.ClaimRequestOk)
            {
                descriptionText.text = string.Format(message.body.text.GetText(), message.from);
            }
            else
            {
                descriptionText.text = message.body.text.GetText();
            }
            

            messageSelected = messageId;

            SaveMessageOpened(messageId);

            // Friend messages get Accept and Decline; every other type gets the single claim
            // button.
            if (message.GetType() == Message.MessageType.Friend)
            {
                claimButton.gameObject.SetActive(false);
                acceptButton.gameObject.SetActive(true);
                declineButton.gameObject.SetActive(true);
                // For expired messages the buttons stay visible but disabled.
                if (expiredMessages.Contains(messageId))
                {
                    acceptButton.interactable = false;
                    declineButton.interactable = false;
                }
                else
                {
                    acceptButton.interactable = true;
                    declineButton.interactable = true;
                }
            }
            else
            {
                acceptButton.gameObject.SetActive(false);
                declineButton.gameObject.SetActive(false);
                claimButton.gameObject.SetActive(true);
                if (expiredMessages.Contains(messageId))
                {
                    claimButton.interactable = false;
                }
                else
                {
                    claimButton.interactable = true;
                }

                // These are the same three types that ClaimMessage sends to Claim. The other types
                // get the delete label and go to Delete.
                if (message.GetType() == Message.MessageType.Claimable ||
                message.GetType() == Message.MessageType.ClaimRequest ||
                message.GetType() == Message.MessageType.Announcement)
                {
                    claimButtonText.text = LanguageWrapper.Get("BU_INBOX_MENU_CLAIM_BUTTON", LanguageSheetType.BUILDER);
                }
                else
                {
                    claimButtonText.text = LanguageWrapper.Get("BU_INBOX_MENU_DELETE_BUTTON", LanguageSheetType.BUILDER);
                }                
            }

            // Shows the panel and slides the list left to make room for it.
            rightPanel.DOFade(1, 0.15f);
            scrollRect.GetComponent<RectTransform>().DOLocalMoveX(leftValue, 0.15f).SetEase(Ease.OutQuad);
        }

        private void OnMessageDeselected(string messageId)
        {
            StartCoroutine(WaitAndDeselect(messageId));
        }

        /// <summary>
        /// Waits three end-of-frames plus 0.1 s, then clears only if the same id is still selected.
        /// A selection made during the wait changes messageSelected, so the panel stays open for
        /// it.
        /// </summary>
        private IEnumerator WaitAndDeselect(string messageId)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForSeconds(0.1f);
            if (messageSelected == messageId)
            {
                descriptionText.text = string.Empty;
                messageSelected = string.Empty;
                claimButton.interactable = false;

                rightPanel.DOFade(0, 0.15f);
                scrollRect.GetComponent<RectTransform>().DOLocalMoveX(rightValue, 0.15f).SetEase(Ease.OutQuad);
            }
        }

        /// <summary>
        /// Disables the claim button at once if this message is selected, and records the id so
        /// that a later selection shows its buttons disabled.
        /// </summary>
        private void OnMessageExpired(string messageId)
        {
            if (messageSelected == messageId)
            {
                claimButton.interactable = false;
            }
            expiredMessages.Add(messageId);
        }

        /// <summary>
        /// Does nothing without a selection. The seen key is deleted before the request, and the
        /// type chooses Claim or Delete to match the button label. The widget's claim animation
        /// then runs, and the refresh from the server callback waits for it to finish.
        /// </summary>
        public void ClaimMessage()
        {
            if (!string.IsNullOrEmpty(messageSelected))
            {
                Message msg = coreInBoxSystem.GetMessage(messageSelected);
                PlayerPrefs.DeleteKey(MESSAGE_SEEN + messageSelected);
                if (msg.GetType() == Message.MessageType.Claimable ||
                    msg.GetType() == Message.MessageType.ClaimRequest ||
                    msg.GetType() == Message.MessageType.Announcement)
                {
                    coreInBoxSystem.Claim(
                        messageSelected,
                        OnClaimOk,
                        OnClaimError);
                }
                else
                {
                    coreInBoxSystem.Delete(
                        messageSelected,
                        OnDeleteOk,
                        OnDeleteError);
                }

                ++doingClaimAnimation;
                usedWidgets[messageSelected].ClaimAnimation(FinishClaimAnimation);
                GameMenuUI.lastInBoxRefresh = Time.time;
            }
        }

        /// <summary>
        /// Acts only on Friend messages. The friends refresh for the sender is sent right after the
        /// request, without waiting for its result.
        /// </summary>
        public void AcceptMessage()
        {
            Message msg = coreInBoxSystem.GetMessage(messageSelected);
            if (msg.GetType() == Message.MessageType.Friend)
            {
                friendSystem.AcceptFriend(
                    msg.from,
                    messageSelected,
                    OnAcceptFriendOK,
                    OnAcceptFriendError);
                GameMenuUI.lastInBoxRefresh = Time.time;
                privateChatController.SendRefreshFriends(msg.from);
            }
        }

        public void DeclineMessage()
        {
            Message msg = coreInBoxSystem.GetMessage(messageSelected);
            if (msg.GetType() == Message.MessageType.Friend)
            {
                friendSystem.CancelFriend(
                    msg.from,
                    messageSelected,
                    OnDeclineFriendOK,
                    OnDeclineFriendError);
            }
            // Stamped whatever the message type, unlike the type-guarded call above.
            GameMenuUI.lastInBoxRefresh = Time.time;
        }

        /// <summary>
        /// Builds an analytics record from the claimed prizes; prizes with an empty json are
        /// skipped. For example, prizes gold 100, gems 5 and gold 50 give 150 gold, 5 diamonds and
        /// the string "100 gold,5 gems,50 gold,". The event is sent only when CollectEconomy
        /// returns a dictionary.
        /// </summary>
        private void OnClaimOk(CallInBoxClaim claimCall)
        {
            var digestList = new List<EconomyTransactionsCollector.resourceDigest>();
            var currenttGold = 0;
            var currenttDiamonds = 0;
            var prices_str = string.Empty;

            if (claimCall.prizes != null)
            {
                for (int i = 0; i < claimCall.prizes.Count; i++)
                {
                    if (!string.IsNullOrEmpty(claimCall.prizes[i].json))
                    {
                        EconomyTransactionsCollector.resourceDigest transition = economyTransactionsCollector.GetResourceDigest(claimCall.prizes[i].json, claimCall.prizes[i].json, claimCall.prizes[i].value);
                        digestList.Add(transition);
                        if (claimCall.prizes[i].json == "gold") currenttGold += claimCall.prizes[i].value;
                        if (claimCall.prizes[i].json == "gems") currenttDiamonds += claimCall.prizes[i].value;
                        prices_str += claimCall.prizes[i].value + " " + claimCall.prizes[i].json + ",";
                    }
                }
            }

            Dictionary<string, object> dictEconomy = economyTransactionsCollector.CollectEconomy("Claim Inbox", prices_str, currenttDiamonds, currenttGold, economyTransactionsCollector.GetDigestList(digestList), "Claim Inbox Menssage");

            if (dictEconomy != null)
            {
                kongregateController.API.Analytics.AddEvent("economy_transactions", dictEconomy);
            }

            DoRefresh();
        }

        private void OnClaimError(CallInBoxClaim claimCall)
        {
            // Failures also rebuild the list, so the view matches the server state.
            DoRefresh();
            Debug.LogError("#InBoxMenu# Error with claimRequest. ErrorCode: " + claimCall.errorCode);
        }

        private void OnDeleteOk(CallInBoxDelete claimCall)
        {
            DoRefresh();
        }

        private void OnDeleteError(CallInBoxDelete claimCall)
        {
            DoRefresh();
            Debug.LogError("#InBoxMenu# Error with claimRequest. ErrorCode: " + claimCall.errorCode);
        }

        private void OnAcceptFriendOK()
        {
            DoRefresh();
            // Accepting a friend also reinitializes the boss islands.
            buildingManager.bossIslandManager.InitializeBosses();
        }

        private void OnAcceptFriendError(int errorCode)
        {
            DoRefresh();
            string title = LanguageWrapper.Get("ME_ADD_FRIEND_ERROR_TITLE", LanguageSheetType.MESSAGES);
            // The content key ends in the error code, e.g. code 3 gives "ME_ADD_FRIEND_ERROR_3".
            string content = LanguageWrapper.Get("ME_ADD_FRIEND_ERROR_" + errorCode, LanguageSheetType.MESSAGES);
            MenuProvider.EnablePopup(title, content, null, null);
        }

        private void OnDeclineFriendOK()
        {
            DoRefresh();
        }

        private void OnDeclineFriendError(int errorCode)
        {
            DoRefresh();
            Debug.LogError("#InBoxMenu# Error with declineFriend Request. ErrorCode: " + errorCode);
        }

        public void RefreshInbox()
        {
            // The lambda forwards the completed call to the private overload. No error callback is
            // passed.
            coreInBoxSystem.Refresh(
                callId => RefreshInbox(callId), null);
            GameMenuUI.lastInBoxRefresh = Time.time;
        }

        private void RefreshInbox(CallInBoxRefresh call)
        {
            DoRefresh();
        }

        /// <summary>
        /// Coroutines cannot be started on an inactive object, so refreshes that arrive while the
        /// menu is hidden are dropped here.
        /// </summary>
        private void DoRefresh()
        {
            if(gameObject.activeInHierarchy)
                StartCoroutine(WaitForClaimAnimation());
        }

        /// <summary>
        /// Polls once per frame until no claim animation is running, then rebuilds the list and
        /// restarts the countdowns.
        /// </summary>
        IEnumerator WaitForClaimAnimation()
        {
            while(doingClaimAnimation > 0)
            {
                yield return new WaitForEndOfFrame();
            }
            RefreshInboxToClaim(true);
            RefreshTimeleft();
        }

        private void FinishClaimAnimation()
        {
            --doingClaimAnimation;
        }

        #region MenuBlocker
        protected override void BlockingMenu() { }
        protected override void UnBlockingMenu() { }
        #endregion MenuBlocker

        #region Save
        /// <summary>
        /// Writes the seen key only when it is absent; the stored value is the message id.
        /// </summary>
        private void SaveMessageOpened(string messageId = "")
        {
            if(PlayerPrefs.GetString(MESSAGE_SEEN + messageId, string.Empty) == string.Empty)
            {
                PlayerPrefs.SetString(MESSAGE_SEEN + messageId, messageId);
            }
        }

        /// <summary>
        /// True when no seen key exists for this id.
        /// </summary>
        private bool NewMessage(string messageId)
        {
            if(PlayerPrefs.GetString(MESSAGE_SEEN + messageId, string.Empty) != string.Empty)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Counts the ids that have no seen key. For example, ["a","b"] with only "a" seen returns
        /// 1.
        /// </summary>
        public static int GetNewMessagesAmount(List<string> messageList)
        {
            int newMessages = 0;
            for (int i = 0; i < messageList.Count; i++)
            {
                if (PlayerPrefs.GetString(MESSAGE_SEEN + messageList[i], string.Empty) == string.Empty)
                {
                    newMessages++;
                }
            }
            return newMessages;
        }


        #endregion Save
    }
}
