using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using Zenject;

namespace Zaltanix.Core.Game.Server.Calls.InApp.Sales
{
	/// <summary>
	/// Has the server check the store's receipt of a sale's in-app purchase and give the sale's contents. The answer
	/// has the transaction id (tid) to check, and whether the player has no sales left.
	/// </summary>
	public class CallPurchaseSale : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[JsonProperty]
		public string tid;

		[JsonProperty]
		public bool noSales;

		[Inject]
		public CallPurchaseSale(CoreServerSettings settings)
		{
			command = "Sales/Purchase";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public string saleId
		{
			set { AddParameter("sale_id", value); }
		}

		[JsonIgnore]
		public string inApp
		{
			set { AddParameter("in_app", value); }
		}

		[JsonIgnore]
		public string receipt
		{
			set { AddParameter("receipt", value); }
		}

		[JsonIgnore]
		public string PurchaseID
		{
			set { AddParameter("purchase_id", value); }
		}

		[JsonIgnore]
		public string Idfa
		{
			set { AddParameter("idfa", value); }
		}

		[JsonIgnore]
		public string Quantity
		{
			set { AddParameter("quantity", value); }
		}

		[JsonIgnore]
		public string QuantityStrign
		{
			set { AddParameter("quantity_string", value); }
		}

		[JsonIgnore]
		public string CurrencyCode
		{
			set { AddParameter("currency_code", value); }
		}

		[JsonIgnore]
		public string PackName
		{
			set { AddParameter("pack_name", value); }
		}

		[JsonIgnore]
		public string key
		{
			set { AddParameter("key", value); }
		}

		public class Factory : CallCreator<CallPurchaseSale>
		{
		}
	}
}
