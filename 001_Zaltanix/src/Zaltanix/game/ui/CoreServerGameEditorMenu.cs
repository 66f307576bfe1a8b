using zaltanix.gameeditor;

namespace zaltanix.game.ui
{
	public class CoreServerGameEditorMenu : GameEditorMenu
	{
		public static readonly CoreServerGameEditorMenu instance = new CoreServerGameEditorMenu();

		private CoreServerGameEditorMenu() : base("Core server")
		{
		}
	}
}
