using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Model.Statistics;
using Zaltanix.Core.Game.Base.Warehouses;
using Zenject;

namespace Zaltanix.Frameworks.Statistics
{
	/// <summary>
	/// Reads the player's statistics. A statistic is taken from the player's data the first time it is asked for, and
	/// kept in the statistics warehouse.
	/// </summary>
	public class StatisticsSystem
	{
		[Inject(Id = "localplayer")]
		private IGameDynamicModel gameDynamicModel;

		[Inject]
		private IWarehouse<Statistic> statisticsWarehouse;

		[Inject]
		private Statistic.Factory statisticFactory;

		public int GetProgressValue(string id, int defaultValue)
		{
			Statistic statistic = Find(id);
			return statistic == null ? defaultValue : statistic.Value;
		}

		public string GetProgressValueAsString(string id, string defaultValue)
		{
			Statistic statistic = Find(id);
			if (statistic == null)
				return defaultValue;
			return statistic.Text ?? statistic.Value.ToString();
		}

		private Statistic Find(string id)
		{
			StatisticsDynamicModel data = gameDynamicModel.GetStatistic(id);
			Statistic statistic = statisticsWarehouse.Find(id);
			if (data == null)
				return statistic;
			if (statistic == null || statistic.Data != data)
			{
				statistic = statisticFactory.Create(data);
				statisticsWarehouse.RegisterAndResolve(id, statistic);
			}
			return statistic;
		}
	}
}
