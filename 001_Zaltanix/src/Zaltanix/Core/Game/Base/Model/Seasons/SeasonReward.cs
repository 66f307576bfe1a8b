namespace Zaltanix.Core.Game.Base.Model.Seasons
{
	public class SeasonReward : ISeasonReward
	{
	}
}
