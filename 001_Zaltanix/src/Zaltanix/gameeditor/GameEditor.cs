using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.gameeditor
{
	// The debug game editor: the menus registered in it, by name.
	public class GameEditor
	{
		public static readonly GameEditor instance = new GameEditor();

		private readonly List<GameEditorMenu> menus = new List<GameEditorMenu>();

		public void RegisterMenu(GameEditorMenu menu)
		{
			if (menus.Contains(menu))
				return;
			menus.Add(menu);
			Debug.Log("GameEditor: menu " + menu.name + " registered");
		}
	}
}
