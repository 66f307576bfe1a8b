// The chat in Game_Rings (job 24): the room's message list sits inside the chat menu's message area (the area fills it
// and reloads its scroller), and SpecialEventsHandler posts a summon of a rarity of 4 or more (and an evolution) to the
// current room and its history. The connection itself is made during the boot (TaskChat).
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
            UnityEngine.Object.DestroyImmediate(list.GetComponent<StartHidden>());
            chatMenu.messageAreaWidget.infiniteChatMenu = list;
            chatMenu.messageAreaWidget.enhancedScroll = list.scroller;
            return Host.Build.Object("SpecialEventsHandler").AddComponent<SpecialEventsHandler>();
        }
    }
}
