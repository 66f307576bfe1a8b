using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using zaltanix.taskmanager;

namespace Zaltanix.ui
{
	// Loads a scene over the current one and completes when it is there; DoBeforeComplete joins it to what exists.
	public abstract class TaskLoadAdditiveScene : Task
	{
		public string sceneName;

		protected override void DoStart()
		{
			StartCoroutine(LoadScene());
		}

		private IEnumerator LoadScene()
		{
			if (!SceneManager.GetSceneByName(sceneName).isLoaded)
				yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
			DoBeforeComplete();
			Complete();
		}

		public abstract void DoBeforeComplete();
	}
}
