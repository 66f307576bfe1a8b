namespace zaltanix.ranking
{
	// A ranking whose entries are of type T. The Rings rankings reach the client inside the dynamic model
	// (global_ranking, seasons), so the controller holds nothing of its own.
	public class RankingController<T> : IRankingController where T : RankingModel
	{
	}
}
