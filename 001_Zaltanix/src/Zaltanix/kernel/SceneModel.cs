using System;

namespace zaltanix.kernel
{
	[Serializable]
	public class SceneModel
	{
		public int id;
		public string sceneName;
	}
}
