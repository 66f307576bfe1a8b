/*
 * A chat popup that shows messages, sends the player's text to the current channel and opens room
 * selection. Initialize wires the input submit, the message area, the room button and the
 * portrait, subscribes to room selection events, and sets the title from the saved channel name. A
 * submitted line is packed with the player's id, nick, timestamp and color into one message string
 * via ChatConfiguration. That string is sent to the current channel and also posted to the server
 * history call. FreeResources removes the UI listeners and moves to the chat widget menu.
 */
using System;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using Zaltanix.Messaging;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Tutorial;
using Zaltanix.Rings.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;
using TMPro;
using zaltanix.chat;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.coreserver.controllers;

namespace Zaltanix.Rings.UI
{
    public class ChatMenuUI : BasePopupUI
    {

        [Inject]
        IChatController chat;
        [Inject]
        IMessageBus bus;
        [Inject]
        CallFactory callFactory;
        [Inject]
        UserController userController;
        [Inject]
        RingsUserModel userModel;
        [Inject]
        private ServerTimeController _serverTime;

        [SerializeField]
        private PortraitWidget portrait;

        [Inject]
        IAssetProvider assetProvider;

        [Inject(Id = "localplayer")]
        private IGameDynamicModel _iGameDynamicModel;

        public Zaltanix.Rings.Base.RingsGameDynamicModel _ringsDynamicModel { get { return (Zaltanix.Rings.Base.RingsGameDynamicModel)_gameDynamicModel; } }
        public IGameDynamicModel _gameDynamicModel { get { return _iGameDynamicModel; } }

        public ChatMessageAreaWidget messageAreaWidget;
        public Button changeRoomButton;

        public InputField input;
        [SerializeField]
        private TMP_Text chatNameLabel;
        public override void Initialize()
        {
            base.Initialize();
            input.onEndEdit.AddListener(OnSubmit);
            DoAreaWidget();
            DoSwapButton();
            DoPortrait();

            // Unsubscribing first keeps a repeated Initialize from registering OnChangeRoom twice.
            bus.UnSubscribe<OnSelectedEvent>(OnChangeRoom);
            bus.Subscribe<OnSelectedEvent>(OnChangeRoom);


            string currentChannel = ChatChannelsController.currentChannel;
            // The name is read as a language key and a number separated by a space; one with no
            // space, such as a default room name, falls back to the English label with "01".
            string[] currentChannelArray = currentChannel.Split(' ');

            if (currentChannelArray == null || currentChannelArray.Length < 2)
            {
                chatNameLabel.text = $"{LanguageWrapper.Get("LANG_EN", LanguageSheetType.LANGUAGES)} 01";
            }
            else
            {
                chatNameLabel.text = $"{LanguageWrapper.Get(currentChannelArray[0], LanguageSheetType.LANGUAGES)} {currentChannelArray[1]}";
            }
        }

        protected override void InitializeAfterEnable()
        {
            base.InitializeAfterEnable();
            messageAreaWidget.SetScroll();
        }

        private void OnChangeRoom(IMessageBusEvent obj)
        {
            OnSelectedEvent e = (OnSelectedEvent)obj;
            // The title is copied from the label of the entry that raised the event rather than
            // rebuilt from the channel name.
            chatNameLabel.text = e.sender.channelNameLabel.text;
        }

        private void DoSwapButton()
        {
            changeRoomButton.onClick.AddListener(OpenChangeRoomPopup);
        }

        private void OpenChangeRoomPopup()
        {
            GoNextMenu(MenuProvider.GetMenu<ChatRoomSelection>(TYPE_MENU.RoomSelection), false, true);
        }

        private void DoAreaWidget()
        {
            ChatMessageAreaWidgetData data = new ChatMessageAreaWidgetData(chat);
            messageAreaWidget.Initialize(data);
        }

        private void DoPortrait()
        {
            PortraitWidgetData portraitWidgetData = PortraitWidgetHelper.GetData(assetProvider, userModel, (RingsCharacterDynamicModel)_gameDynamicModel.GetMainCharacter(), userController);

            portrait.Initialize(portraitWidgetData);
        }

        public void OnSubmit(string _text)
        {
            OnSubmit(_text, "white");
        }

        /// <summary>
        /// Empty text is ignored and leaves the input as it is; otherwise the line is sent live and
        /// then to history, and the input is cleared.
        /// </summary>
        public void OnSubmit(string _text, string _color)
        {
            string txtToChat = _text;
            if (string.IsNullOrEmpty(txtToChat))
            {
                return;
            }

            string formatedText = FormatText(txtToChat, _color);

            string currentChannel = ChatChannelsController.currentChannel;
            chat.SendMessageChat(currentChannel, formatedText);

            SendMessageToHistory(formatedText, currentChannel);

            input.text = string.Empty;
        }

        public void SendMessageToHistory(string formattedText, string channel)
        {
            var call = callFactory.Create<CallAddMessage>();
            call.channel = channel;
            call.message = formattedText;
            // Passing null for both callbacks means the history post's outcome is not handled
            // here.
            call.Call(null, null);
        }

        private string FormatText(string _text, string _color)
        {
            // Avatar, clan name and level are fixed literals; only timestamp, id, nick, text and
            // color change from message to message.
            MessageChatData data = new MessageChatData();
            data.Avatar = "avatar";
            data.ClanName = "ClanName";
            // Uses the device's local time, not the injected server time.
            data.TimeStamp = System.DateTime.Now.ToTimestamp();
            data.ID = userController.GetIdUser();
            data.IsSystemFontClanName = false;
            data.IsSystemFontSender = false;
            data.Level = "10";
            data.Message = _text;
            data.UINick = userController.GetNick();
            data.MessageColor = _color;

            string message = ChatConfiguration.SendData(data);

            return message;
        }

        public override void FreeResources()
        {
            base.FreeResources();
            messageAreaWidget.FreeResources();
            input.onEndEdit.RemoveListener(OnSubmit);
            changeRoomButton.onClick.RemoveListener(OpenChangeRoomPopup);

            // Closing this popup also moves on to the chat widget menu.
            MenuProvider.GoNextMenu(MenuProvider.GetMenu<ChatWidget>(TYPE_MENU.ChatWidget));
        }

        protected override void BlockingMenu()
        {
        }

        protected override void UnBlockingMenu()
        {
        }
    }
}
