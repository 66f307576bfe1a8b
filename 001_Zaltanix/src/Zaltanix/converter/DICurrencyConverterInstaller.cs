using Zenject;

namespace zaltanix.converter
{
	// Binds the currency converter the in-app analytics use.
	public class DICurrencyConverterInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			Container.Bind<CurrencyConverter>().AsSingle();
		}
	}
}
