// The chat in Game_Rings: the room's message list sits inside the chat menu's message area (the area fills it
// and reloads its scroller); the message prefabs hold their nick colours; SpecialEventsHandler posts a summon of a
// rarity of 4 or more (and an evolution) to the current room and its history. The chat connects during the boot.
using UnityEngine;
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
            Object.DestroyImmediate(list.GetComponent<StartHidden>());
            chatMenu.messageAreaWidget.infiniteChatMenu = list;
            chatMenu.messageAreaWidget.enhancedScroll = list.scroller;
            // the nicks' colours: the player's own, another player's, a shared hero's
            foreach (var message in new Component[] { Host.Build.Prefab<MessageChatWidget>("MessageChatWidget"), Host.Build.Prefab<MiniMessageChat>("MiniMessageChat") })
            {
                Host.Build.Set(message, "messageOwnerColor", new Color32(255, 210, 60, 255));
                Host.Build.Set(message, "otherMessageColor", new Color32(255, 255, 255, 255));
                Host.Build.Set(message, "shareCharacterColor", new Color32(255, 177, 0, 255));
            }
            return Host.Build.Object("SpecialEventsHandler").AddComponent<SpecialEventsHandler>();
        }
    }
}
