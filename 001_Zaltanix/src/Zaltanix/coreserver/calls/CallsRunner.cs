using UnityEngine;

namespace zaltanix.coreserver.calls
{
	/// <summary>
	/// The object that lives across scenes and runs the calls' requests as coroutines.
	/// </summary>
	public class CallsRunner : MonoBehaviour
	{
	}
}
