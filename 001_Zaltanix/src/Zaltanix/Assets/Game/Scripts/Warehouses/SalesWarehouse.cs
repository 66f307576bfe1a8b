using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zenject;

namespace Zaltanix.Assets.Game.Scripts.Warehouses
{
	/// <summary>
	/// The sales offered to the player; a sale is resolved when the pack it sells is found in the static data.
	/// </summary>
	public class SalesWarehouse : DataWarehouse<ISale>
	{
		[Inject]
		protected IGameStaticModel _gameStaticModel;

		protected override bool ResolveReferences(ISale model)
		{
			if (string.IsNullOrEmpty(model.InAppId))
				return true;
			model.InApp = _gameStaticModel.GetInApp(model.InAppId);
			return model.InApp != null;
		}
	}
}
