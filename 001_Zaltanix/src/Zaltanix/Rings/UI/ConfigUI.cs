using System.Collections.Generic;
using UnityEngine;
using Zaltanix.Rings.RingsCharacter;

namespace Zaltanix.Rings.UI
{
	// Colours of the UI and the functions and places of the main menu's buttons.
	public static class ConfigUI
	{
		public enum GAME_MENU_BUTTON_FUNCIONS
		{
			NONE = -1,
			HEROES,
			FRIENDS,
			INBOX,
			PLAY,
			ARENA,
			MISSIONS,
			SALE,
			SHOP,
			CHAT,
			INVENTORY
		}

		public enum GAME_MENU_BUTTON_POSITIONS
		{
			BOTTOM_LEFT,
			BOTTOM_RIGHT
		}

		public static readonly Color activeColor = Color.white;
		public static readonly Color deactiveColor = new Color(0.45f, 0.45f, 0.45f);

		private static readonly Color buttonActiveColor = new Color(1f, 0.8f, 0.2f);
		private static readonly Color buttonDesactiveColor = new Color(0.5f, 0.5f, 0.5f);

		private static readonly Dictionary<string, Color> elementColors = new Dictionary<string, Color>
		{
			{ "FIRE", new Color(0.9f, 0.25f, 0.15f) },
			{ "WATER", new Color(0.2f, 0.5f, 0.95f) },
			{ "EARTH", new Color(0.55f, 0.4f, 0.2f) },
			{ "NATURE", new Color(0.3f, 0.8f, 0.3f) },
			{ "AIR", new Color(0.7f, 0.9f, 0.95f) },
			{ "LIGHT", new Color(1f, 0.9f, 0.4f) },
			{ "DARK", new Color(0.5f, 0.25f, 0.65f) }
		};

		public static Color GetButtonActiveButton()
		{
			return buttonActiveColor;
		}

		public static Color GetButtonDesactiveButton()
		{
			return buttonDesactiveColor;
		}

		public static Color GetElementColor(ELEMENT_TYPE _element)
		{
			Color color;
			return elementColors.TryGetValue(_element.ToString(), out color) ? color : Color.white;
		}
	}
}
