using Zenject;

namespace Zaltanix.Core.Game.Base.Model.IncrementalSales
{
	public class IncrementalSaleFactory : Factory<IIncrementalSale>
	{
	}
}
