/*
 * Builds the chat room picker popup and keeps the chat history in step with the chosen room. Awake
 * reads the current channel from ChatChannelsController and requests its history. It then
 * instantiates a numbered widget for each room of each language and disables the one whose key
 * equals the current channel. A click saves the key to PlayerPrefs, switches the chat controller's
 * GENERAL channel and requests history again. Each history reply is pushed message by message into
 * the chat controller.
 */
using zaltanix.coreserver.calls;
using Zaltanix.Messaging;
using Zaltanix.Rings.Chat;
using Zaltanix.Rings.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
public class ChatRoomSelection : BasePopupUI
{
    /// <summary>
    /// Pairs a language translation key with how many numbered rooms that language gets.
    /// </summary>
    private class RoomData
    {
        public string translationKey;
        public int count;
        public RoomData(string key, int count)
        {
            translationKey = key;
            this.count = count;
        }
    }
    public const string ChannelNameKey = "channelName";

    [Inject] IChatController chat;
    [Inject] IMessageBus bus;
    [Inject] CallFactory callFactory;

    [SerializeField] GameObject CharRoomWidgetPrefab;
    [SerializeField] RectTransform gridParent;

    string currentChannel;

    /// <summary>
    /// Eleven languages times 3 rooms each gives 33 widgets in the grid.
    /// </summary>
    RoomData[] channels = new RoomData[]
    {
        new RoomData("LANG_ES", 3),
        new RoomData("LANG_FR", 3),
        new RoomData("LANG_GE", 3),
        new RoomData("LANG_PT", 3),
        new RoomData("LANG_IT", 3),
        new RoomData("LANG_RU", 3),
        new RoomData("LANG_EN", 3),
        new RoomData("LANG_ZW", 3),
        new RoomData("LANG_ZW_TW", 3),
        new RoomData("LANG_KO", 3),
        new RoomData("LANG_JA", 3)
    };

    private void Awake()
    {
        currentChannel = ChatChannelsController.currentChannel;

        GetHistory();

        foreach (var language in channels)
        {
            for (var i = 0; i < language.count; i++)
            {
                var channelObject = Instantiate(CharRoomWidgetPrefab, gridParent, false);
                var newChatRoomWidget = channelObject.GetComponent<ChatRoomWidget>();
                // The label is the translated language name plus a two-digit room number. For i =
                // 0 with LANG_ES, that is the Spanish name followed by "01".
                var label = string.Format("{0} {1:00}", LanguageWrapper.Get(language.translationKey, LanguageSheetType.LANGUAGES), i + 1);
                // The key is the untranslated form, e.g. "LANG_ES 01". A stored channel only
                // highlights a widget if it uses exactly this format.
                var key = string.Format("{0} {1:00}", language.translationKey, i + 1);
                newChatRoomWidget.Setup(bus, label, key, OnClickHandler);

                if (key == currentChannel)
                {
                    newChatRoomWidget.SetupAsSelected();
                }
                else
                {
                    newChatRoomWidget.SetupAsUnselected();
                }
            }
        }
    }

    void GetHistory()
    {
        var call = callFactory.Create<RingsCallGetHistory>();
        // This local shadows the field cached in Awake and reads the static value at request time.
        var currentChannel = ChatChannelsController.currentChannel;
        call.channel = currentChannel;
        call.Call(OnReceivedHistory, null);
    }

    private void OnReceivedHistory(zaltanix.coreserver.calls.CallBase obj)
    {
        var data = (RingsCallGetHistory)obj;
        // Messages are filed under whatever channel is current when the reply arrives, not under
        // the channel that was requested.
        var currentChannel = ChatChannelsController.currentChannel;
        foreach (var message in data.chat_history)
        {
            chat.NotifyMessage(currentChannel, message);
        }
    }

    void OnClickHandler(string channelName)
    {
        // The chosen room key is persisted under ChannelNameKey and written out immediately with
        // Save.
        PlayerPrefs.SetString(ChannelNameKey, channelName);
        PlayerPrefs.Save();

        chat.GetChannelController().SetCurrentChannel(ChatChannelsController.TYPE_CHANNEL.GENERAL, channelName);
        GetHistory();
    }

    protected override void BlockingMenu()
    {
    }

    protected override void UnBlockingMenu()
    {
    }
}
