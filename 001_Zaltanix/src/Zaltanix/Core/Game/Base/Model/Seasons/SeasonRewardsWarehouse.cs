using zaltanix.corebase;

namespace Zaltanix.Core.Game.Base.Model.Seasons
{
	public class SeasonRewardsWarehouse : DataWarehouse<ISeasonReward>
	{
	}
}
