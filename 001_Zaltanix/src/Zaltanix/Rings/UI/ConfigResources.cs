using UnityEngine;

namespace Zaltanix.Rings.UI
{
	// Where the art of each id lives: every method gives the name the asset provider loads the sprite by.
	public static class ConfigResources
	{
		public enum TYPE_ICON
		{
			HEXAGON,
			QUAD
		}

		private const string ICONS = "UI/Icons/";
		private const string ICONS_BIG = "UI/IconsBig/";
		private const string CHARACTERS = "UI/Characters/";
		private const string CRAFTING = "UI/Crafting/";
		private const string RINGS = "UI/Rings/";
		private const string SHOP = "UI/Shop/";

		// Rarity words found in item ids, from the lowest: essences ("FIRE_EPIC"), memories ("WATER_VAGUE_MEMORIES").
		private static readonly string[] RARITIES = { "VAGUE", "NORMAL", "RARE", "STRONG", "SPECIAL", "EPIC", "LEGENDARY", "MYSTICAL" };
		private static readonly Color[] RARITY_COLORS =
		{
			new Color(0.75f, 0.75f, 0.75f),
			Color.white,
			new Color(0.25f, 0.6f, 1f),
			new Color(0.25f, 0.6f, 1f),
			new Color(0.3f, 0.85f, 0.3f),
			new Color(0.65f, 0.3f, 0.9f),
			new Color(1f, 0.65f, 0f),
			new Color(1f, 0.25f, 0.25f)
		};

		public static string GetIconDefault(string _id)
		{
			return ICONS + _id;
		}

		public static string GetIconBigDefault(string _id)
		{
			return ICONS_BIG + _id;
		}

		public static string GetIconStar(int _stars)
		{
			return ICONS + "STARS_" + _stars;
		}

		public static string GetIconGlifo(string _statType)
		{
			return ICONS + "GLIFO_" + _statType;
		}

		public static string GetIconCharacter(string _view, TYPE_ICON _type)
		{
			return CHARACTERS + _type + "/" + _view;
		}

		public static string GetIconCharacterRender(string _view)
		{
			return CHARACTERS + "RENDER/" + _view;
		}

		public static string GetIconCrafting(string _itemId)
		{
			return CRAFTING + _itemId;
		}

		public static string GetIconCraftingRarity(string _itemId)
		{
			return CRAFTING + "RARITY_" + RARITIES[GetRarityIndex(_itemId)];
		}

		public static string GetRingIcon(string _ringTemplateId)
		{
			return RINGS + _ringTemplateId;
		}

		public static string GetRingIconBig(string _ringTemplateId)
		{
			return RINGS + "BIG/" + _ringTemplateId;
		}

		public static string GetIconShopBackground(string _itemId, ShopSectionWidgetData.SHOP_SECTION _section)
		{
			return SHOP + _section + "/" + _itemId;
		}

		public static Color GetRarityColor(string _itemId)
		{
			return RARITY_COLORS[GetRarityIndex(_itemId)];
		}

		// The highest rarity word the id holds as a whole "_"-separated part; NORMAL when it names none.
		private static int GetRarityIndex(string _itemId)
		{
			int found = 1;
			if (string.IsNullOrEmpty(_itemId))
				return found;
			string[] parts = _itemId.ToUpper().Split('_');
			for (int i = 0; i < RARITIES.Length; i++)
			{
				if (System.Array.IndexOf(parts, RARITIES[i]) >= 0)
					found = i;
			}
			return found;
		}
	}
}
