/*
 * JSON-shaped data for the buttons on each building: every entry maps a building template id to an
 * array of buttons, each with text, an icon, an icon background and a callback value.
 */
namespace Zaltanix.Rings.UI
{
	public class BuildingsButtonsData
	{
		public BuildingButtonData[] buildings;
	}

	public class BuildingButtonData
	{
		public string template_id;
		public BuildingsButtonDataDetails[] buttons;
	}

	public class BuildingsButtonDataDetails
	{
		public string text;
		public string icon;
		public string icon_background;
		public BBCallbackEnum callback;
	}
}
