namespace Zaltanix.Core.Game.Base.Model.Seasons
{
	/// <summary>
	/// The framework's seasons. Rings' seasons reach the client elsewhere (the arena and tower season rewards in the
	/// static model, the tower's current season and standing in the dynamic model), so nothing is asked of it here.
	/// </summary>
	public class SeasonSystem
	{
	}
}
