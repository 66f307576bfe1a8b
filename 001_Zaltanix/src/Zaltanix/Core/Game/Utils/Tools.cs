using UnityEngine;

namespace Zaltanix.Core.Game.Utils
{
	public static class Tools
	{
		// A copy of the prefab, and its component of type T (null when it has none).
		public static T Instantiate<T>(GameObject prefab) where T : Component
		{
			GameObject instance = Object.Instantiate(prefab);
			return instance.GetComponent<T>();
		}
	}
}
