namespace Zaltanix.Core.Game.Base.Model.Seasons
{
	public interface ISeasonReward
	{
	}
}
