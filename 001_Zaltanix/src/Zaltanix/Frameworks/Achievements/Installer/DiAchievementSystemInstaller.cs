using UnityEngine;
using Zenject;

namespace Zaltanix.Frameworks.Achievements.Installer
{
	/// <summary>
	/// Binds the achievements container of the platform the game runs on (Google Play's on Android, Game Center's on
	/// iOS); the game's installer says which class each one is.
	/// </summary>
	public abstract class DiAchievementSystemInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				InstalliOSContainer();
			else
				InstallAndroidContainer();
		}

		protected abstract void InstallAndroidContainer();

		protected abstract void InstalliOSContainer();
	}
}
