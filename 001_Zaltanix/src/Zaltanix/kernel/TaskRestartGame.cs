using UnityEngine.SceneManagement;
using zaltanix.taskmanager;
using Zenject;

namespace zaltanix.kernel
{
	// The last of RestartManager's restartTasks: the game starts over as it started, with a new ProjectContext (a new
	// Kernel, new controllers and models) from the Kernel's first scene, login included.
	public class TaskRestartGame : Task
	{
		[Inject]
		private Kernel kernel;

		protected override void DoStart()
		{
			string firstScene = kernel.settings.scenes[0].sceneName;
			Complete();
			DestroyImmediate(ProjectContext.Instance.gameObject);
			SceneManager.LoadScene(firstScene);
		}
	}
}
