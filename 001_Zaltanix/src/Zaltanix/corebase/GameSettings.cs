using UnityEngine;

namespace zaltanix.corebase
{
	public class GameSettings : ScriptableObject
	{
		public float APP_VERSION = 1f;
		public bool TUTORIAL_DISABLED;
		public string URL_GOOGLE_PLAY = "https://play.google.com/store/apps/details?id=com.zaltanix.rings";
	}
}
