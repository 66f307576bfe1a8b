using zaltanix.gameeditor;

namespace zaltanix.game.ui
{
	public class TestUIGameEditorMenu : GameEditorMenu
	{
		public static readonly TestUIGameEditorMenu instance = new TestUIGameEditorMenu();

		private TestUIGameEditorMenu() : base("Test UI")
		{
		}
	}
}
