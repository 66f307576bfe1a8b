namespace zaltanix.ranking
{
	// A player's place in a ranking.
	public class RankingModel
	{
	}
}
