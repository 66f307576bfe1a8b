/*
 * Shows the newest message of the current chat channel in a small widget, and opens the full chat
 * menu when either of its buttons is clicked. On injection it creates the message widget and
 * records its rest position. It then subscribes to chat messages, and only those for the current
 * channel are queued. Each time the popup is enabled, the queue is cleared and a polling coroutine
 * restarts. Every UpdateTime seconds that coroutine refreshes the latest message and, when
 * messages are queued, plays one slide-out, swap and slide-in cycle at a time. The allowRelaunch
 * flag gates these cycles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ChatWidget : Zaltanix.Rings.UI.BasePopupUI
{
    [Inject] private IChatController chat;
    [Inject] private zaltanix.corebase.user.UserController userController;
    [Inject] private Zaltanix.Rings.Base.RingsUserModel userModel;
    [Inject] private zaltanix.corebase.IGameStaticModel gameStaticModel;

    [Inject(Id = "localplayer")]
    public zaltanix.corebase.IGameDynamicModel dynamicModel;

    [SerializeField] private GameObject miniMessageChatPrefab;
    /// <summary>
    /// Created in OnInject under chatMessageParent; every animation moves its transform relative to
    /// widgetInitialPosition.
    /// </summary>
    private MiniMessageChat messageWidget;

    [SerializeField] private RectTransform chatMessageParent;

    [SerializeField] public float UpdateTime = 0.5f;
    [SerializeField] public float animationTime = 0.5f;

    [SerializeField] private Button goChatButton;
    [SerializeField] private Button bgChatButton;

    /// <summary>
    /// Rest position read right after instantiation; the animations move 100 units above and below
    /// it and return here.
    /// </summary>
    private Vector3 widgetInitialPosition;

    private Queue<Zaltanix.Rings.UI.MessageChatWidgetData> queue =
        new Queue<Zaltanix.Rings.UI.MessageChatWidgetData>();

    /// <summary>
    /// False while a slide cycle runs; only AllowRelauch, at the end of the slide-in, sets it back.
    /// </summary>
    private bool allowRelaunch = true;
    private bool aborting;
    /// <summary>
    /// Text of the message last shown by FindLastMessage, so polling does not set the same message
    /// on every tick.
    /// </summary>
    private string lastMessage = string.Empty;

    [Inject]
    private void OnInject()
    {
        // The widget must exist before Setup and before the subscription, because OnMessageChat
        // and FindLastMessage both use it or its queue.
        messageWidget = Instantiate(miniMessageChatPrefab, chatMessageParent, false).GetComponent<MiniMessageChat>();
        messageWidget.Setup(gameStaticModel, userController, userModel);
        widgetInitialPosition = messageWidget.transform.localPosition;
        chat.SubscribeToMessage(OnMessageChat);
        FindLastMessage();
    }

    private void OpenChat()
    {
        if (AudioCollection._instance != null)
        {
            AudioCollection._instance.Play("ui_click");
        }

        // The popup goes back first, and the chat menu is then pushed as the next menu.
        GoBackMenu();
        Zaltanix.Rings.UI.MenuProvider.GoNextMenu(Zaltanix.Rings.UI.MenuProvider
            .GetMenu<Zaltanix.Rings.UI.BaseMenuUI>(Zaltanix.Rings.UI.TYPE_MENU.ChatMenuUI));
    }

    /// <summary>
    /// Messages whose sender does not equal the current channel name are dropped; matching ones
    /// wait in the queue until the coroutine shows them.
    /// </summary>
    private void OnMessageChat(string sender, string arg2)
    {
        var channel = ChatChannelsController.currentChannel;
        if (sender == channel)
        {
            var widgetData = new Zaltanix.Rings.UI.MessageChatWidgetData(arg2);
            queue.Enqueue(widgetData);
        }
    }

    /// <summary>
    /// Allowed only when a progress entry exists for the "CHAPTER1_EASY" template and its level has
    /// reached ConfigGeneral.MIN_LEVEL_SHOW_CHAT; with no progress the chat stays closed.
    /// </summary>
    public override bool CanOpen()
    {
        Zaltanix.Core.Game.Base.Model.Progress.ProgressDynamicModel progress =
            dynamicModel.GetProgressByTemplateId("CHAPTER1_EASY");

        if (progress != null)
        {
            return progress.currentLevel >= ConfigGeneral.MIN_LEVEL_SHOW_CHAT;
        }

        return false;
    }

    public override void Initialize()
    {
        base.Initialize();
        // Clearing lastMessage lets the next FindLastMessage show the current message again, even
        // if it equals the one shown before.
        lastMessage = string.Empty;
    }

    protected override void InitializeAfterEnable()
    {
        // Removing the listener before adding it keeps a single OpenChat listener per button,
        // however often the popup is enabled.
        bgChatButton.onClick.RemoveListener(OpenChat);
        bgChatButton.onClick.AddListener(OpenChat);
        goChatButton.onClick.RemoveListener(OpenChat);
        goChatButton.onClick.AddListener(OpenChat);
        // Messages queued while the popup was hidden are discarded; only the latest one is shown,
        // through FindLastMessage.
        queue.Clear();
        messageWidget.Clear();
        FindLastMessage();
        messageWidget.DOKill();
        StopCoroutine(CheckChatMessages());
        StartCoroutine(CheckChatMessages());
    }

    /// <summary>
    /// Takes messageList[0] of the current channel's queue as the latest message. It returns
    /// quietly when there is no channel, no queue or no message.
    /// </summary>
    private void FindLastMessage()
    {
        var channel = ChatChannelsController.currentChannel;
        if (string.IsNullOrEmpty(channel))
        {
            return;
        }

        if (chat.ExistQueue(channel))
        {
            var messages = chat.GetQueue(channel);
            if (messages.messageList.Count == 0)
            {
                return;
            }

            var lMessage = messages.messageList[0];
            // An empty text or the text already shown leaves the widget untouched.
            if (!string.IsNullOrEmpty(lMessage) && lMessage != lastMessage)
            {
                lastMessage = lMessage;
                var widgetData = new Zaltanix.Rings.UI.MessageChatWidgetData(lMessage);
                messageWidget.SetMessage(widgetData);
            }
        }
    }

    IEnumerator CheckChatMessages()
    {
        // For a rest position of (0,0,0) the widget slides up to (0,100,0). LaunchGoUpAnimation
        // then jumps it to (0,-100,0) and slides it back to (0,0,0).
        Vector3 endPosition = widgetInitialPosition + new Vector3(0, 100, 0);
        // UpdateTime is read once, so a later change applies only after the coroutine restarts.
        WaitForSeconds waitTime = new WaitForSeconds(UpdateTime);
        while (true)
        {
            FindLastMessage();
            // Only one cycle runs at a time, and each cycle shows one queued message; later
            // messages wait for the next free tick.
            if (queue.Count > 0 && allowRelaunch)
            {
                allowRelaunch = false;
                messageWidget.transform.DOLocalMove(endPosition, animationTime).
                    OnComplete(LaunchGoUpAnimation);
            }

            yield return waitTime;
        }
    }

    private void LaunchGoUpAnimation()
    {
        Vector3 abajoPos = widgetInitialPosition - new Vector3(0, 100, 0);
        // The zero-duration move places the widget below its rest position, so the new message
        // appears to rise from underneath.
        messageWidget.transform.DOLocalMove(abajoPos, 0);
        if (queue.Count > 0)
        {
            messageWidget.SetMessage(queue.Dequeue());
        }

        // Once the widget is back at rest, AllowRelauch frees the next cycle.
        messageWidget.transform.DOLocalMove(widgetInitialPosition, animationTime).OnComplete(AllowRelauch);
    }

    private void AllowRelauch()
    {
        allowRelaunch = true;
    }

    public override void FreeResources()
    {
        // While aborting is set, the base cleanup is skipped.
        if (aborting)
        {
            return;
        }

        base.FreeResources();
    }
}
