// The chat in Game_Rings (job 24): the room's message list sits inside the chat menu's message area (the area fills it
// and reloads its scroller), a room's button in the room selection carries its name, and SpecialEventsHandler posts a summon of a rarity of 4 or more (and an evolution) to the
// current room and its history. The connection itself is made during the boot (TaskChat).
using TMPro;
using UnityEngine.UI;
using Zaltanix.Rings.UI;

namespace Host
{
    public static class Chat
    {
        /// <summary>Called by the Game_Rings builder after the menu canvas (its menus are the scene's shared objects).</summary>
        public static SpecialEventsHandler Build()
        {
            var chatMenu = (ChatMenuUI)Host.Build.Shared[typeof(ChatMenuUI)];
            var list = (InfiniteChatMessageListMenu)Host.Build.Shared[typeof(InfiniteChatMessageListMenu)];
            list.transform.SetParent(chatMenu.messageAreaWidget.transform, false);
            list.gameObject.SetActive(true);
            chatMenu.messageAreaWidget.infiniteChatMenu = list;
            chatMenu.messageAreaWidget.enhancedScroll = list.scroller;
            // a room's button shows the room's name (the widget takes the text under it)
            Host.Build.Set(Host.Build.Shared[typeof(ChatRoomSelection)], "CharRoomWidgetPrefab", Host.Build.Prefab<ChatRoomWidget>("ChatRoomButton", w =>
            {
                w.gameObject.AddComponent<Button>();
                w.gameObject.AddComponent<DoozyUI.UIButton>();
                Host.Build.UIObject("RoomName", w.transform).AddComponent<TextMeshProUGUI>();
            }).gameObject);
            return Host.Build.Object("SpecialEventsHandler").AddComponent<SpecialEventsHandler>();
        }
    }
}
