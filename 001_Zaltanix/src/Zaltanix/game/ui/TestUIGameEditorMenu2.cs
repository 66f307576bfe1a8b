using zaltanix.gameeditor;

namespace zaltanix.game.ui
{
	public class TestUIGameEditorMenu2 : GameEditorMenu
	{
		public static readonly TestUIGameEditorMenu2 instance = new TestUIGameEditorMenu2();

		private TestUIGameEditorMenu2() : base("Test UI 2")
		{
		}
	}
}
