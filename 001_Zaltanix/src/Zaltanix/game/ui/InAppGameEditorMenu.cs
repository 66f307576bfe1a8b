using zaltanix.gameeditor;

namespace zaltanix.game.ui
{
	public class InAppGameEditorMenu : GameEditorMenu
	{
		public static readonly InAppGameEditorMenu instance = new InAppGameEditorMenu();

		private InAppGameEditorMenu() : base("In-app")
		{
		}
	}
}
