using Zaltanix.Frameworks.Achievements.Installer;
using Zaltanix.Frameworks.Achievements.Model;

namespace zaltanix.game.Achievements
{
    /// <summary>
    /// Supplies the per-platform container bindings that DiAchievementSystemInstaller asks for
    /// through these overrides.
    /// </summary>
    public class DiAchievementSystemInstallerExampe : DiAchievementSystemInstaller
    {
        /// <summary>
        /// Installs IAchievementSystem containter object for Android platform
        /// By default it will bind AndroidAchievementsContainer class object
        /// but you can configure your own extended version of container
        /// in order to feed with Android achievements IDs description
        /// </summary>
        protected override void InstallAndroidContainer()
        {
            // AsSingle shares one container instance across every IAchievementsContainer request
            // on Android.
            Container.Bind<IAchievementsContainer>().To<AndroidAchievementsContainer>().AsSingle();
        }

        /// <summary>
        /// Installs IAchievementSystem containter object for iOS platform
        /// By default it will bind iOSAchievementsContainer class object
        /// but you can configure your own extended version of container
        /// in order to feed with iOS achievements IDs description
        /// </summary>
        protected override void InstalliOSContainer()
        {
            // Same single shared instance, bound to the iOS container.
            Container.Bind<IAchievementsContainer>().To<iOSAchievementsContainer>().AsSingle(); ;
        }
    }
}
