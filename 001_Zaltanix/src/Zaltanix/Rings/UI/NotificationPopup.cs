/*
 * Shows queued notifications one at a time and feeds the shared queue held by
 * NotificationPopupController. Quest-completion bus events and friend status changes from chat
 * append NotificationPopupData entries to that queue, and the controller later hands one entry to
 * this popup and opens it. Once enabled, the popup hides itself after its data's duration through
 * a coroutine. Update acts as a fallback timer if no coroutine starts within 2.5 seconds. Hiding
 * clears the controller's running flag and stamps the hide time, which gates the next entry.
 */
using System.Collections;
using Zaltanix.Lang;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zaltanix.Core.Game.Base.Events;
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Model.Quests.Events;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Base.Model.Quests;
using System.Collections.Generic;
using Zaltanix.Messaging;
using Zaltanix.Rings.Base;
using Zaltanix.Core.Game.Base.Model.Progress;

namespace Zaltanix.Rings.UI
{
    public class NotificationPopupUI : BasePopupUI
    {
        [SerializeField]
        private TextMeshProUGUI title;
        [SerializeField]
        private TextMeshProUGUI description;
        [SerializeField]
        private Image icon;

        [Inject]
        public IMessageBus bus;

        [Inject]
        private IWarehouse<Quest> questsWarehouse;

        [Inject(Id = "localplayer")]
        public IGameDynamicModel dynamicModel;

        [Inject]
        private IChatController _chat;

        /// <summary>
        /// The friend status event lives on the concrete Photon type, so the bound chat controller
        /// must be of that type for this cast to succeed.
        /// </summary>
        private zaltanix.chat.PhotonChatController chat => (zaltanix.chat.PhotonChatController)_chat;


        [SerializeField]
        private NotificationPopupController notificationPopupController;

        /// <summary>
        /// True from OnEnable until WaitAndHide starts; while it is true, Update counts time toward
        /// the fallback hide.
        /// </summary>
        private bool initializedWithoutCoroutine;
        private float timeSinzeInitialized;
        private NotificationPopupData data
        {
            get
            {
                return (NotificationPopupData)baseData;
            }
            set
            {
                baseData = value;
            }

        }

        public NotificationPopupUI() { }

        private void Awake()
        {
            SubscribeToEvents();
        }

        private void OnEnable()
        {
            initializedWithoutCoroutine = true;
        }

        private List<string> connectedFriends = new List<string>();

