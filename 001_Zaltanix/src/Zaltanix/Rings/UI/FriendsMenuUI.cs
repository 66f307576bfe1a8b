/*
 * Drives the friends menu with two tabs: an invite tab listing suggested players and a manage tab
 * listing current friends, both built from the local player's dynamic model into widget pools that
 * are reused and grown on demand. Invites and deletions go through FriendsSystem with success and
 * failure callbacks that either refresh the lists or show a localized popup. Nicks invited within
 * 1800 of the server timestamp are hidden from suggestions, and that record is kept in PlayerPrefs
 * so it survives restarts. Deletion runs in steps: DeleteFriends enters selection mode, widgets
 * report their toggles, ConfirmDeleteFriends asks for confirmation, then a staggered fade-out runs
 * alongside the server call and the list is rebuilt once the fade ends. Friend presence comes from
 * the chat controller's status event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Zenject;
using Zaltanix.Rings.Base;
using zaltanix;
using zaltanix.corebase;
using zaltanix.coreserver.friends;
using zaltanix.chat;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.coreserver.controllers;
using DG.Tweening;
using zaltanix.rings.chat;

namespace Zaltanix.Rings.UI
{
    /// <summary>
    /// Initialize can run more than once, so each one-time setup in it is guarded by a null or flag
    /// check.
    /// </summary>
    public class FriendsMenuUI : BaseMenuUI
    {
        #region Injects
        [Inject] private FriendsSystem friendsSystem;
        [Inject(Id = "localplayer")] private IGameDynamicModel _iGameDynamicModel;
        [Inject] private IGameStaticModel _gameStaticModel;
        [Inject] private IChatController _chat;
        #endregion

        #region Public Variables
        /// <summary>
        /// Typed view of the injected dynamic model, cast in Initialize; the refreshes read friends
        /// and suggested_friends from it.
        /// </summary>
        private RingsGameDynamicModel gameDynamicModel;
        [Inject] public IAssetProvider assetProvider;
        [Inject] public ServerTimeController timeController;
        [Inject] private PrivateChatController privateChatController;
        #endregion

        #region Editor Variables
        [SerializeField] private TMP_InputField inputField;
        [SerializeField] private GameObject inviteFriends;
        [SerializeField] private GameObject inviteFriendsScrollBar;
        [SerializeField] private GameObject manageFriends;
        [SerializeField] private GameObject manageFriendsScrollBar;
        [SerializeField] private FriendWidget friendPrefab;
        [SerializeField] private FriendWidget suggestedFriendPrefab;
        [SerializeField] private GameObject friendsContainer;
        [SerializeField] private GameObject suggestedFriendsContainer;
        [SerializeField] private GameObject deleteButton;
        [SerializeField] private GameObject confirmDeleteButton;
        [SerializeField] private GameObject cancelDeleteButton;
        [SerializeField] private TextMeshProUGUI noFriendsText;
        [SerializeField] private TextMeshProUGUI friendsAmountText;
        #endregion

        #region Private Variables
        /// <summary>
        /// Concrete chat controller cast from the injected IChatController; it supplies each
        /// friend's status and the status-change event.
        /// </summary>
        private PhotonChatController chat;
        /// <summary>
        /// Set after the first subscription so repeated Initialize calls add the handler only once,
        /// and read by OnDestroy to decide whether to unsubscribe.
        /// </summary>
        private bool subscribedToFriends = false;
        /// <summary>
        /// Countdown to the end of the current UTC day; the same instance goes into every widget's
        /// data.
        /// </summary>
        [SerializeField]
        private CountDown countDown;

        /// <summary>
        /// Widget pools: entries are hidden, then reused in order and extended with new instances
        /// when there are more entries than widgets; nothing here destroys them.
        /// </summary>
        [SerializeField]
        private List<FriendWidget> friendsList = new List<FriendWidget>();
        [SerializeField]
        private List<FriendWidget> suggestedFriendsList = new List<FriendWidget>();
        /// <summary>
        /// Widgets ticked in delete mode; replaced with a fresh list when delete mode starts or is
        /// cancelled and when the invite tab opens.
        /// </summary>
        private List<FriendWidget> friendsToDelete = new List<FriendWidget>();
        /// <summary>
        /// Placeholder rows moved to the end of their container after each refresh so they follow
        /// the real entries.
        /// </summary>
        [SerializeField]
        private List<RectTransform> emptyFriends = new List<RectTransform>();
        [SerializeField]
        private List<RectTransform> suggestedEmptyFriends = new List<RectTransform>();
        /// <summary>
        /// Remembers the last open tab; it starts true, so the first Initialize opens the invite
        /// tab.
        /// </summary>
        private bool inviteTab = true;
        /// <summary>
        /// True while DoDeleteAnimation is fading widgets; WaitToRefresh polls it so the rebuild
        /// waits for the fade.
        /// </summary>
        private bool doingDeleteAnimation;

        /// <summary>
        /// Nick to server timestamp of the last invite, used for lookups by CheckRecentlyInvited.
        /// </summary>
        private Dictionary<string, float> recentlyInvitedFriends = new Dictionary<string, float>();
        /// <summary>
        /// The same data in stored form, one nick%%%%%timestamp string per nick, written whole to
        /// PlayerPrefs on every invite.
        /// </summary>
        private List<string> recentlyInvitedFriendsList;

        /// <summary>
        /// Nicks that get a refresh message over private chat once a deletion succeeds.
        /// </summary>
        private List<string> friendsToRefresh = new List<string>();
        #endregion

        #region Unity
        /// <summary>
        /// Order matters: the invite record is loaded and the model cast before the tab handler,
        /// because the refresh it triggers reads both. Chat is cast afterwards; the first call
        /// opens the invite tab, whose refresh does not use chat, while RefreshFriends needs it on
        /// later manage-tab opens.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            InitializeRecentlyInvitedFriends();
            if (gameDynamicModel == null)
            {
                gameDynamicModel = (RingsGameDynamicModel)_iGameDynamicModel;
            }
            doingDeleteAnimation = false;
            if (inviteTab)
            {
                OnInviteTabClicked();
            }
            else
            {
                OnManageTabClicked();
            }
            if (chat == null)
            {
                chat = (PhotonChatController)_chat;
            }
            if (!subscribedToFriends)
            {
                chat.OnStatusFriendChanged += OnStatusFriendChanged;
                subscribedToFriends = true;
            }
        }

        /// <summary>
        /// Unsubscribes only if Initialize subscribed, since chat is assigned there.
        /// </summary>
        private void OnDestroy()
        {
            if (subscribedToFriends)
            {
                chat.OnStatusFriendChanged -= OnStatusFriendChanged;
            }
        }

        /// <summary>
        /// The countdown is rebuilt on each enable so it shows the time left at the moment the menu
        /// appears.
        /// </summary>
        protected override void InitializeAfterEnable()
        {
            SetupCountDown();
        }
        #endregion

        #region OnClick Functions
        /// <summary>
        /// Counts down to the last tick of the current UTC day. Example: at 18:30:00 UTC dayEnd is
        /// 23:59:59.9999999 that day, so timeLeft is just under 5 h 30 min. Stop comes before Init
        /// so a countdown left from an earlier opening is halted before being reinitialized.
        /// </summary>
        private void SetupCountDown()
        {
            DateTime midnight = DateTime.UtcNow.Date;
            var dayEnd = midnight.AddDays(1).AddTicks(-1);
            System.TimeSpan timeLeft = dayEnd.Subtract(DateTime.UtcNow);

            countDown.Stop();
            countDown.Init(timeLeft, null, null);
            countDown.StartCountDown();
        }
        /// <summary>
        /// Switches to the invite tab: all delete-mode buttons are hidden and any pending selection
        /// is dropped, then suggestions and the counter are rebuilt.
        /// </summary>
        public void OnInviteTabClicked()
        {
            inviteTab = true;
            friendsToDelete = new List<FriendWidget>();
            inviteFriends.SetActive(true);
            inviteFriendsScrollBar.SetActive(true);
            manageFriends.SetActive(false);
            manageFriendsScrollBar.SetActive(false);
            deleteButton.SetActive(false);
            confirmDeleteButton.SetActive(false);
            cancelDeleteButton.SetActive(false);
            RefreshSuggestedFriends();
            RefreshFriendsAmount();
        }

        /// <summary>
        /// The delete button and the empty-state text exclude each other: delete shows only when
        /// the model holds at least one friend, otherwise the no-friends text shows.
        /// </summary>
        public void OnManageTabClicked()
        {
            inviteTab = false;
            inviteFriends.SetActive(false);
            inviteFriendsScrollBar.SetActive(false);
            manageFriends.SetActive(true);
            manageFriendsScrollBar.SetActive(true);
            if (gameDynamicModel.friends != null && gameDynamicModel.friends.friends != null && gameDynamicModel.friends.friends.Count > 0)
            {
                deleteButton.SetActive(true);
                noFriendsText.gameObject.SetActive(false);
            }
            else
            {
                deleteButton.SetActive(false);
                noFriendsText.gameObject.SetActive(true);
            }
            confirmDeleteButton.SetActive(false);
            cancelDeleteButton.SetActive(false);
            RefreshFriends();
            RefreshFriendsAmount();
        }

        /// <summary>
        /// Rebuilds the list from the model's friends keys. index is 1-based, so index - 1 picks
        /// the pool slot, and when it passes the pool size a new widget is instantiated first.
        /// Example: 3 pooled widgets and 5 friends create widgets 4 and 5 and show all five; 5
        /// pooled and 2 friends leave slots 3 to 5 hidden.
        /// </summary>
        private void RefreshFriends()
        {
            for (int i = 0; i < friendsList.Count; i++)
            {
                friendsList[i].gameObject.SetActive(false);
            }
            int index = 1;
            if (gameDynamicModel.friends != null && gameDynamicModel.friends.friends != null)
            {
                foreach (string nick in gameDynamicModel.friends.friends.Keys)
                {
                    Friend friend = gameDynamicModel.friends.GetFriendByNick(nick);

                    if (index > friendsList.Count)
                    {
                        FriendWidget instantiate = Instantiate(friendPrefab, friendsContainer.transform);
                        friendsList.Add(instantiate);
                    }
                    FriendWidget friendWidget = friendsList[index - 1];
                    // Manage-list widgets get the live chat status plus the delete-toggle and gift
                    // callbacks; the add callback slot is null here.
                    friendWidget.Initialize(new FriendWidgetData(assetProvider, timeController.GetServerTimestamp(), friend, chat.GetFriendStatus(nick), AddFriendToDeleteList, RemoveFriendToDeleteList, null, OnSendGifClicked, countDown, _gameStaticModel));

                    friendWidget.gameObject.SetActive(true);
                    index++;
                }
            }

            for (int i = 0; i < emptyFriends.Count; i++)
            {
                emptyFriends[i].SetAsLastSibling();
            }

            RectTransform rectTransform = friendsContainer.GetComponent<RectTransform>();
            // Duration 0 makes the tween jump at once, resetting the container's anchored y to
            // -1800 after every rebuild.
            rectTransform.DOAnchorPos(new Vector2(rectTransform.position.x, -1800f), 0);
        }

        /// <summary>
        /// Only success changes the UI, marking the widget as gifted; a failure is just logged.
        /// </summary>
        private void OnSendGifClicked(FriendWidget widget)
        {
            friendsSystem.SendGift(widget.GetNick(), 
                () => 
                { widget.SetAsGifted(); },
                (errorCode) =>
                {
                    Debug.Log("fail send gift! errorCode: " + errorCode);
                });
        }

        /// <summary>
        /// Called by the add button with no argument, so the typed text is used, trimmed and
        /// upper-cased, and the field is cleared, and by suggested widgets with their nick. A blank
        /// nick is dropped. The nick is recorded as recently invited right away, before and
        /// regardless of the server's answer.
        /// </summary>
        public void AddFriend(string nick = "")
        {
            if (nick == string.Empty)
            {
                nick = inputField.text.Trim().ToUpper();
                inputField.text = string.Empty;
            }
            if (nick != string.Empty)
            {
                friendsSystem.InviteFriend(nick, OnInviteSuccess, OnInviteFailure);
                AddRecentlyInvited(nick);
            }
        }

        /// <summary>
        /// Rebuilds suggestions so the just-recorded nick drops out of them.
        /// </summary>
        private void OnInviteSuccess()
        {
            Debug.Log("#FriendsMenu# INVITE " + inputField.text + " SUCCESS");
            RefreshSuggestedFriends();
        }

        /// <summary>
        /// Refreshes suggestions, then picks the message: the two limit codes format their text
        /// with the configured maximum, and any other code selects a key built from its number,
        /// e.g. code 1503 reads ME_ADD_FRIEND_ERROR_1503.
        /// </summary>
        private void OnInviteFailure(int errorCode)
        {
            Debug.Log("FriendsMenu# INVITE " + inputField.text + " FAILURE " + errorCode);
            RefreshSuggestedFriends();
            string title = LanguageWrapper.Get("ME_ADD_FRIEND_ERROR_TITLE", LanguageSheetType.MESSAGES);
            string description = string.Empty;

            if(errorCode == ErrorCodes.FriendsMaxFriendsReached)
            {
                int max = ((RingsConfigurationStaticModel)_gameStaticModel.GetConfiguration()).max_friends_allowed;
                description = string.Format(LanguageWrapper.Get("ME_ADD_FRIEND_ERROR_1501", LanguageSheetType.MESSAGES), max);
            }else if(errorCode == ErrorCodes.FriendsTodayMaxFriendsReached)
            {
                int max = ((RingsConfigurationStaticModel)_gameStaticModel.GetConfiguration()).max_friends_per_day;
                description = string.Format(LanguageWrapper.Get("ME_ADD_FRIEND_ERROR_1507", LanguageSheetType.MESSAGES), max);
            }
            else
            {
                description = LanguageWrapper.Get("ME_ADD_FRIEND_ERROR_" + errorCode.ToString(), LanguageSheetType.MESSAGES);
            }
            
            MenuProvider.EnablePopup(title, description);
        }

        /// <summary>
        /// First step of deletion: swaps the delete button for confirm and cancel, clears the
        /// selection and shows the delete toggle on every pooled widget.
        /// </summary>
        public void DeleteFriends()
        {
            deleteButton.SetActive(false);
            confirmDeleteButton.SetActive(true);
            cancelDeleteButton.SetActive(true);
            friendsToDelete = new List<FriendWidget>();
            for (int i = 0; i < friendsList.Count; i++)
            {
                friendsList[i].ActivateDeleteButton(true);
            }
        }

        /// <summary>
        /// Widget callback for a ticked delete toggle; RemoveFriendToDeleteList undoes it and does
        /// nothing for a widget not in the list.
        /// </summary>
        private void AddFriendToDeleteList(FriendWidget widget)
        {
            friendsToDelete.Add(widget);
        }

        private void RemoveFriendToDeleteList(FriendWidget widget)
        {
            if (friendsToDelete.Contains(widget))
            {
                friendsToDelete.Remove(widget);
            }
        }

        /// <summary>
        /// Leaves delete mode without calling the server, hiding every toggle and dropping the
        /// selection.
        /// </summary>
        public void CancelDeleteFriends()
        {
            deleteButton.SetActive(true);
            confirmDeleteButton.SetActive(false);
            cancelDeleteButton.SetActive(false);
            friendsToDelete = new List<FriendWidget>();
            for (int i = 0; i < friendsList.Count; i++)
            {
                friendsList[i].ActivateDeleteButton(false);
            }
        }

        /// <summary>
        /// An empty selection returns early, which also keeps the Count - 1 index valid. The loop
        /// stops one short so the last nick is appended without a separator: A, B, C become "A, B,
        /// C". The same nicks go to friendsToRefresh for DeleteSuccess, and the delete itself waits
        /// for the popup's confirm callback.
        /// </summary>
        public void ConfirmDeleteFriends()
        {
            if (friendsToDelete.Count == 0)
            {
                return;
            }
            string ltitle = LanguageWrapper.Get("BU_DELETE_FRIENDS_TITLE", LanguageSheetType.BUILDER);
            friendsToRefresh = new List<string>();
            string nicks = string.Empty;
            for (int i = 0; i < friendsToDelete.Count - 1; i++)
            {
                nicks += friendsToDelete[i].GetNick() + ", ";
                friendsToRefresh.Add(friendsToDelete[i].GetNick());
            }
            nicks += friendsToDelete[friendsToDelete.Count - 1].GetNick();
            friendsToRefresh.Add(friendsToDelete[friendsToDelete.Count - 1].GetNick());

            string ldescription = string.Format(LanguageWrapper.Get("BU_DELETE_FRIENDS_DESCRIPTION", LanguageSheetType.BUILDER), nicks);
            MenuProvider.EnablePopup(ltitle, ldescription, OnDeleteConfirmClicked);
        }

        /// <summary>
        /// Starts the fade-out and the server call together; the coroutine holds this list
        /// instance, so a later reassignment of friendsToDelete does not change what it fades.
        /// </summary>
        private void OnDeleteConfirmClicked()
        {
            List<string> nicksToDelete = new List<string>();
            for (int i = 0; i < friendsToDelete.Count; i++)
            {
                nicksToDelete.Add(friendsToDelete[i].GetNick());
            }
            StartCoroutine(DoDeleteAnimation(friendsToDelete));
            friendsSystem.DeleteFriends(nicksToDelete.ToArray(), DeleteSuccess, DeleteFailure);
        }

        /// <summary>
        /// Fades widgets one after another 0.08 s apart, e.g. 4 widgets take about 0.32 s; the flag
        /// clears only after the last wait.
        /// </summary>
        private IEnumerator DoDeleteAnimation(List<FriendWidget> friendsWidgets)
        {
            doingDeleteAnimation = true;
            for (int i = 0; i < friendsWidgets.Count; i++)
            {
                friendsWidgets[i].FadeOut();
                yield return new WaitForSeconds(0.08f);
            }
            doingDeleteAnimation = false;
        }

        /// <summary>
        /// Polls every 0.05 s until the fade ends, then rebuilds the counter and the list from the
        /// model; both delete callbacks start it by name.
        /// </summary>
        private IEnumerator WaitToRefresh()
        {
            while(doingDeleteAnimation)
            {
                yield return new WaitForSeconds(0.05f);
            }
            RefreshFriendsAmount();
            RefreshFriends();
        }

        /// <summary>
        /// Restores the delete button, schedules the rebuild, sends a refresh message to each
        /// removed friend over private chat, then clears that list so the next deletion starts
        /// empty.
        /// </summary>
        private void DeleteSuccess()
        {
            deleteButton.SetActive(true);
            confirmDeleteButton.SetActive(false);
            cancelDeleteButton.SetActive(false);
            Debug.Log("FriendsMenu# DELETE FRIENDS SUCCESS");
            StartCoroutine("WaitToRefresh");
            for (int i = 0; i < friendsToRefresh.Count; i++)
            {
                privateChatController.SendRefreshFriends(friendsToRefresh[i]);
            }
            friendsToRefresh = new List<string>();
        }

        /// <summary>
        /// Restores the buttons, shows a localized popup chosen by error code, and still rebuilds
        /// the list from the model.
        /// </summary>
        private void DeleteFailure(int errorCode)
        {
            deleteButton.SetActive(true);
            confirmDeleteButton.SetActive(false);
            cancelDeleteButton.SetActive(false);
            Debug.Log("FriendsMenu# DELETE FRIENDS FAILURE " + errorCode);
            string title = LanguageWrapper.Get("ME_DELETE_FRIEND_ERROR_TITLE" + '\uFEFF', LanguageSheetType.MESSAGES);

            string description;
            description = LanguageWrapper.Get("ME_ADD_FRIEND_ERROR_" + errorCode.ToString(), LanguageSheetType.MESSAGES);
            MenuProvider.EnablePopup(title, description);
            StartCoroutine("WaitToRefresh");
        }

        /// <summary>
        /// Same pooling as RefreshFriends, but skips suggestions that are already friends or were
        /// invited recently; index advances only on shown entries, so skipped ones leave no gaps.
        /// Widgets get OFFLINE status and AddFriend as their action.
        /// </summary>
        private void RefreshSuggestedFriends()
        {
            for (int i = 0; i < suggestedFriendsList.Count; i++)
            {
                suggestedFriendsList[i].gameObject.SetActive(false);
            }
            int index = 1;
            if (gameDynamicModel.suggested_friends != null && gameDynamicModel.suggested_friends.friends != null)
            {
                foreach (Friend suggested in gameDynamicModel.suggested_friends.friends.Values)
                {
                    if (gameDynamicModel.friends.friends.ContainsKey(suggested.Nick))
                    {
                        continue; //means player is already a friend so shouldnt be suggested as one
                    }
                    if (CheckRecentlyInvited(suggested.Nick))
                    {
                        continue; //means player was recently invited so shouldnt be suggested as one
                    }

                    if (index > suggestedFriendsList.Count)
                    {
                        FriendWidget instantiate = Instantiate(suggestedFriendPrefab, suggestedFriendsContainer.transform);
                        suggestedFriendsList.Add(instantiate);
                    }
                    FriendWidget friendWidget = suggestedFriendsList[index - 1];
                    friendWidget.Initialize(new FriendWidgetData(assetProvider, timeController.GetServerTimestamp(), suggested, PhotonChatController.statusChat.OFFLINE, null, null, AddFriend, null, countDown, _gameStaticModel));

                    friendWidget.gameObject.SetActive(true);
                    index++;
                }
            }

            for (int i = 0; i < suggestedEmptyFriends.Count; i++)
            {
                suggestedEmptyFriends[i].SetAsLastSibling();
            }
        }

        /// <summary>
        /// A nick counts as recently invited while the current server timestamp is at most 30 * 60
        /// = 1800 above the stored one. Example: stored 1000 gives true up to 2800 and false from
        /// 2801. Expired entries stay in the dictionary.
        /// </summary>
        private bool CheckRecentlyInvited(string nick)
        {
            if (!recentlyInvitedFriends.ContainsKey(nick))
            {
                return false; //not contained --> not recently invited
            }
            long currentTimestamp = timeController.GetServerTimestamp();
            if (currentTimestamp > recentlyInvitedFriends[nick] + 30f * 60f)
            {
                return false; //not recently invited since is too old
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Keeps one entry per nick: a repeat invite updates the timestamp in the dictionary and in
        /// the list string found by the nick-plus-separator prefix, so AB does not match an
        /// ABC%%%%% entry. The whole list is then saved.
        /// </summary>
        private void AddRecentlyInvited(string nick)
        {
            if (recentlyInvitedFriends.ContainsKey(nick))
            {
                recentlyInvitedFriends[nick] = timeController.GetServerTimestamp();
                for (int i = 0; i < recentlyInvitedFriendsList.Count; i++)
                {
                    if (recentlyInvitedFriendsList[i].StartsWith(nick + "%%%%%", StringComparison.Ordinal))
                    {
                        recentlyInvitedFriendsList[i] = nick + "%%%%%" + timeController.GetServerTimestamp();
                    }
                }
                //update timestamp
            }
            else
            {
                recentlyInvitedFriends.Add(nick, timeController.GetServerTimestamp());
                recentlyInvitedFriendsList.Add(nick + "%%%%%" + timeController.GetServerTimestamp());
            }
            PlayerPrefsX.SetStringArray("RECENTLY_INVITED_FRIENDS_ARRAY", recentlyInvitedFriendsList.ToArray());
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Splits each stored string on the separator into nick and timestamp and fills the
        /// dictionary. Must run before AddRecentlyInvited, which appends to the list created here.
        /// </summary>
        private void InitializeRecentlyInvitedFriends()
        {
            recentlyInvitedFriends = new Dictionary<string, float>();
            string[] array = PlayerPrefsX.GetStringArray("RECENTLY_INVITED_FRIENDS_ARRAY");
            recentlyInvitedFriendsList = new List<string>(array);
            for (int i = 0; i < recentlyInvitedFriendsList.Count; i++)
            {
                string nick = recentlyInvitedFriendsList[i];
                string[] arraySplit = nick.Split(new string[] { "%%%%%" }, StringSplitOptions.None);
                nick = arraySplit[0];
                float time = float.Parse(arraySplit[1]);
                recentlyInvitedFriends.Add(nick, time);
            }
        }

        /// <summary>
        /// Shows the friend count over the configured maximum, e.g. 12/50; without a friends model
        /// it shows fixed text.
        /// </summary>
        private void RefreshFriendsAmount()
        {
            if (gameDynamicModel.friends != null && gameDynamicModel.friends.friends != null)
            {
                friendsAmountText.text = gameDynamicModel.friends.friends.Count + "/" + ((RingsConfigurationStaticModel)_gameStaticModel.GetConfiguration()).max_friends_allowed;
            }
            else
            {
                friendsAmountText.text = "0/50";
            }
        }

        /// <summary>
        /// Applies only changes to a non-offline status, marking each pooled widget with that nick
        /// as connected; going offline leaves widgets unchanged.
        /// </summary>
        private void OnStatusFriendChanged(string _friend, PhotonChatController.statusChat _newStatus)
        {
            if (_newStatus != PhotonChatController.statusChat.OFFLINE)
            {
                for (int i = 0; i < friendsList.Count; i++)
                {
                    if (friendsList[i] != null && !string.IsNullOrEmpty(friendsList[i].GetNick()) && friendsList[i].GetNick() == _friend)
                    {
                        friendsList[i].SetAsConnected();
                    }
                }
            }
        }
        #endregion

        protected override void BlockingMenu()
        {
        }

        protected override void UnBlockingMenu()
        {
        }
    }
}
