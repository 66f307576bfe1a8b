using Zaltanix.Core.Game.Base.Model.Statistics;
using Zenject;

namespace Zaltanix.Frameworks.Statistics
{
	public class Statistic
	{
		public class Factory : Factory<StatisticsDynamicModel, Statistic>
		{
		}

		public Statistic(StatisticsDynamicModel data)
		{
			Data = data;
		}

		public StatisticsDynamicModel Data { get; private set; }

		public string Id
		{
			get { return Data.id; }
		}

		public int Value
		{
			get { return Data.value; }
		}

		public string Text
		{
			get { return Data.text; }
		}
	}
}
