using UnityEngine;

namespace zaltanix.kernel
{
	// Shown by the Kernel while it loads the scene it enters.
	public class LoadingScreen : MonoBehaviour
	{
	}
}
