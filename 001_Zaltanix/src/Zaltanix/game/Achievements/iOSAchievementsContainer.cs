using Zaltanix.Frameworks.Achievements.Model;

namespace zaltanix.game.Achievements
{
    public class iOSAchievementsContainer : IAchievementsContainer
    {
        /// <summary>
        /// Backwards compatible method to get native id from achivements names
        /// View all achievements --> https://developer.apple.com/ios/human-interface-guidelines/game-center/achievements/
        /// </summary>
        public string GetAchivementNativeId(string name)
        {
            // Only ACHIEVEMENT_01 is mapped. Any other name, null included, returns an empty
            // string.
            switch (name)
            {
                case "ACHIEVEMENT_01":
                    return "<AppStore Achievement Code here>";
                default:
                    return string.Empty;
            }
        }
    }
}
