namespace zaltanix.ranking
{
	// A ranking of players.
	public interface IRankingController
	{
	}
}
