using zaltanix.gameeditor;

namespace zaltanix.game.ui
{
	public class PlayerInfoGameEditorMenu : GameEditorMenu
	{
		public static readonly PlayerInfoGameEditorMenu instance = new PlayerInfoGameEditorMenu();

		private PlayerInfoGameEditorMenu() : base("Player info")
		{
		}
	}
}
