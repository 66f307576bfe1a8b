namespace Zaltanix.Frameworks.Achievements.Model
{
	public interface IAchievementsContainer
	{
		string GetAchivementNativeId(string name);
	}
}
