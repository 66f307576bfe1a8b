using System.Collections.Generic;
using zaltanix.buildings;
using zaltanix.core.model.character;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Model.Statistics;

namespace zaltanix.corebase
{
	public interface IGameDynamicModel
	{
		IEnumerable<string> Buildings { get; }

		IEnumerable<string> Sales { get; }

		IEnumerable<string> Statistics { get; }

		void Populate(string json);

		CharacterDynamicModel GetMainCharacter();

		CharacterDynamicModel GetCharacter(string id);

		int GetCharacterCount();

		BuildingDynamicModel GetBuilding(string id);

		BuildingDynamicModel[] GetBuildingsArray();

		void SetBuilding(string id, BuildingDynamicModel building);

		void SetItem(string id, ItemDynamicModel item);

		ProgressDynamicModel GetProgressByTemplateId(string templateId);

		SaleDynamicModel GetSale(string id);

		void RemoveSale(string id);

		StatisticsDynamicModel GetStatistic(string id);
	}
}
