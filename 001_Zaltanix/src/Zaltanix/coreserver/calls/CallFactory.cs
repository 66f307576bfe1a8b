using Zenject;

namespace zaltanix.coreserver.calls
{
	/// <summary>
	/// Makes any call through the container, so it gets its settings and models injected.
	/// </summary>
	public class CallFactory
	{
		[Inject]
		private DiContainer container;

		public T Create<T>() where T : CallBase
		{
			return container.Instantiate<T>();
		}
	}
}
