namespace zaltanix.gameeditor
{
	// A menu of the debug game editor.
	public abstract class GameEditorMenu
	{
		public readonly string name;

		protected GameEditorMenu(string name)
		{
			this.name = name;
		}
	}
}
