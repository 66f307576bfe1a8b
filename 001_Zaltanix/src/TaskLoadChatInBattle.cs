/*
 * Pushes the chat widget menu onto the menu stack, then completes immediately.
 */
using Zaltanix.Rings.UI;
using zaltanix.taskmanager;

public class TaskLoadChatInBattle : Task
{
	protected override void DoStart()
	{
			MenuProvider.GoNextMenu(MenuProvider.GetMenu<ChatWidget>(TYPE_MENU.ChatWidget));
		
		Complete();
	}
}