        void Update()
        {
            if (initializedWithoutCoroutine)
            {
                timeSinzeInitialized += Time.deltaTime;
                // After 2.5 seconds with no hide coroutine, hiding restarts. A duration of at most
                // 2 is used as is, and anything longer hides after 0.1 s: duration 1.5 waits 1.5 s
                // more, while duration 5 closes almost at once.
                if (timeSinzeInitialized > 2.5f)
                {
                    //hide menu
                    StopAllCoroutines();
                    if (data != null && data.duration <= 2)
                    {
                        StartCoroutine(WaitAndHide(data.duration));
                    }
                    else
                    {
                        StartCoroutine(WaitAndHide(.1f));
                    }
                }
            }
            else
            {
                timeSinzeInitialized = 0;
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            title.text = data.title;
            description.text = data.description;
            if (data.icon != null) icon.sprite = data.icon;

            // Resets the fallback timer so a reused popup counts from zero.
            timeSinzeInitialized = 0;
        }

        protected override void InitializeAfterEnable()
        {
            base.InitializeAfterEnable();
            StopAllCoroutines();
            StartCoroutine(WaitAndHide(data.duration));
        }

        /// <summary>
        /// Unscaled time lets the popup close even when Time.timeScale is zero, and clearing the
        /// flag first stops Update's fallback timer.
        /// </summary>
        IEnumerator WaitAndHide(float duration)
        {
            initializedWithoutCoroutine = false;
            float currentTime = 0;

            while (currentTime < duration)
            {
                yield return new WaitForEndOfFrame();
                currentTime += Time.unscaledDeltaTime;
            }

            GoBackMenu();
        }

        /// <summary>
        /// Frees the queue: the controller waits until notificationRunning is false and more than
        /// one second has passed since this timestamp.
        /// </summary>
        public override void GoBackMenu()
        {
            base.GoBackMenu();
            notificationPopupController.notificationRunning = false;
            notificationPopupController.timeSinceLastHide = Time.realtimeSinceStartup;
        }

        public override void FreeResources()
        {
            base.FreeResources();
        }

        public void SubscribeToEvents()
        {
            bus.Subscribe<EventQuestCompleted>(OnQuestCompleted);
            chat.OnStatusFriendChanged += OnStatusFriendChanged;
        }

        private void OnDestroy()
        {
            bus.UnSubscribe<EventQuestCompleted>(OnQuestCompleted);
            chat.OnStatusFriendChanged -= OnStatusFriendChanged;
        }

        private void OnQuestCompleted (IMessageBusEvent data)
        {
            // Quest notifications start only once the progress for template CHAPTER1_EASY reaches
            // level 3.
            ProgressDynamicModel p = dynamicModel.GetProgressByTemplateId ("CHAPTER1_EASY");

            if (p != null && p.currentLevel >= 3) {

                EventQuestCompleted eventCompleted = (EventQuestCompleted)data;
                Quest q = questsWarehouse.Find (eventCompleted.IdQuestCompleted);

                if (q != null) {
                    if (ShowNotification (q.Id, q.Template.id)) {
                        string title = LanguageWrapper.Get ("BU_QUEST_COMPLETED", LanguageSheetType.BUILDER);
                        string description = LanguageWrapper.Get (q.Template.description + "_DESCRIPTION", LanguageSheetType.QUESTS);

                        notificationPopupController.notificationsList.Add (new NotificationPopupData (null, title, description, 1.5f));
                    }

                }
                else
                    Debug.LogError ("Se está intentando enviar una notificación de quest completada con id: " + eventCompleted.IdQuestCompleted + " pero no se ha encontrado en el warehouse");
            }
        }

        private void OnStatusFriendChanged(string _friend, zaltanix.chat.PhotonChatController.statusChat _newStatus)
        {
            // Status changes are ignored during the first 35 seconds of game time and for names
            // that are not in the player's friends dictionary.
            if (Time.time < 35)
                return;

            var curDynamicModel = (RingsGameDynamicModel)dynamicModel;

            if (curDynamicModel.friends==null || curDynamicModel.friends.friends==null)
                return;

            if (!curDynamicModel.friends.friends.ContainsKey(_friend))
                return;

            // connectedFriends stops a friend from being announced twice until an OFFLINE status
            // removes them; other statuses change nothing.
            if (_newStatus == zaltanix.chat.PhotonChatController.statusChat.BUILDER && !connectedFriends.Contains(_friend))
            {
                notificationPopupController.notificationsList.Add(new NotificationPopupData(null, _friend,
                    LanguageWrapper.Get("BU_FRIEND_JUST_CONNECTED",LanguageSheetType.BUILDER), 1.5f));
                connectedFriends.Add(_friend);
            }
            else if(_newStatus == zaltanix.chat.PhotonChatController.statusChat.OFFLINE && connectedFriends.Contains(_friend))
            {
                connectedFriends.Remove(_friend);
            }
        }

        /// <summary>
        /// PlayerPrefs stores, under the quest template id, the last quest id that was announced.
        /// The same quest id therefore yields false across sessions, while a new quest id for that
        /// template is announced and then stored.
        /// </summary>
        private bool ShowNotification(string questId, string questTemplateId)
        {
            if (PlayerPrefs.GetString (questTemplateId, string.Empty) == questId) {
                return false;
            }
            PlayerPrefs.SetString (questTemplateId, questId);
            return true;
        }
    }

    /// <summary>
    /// Content for one notification; duration is the number of seconds the popup stays open and
    /// defaults to 1.5.
    /// </summary>
    public class NotificationPopupData : BasePopupData
    {
        public Sprite icon;
        public string title;
        public string description;
        public float duration;

        public NotificationPopupData(Sprite icon, string title, string description,float duration = 1.5f)
        {
            this.icon = icon;
            this.title = title;
            this.description = description;
            this.duration = duration;
        }
    }
}
