/*
 * Loads building button definitions from a JSON text resource and looks them up by template id.
 * Initialize must run before GetButtonData, because the lookup reads the data it deserializes.
 */
using Zaltanix.Rings.Config;
using UnityEngine;
using Zenject;
using Newtonsoft.Json;
using UnityEngine.UI;
using Zaltanix.Messaging;


namespace Zaltanix.Rings.UI
{
	public class BuildingsButtonsWarehouse : MonoBehaviour
	{
		private BuildingsButtonsData data;

		public void Initialize()
		{
			TextAsset jsonFile = Resources.Load<TextAsset>("buildings_buttons.json");
			string json = jsonFile.text;
			this.data = JsonConvert.DeserializeObject<BuildingsButtonsData>(json);
		}

		/// <summary>
		/// Matches ids without regard to case by calling ToLower on both sides, and returns the
		/// first match. When nothing matches it logs an error and returns null.
		/// </summary>
		public BuildingsButtonDataDetails[] GetButtonData(string templateId)
		{
			for (int i = 0; i < data.buildings.Length; ++i)
			{
				if (data.buildings[i].template_id.ToLower() == templateId.ToLower())
				{
					return data.buildings[i].buttons;
				}
			}

			Debug.LogError("#Buildings# Buttons data for the building " + templateId + " not found");
			return null;
		}
	}
}
