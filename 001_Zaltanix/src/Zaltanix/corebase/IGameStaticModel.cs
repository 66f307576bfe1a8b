using System.Collections.Generic;
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.resources;
using Zaltanix.Core.Game.Base.Model.Quests;

namespace zaltanix.corebase
{
	public interface IGameStaticModel
	{
		string LocalUserId { get; }

		IEnumerable<string> Resources { get; }

		IEnumerable<string> Buildings { get; }

		IEnumerable<string> Bundles { get; }

		IEnumerable<string> GachaSpins { get; }

		InAppStaticModel GetInApp(string id);

		ResourceStaticModel GetResource(string id);

		ResourceStaticModel[] GetResourcesArray();

		CharacterStaticModel GetCharacter(string id);

		Dictionary<string, LevelingStaticModel> GetLeveling();

		ItemStaticModel GetItem(string id);

		BuildingStaticModel GetBuilding(string id);

		ConfigurationStaticModel GetConfiguration();

		GachaSpinStaticModel GetGachaSpin(string id);

		BundleModel GetBundleModel(string id);

		QuestStaticModel GetQuest(string id);
	}
}
