using UnityEngine;
using Zenject;

namespace zaltanix.ar
{
	// Runs the AR engine for an AR battle: while it runs the AR camera shows the world and the battle is placed on
	// the surface the player touches.
	public class ARManager : MonoBehaviour
	{
		[Inject] private IAREngine engine;

		public Camera ARCamera { get; set; }
		public Camera gameCamera { get; set; }
		public Transform surface;

		private bool running;

		public void StartEngine()
		{
			if (!engine.IsSupported())
			{
				Debug.LogWarning("#AR# This device has no AR: the engine does not start");
				return;
			}
			running = true;
			ARCamera.enabled = true;
			gameCamera.enabled = false;
		}

		public void StopEngine()
		{
			if (!running)
				return;
			running = false;
			ARCamera.enabled = false;
			gameCamera.enabled = true;
		}

		// Where the battle goes for a touch: the tracked surface, once the engine runs and has found one.
		public Transform CanPlaceAt(Vector2 screenPosition)
		{
			return running ? surface : null;
		}
	}
}
