using Zenject;

namespace zaltanix.coreserver.calls
{
	/// <summary>
	/// The factory of a call (each call's nested Factory): Create builds the call through the container, so its
	/// [Inject] constructor, fields and methods are filled.
	/// </summary>
	public class CallCreator<T> : Factory<T> where T : CallBase
	{
	}
}
