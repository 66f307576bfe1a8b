using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using zaltanix.taskmanager;
using Zaltanix.Messaging;
using Zenject;

namespace zaltanix.kernel
{
	public class Kernel : MonoBehaviour
	{
		public KernelSettings settings;
		public SceneModel currentScene;

		[Inject]
		private IMessageBus bus;

		private bool entering;

		void Start()
		{
			EnterScene(settings.scenes[0]);
		}

		public void EnterScene(SceneModel scene, LoadingScreen loadingScreen = null)
		{
			if (entering)
			{
				Debug.LogWarning("Kernel: already entering a scene, " + scene.sceneName + " ignored");
				return;
			}
			StartCoroutine(DoEnterScene(scene, loadingScreen));
		}

		private IEnumerator DoEnterScene(SceneModel scene, LoadingScreen loadingScreen)
		{
			entering = true;
			float startTime = Time.realtimeSinceStartup;
			if (loadingScreen != null)
				loadingScreen.gameObject.SetActive(true);
			if (currentScene != null)
			{
				Debug.Log("Kernel: leaving scene " + currentScene.sceneName);
				yield return RunTasks(SceneManager.GetSceneByName(currentScene.sceneName), true);
			}
			Debug.Log("Kernel: entering scene " + scene.sceneName);
			yield return SceneManager.LoadSceneAsync(scene.sceneName);
			currentScene = scene;
			entering = false;
			if (loadingScreen != null)
				loadingScreen.gameObject.SetActive(false);
			yield return RunTasks(SceneManager.GetSceneByName(scene.sceneName), false);
			Debug.Log("Kernel: scene " + scene.sceneName + " ready");
			bus.Notify(new LoadingEndEvent { scene = scene.sceneName, delta = Time.realtimeSinceStartup - startTime });
		}

		private IEnumerator RunTasks(Scene scene, bool exitTasks)
		{
			var lists = scene.GetRootGameObjects()
				.SelectMany(root => root.GetComponentsInChildren<TaskList>(true))
				.Where(list => list.runOnExit == exitTasks)
				.ToList();
			foreach (TaskList list in lists)
			{
				bool done = false;
				list.StartTasks(() => done = true);
				while (!done)
					yield return null;
			}
		}
	}
}
