using System;
using UnityEngine;

namespace zaltanix.kernel
{
	public class KernelSettings : ScriptableObject
	{
		public SceneModel[] scenes;

		public SceneModel GetSceneById(int id)
		{
			return Array.Find(scenes, scene => scene.id == id);
		}

		public SceneModel GetSceneByName(string sceneName)
		{
			return Array.Find(scenes, scene => scene.sceneName == sceneName);
		}

		public int GetSceneIndexById(int id)
		{
			return Array.FindIndex(scenes, scene => scene.id == id);
		}
	}
}
