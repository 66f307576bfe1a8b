using UnityEngine;
using UnityEngine.UI;
using zaltanix.kernel;
using Zenject;

namespace zaltanix.game.ui
{
	// The boot screen of Start_Rings: shows the loading progress, and enters the game scene.
	public class SplashScreen : MonoBehaviour
	{
		public const int SCENE_GAME_ID = 1;

		public Text downloadingText;
		public Slider progressBar;

		[Inject]
		private Kernel kernel;

		public void SetProgress(int progress)
		{
			if (progressBar != null)
				progressBar.value = progress;
		}

		public void OnEnterButtonClick()
		{
			kernel.EnterScene(kernel.settings.GetSceneById(SCENE_GAME_ID));
		}
	}
}
