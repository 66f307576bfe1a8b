using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.inapp
{
	// The device store reached through the Prime31 plugins. There is no store on this host: the product data are the
	// game's in-apps at the prices the game lists (in dollars), and a purchase gets the store's answer below, a failure
	// unless a test sets another.
	public abstract class NativeInAppSystemPrime31 : NativeInAppSystem
	{
		public PURCHASE_RESULT storeAnswer = PURCHASE_RESULT.ERROR;

		public override void RequestInAppsData()
		{
			base.RequestInAppsData();
			var data = (Zaltanix.Rings.Base.RingsGameStaticModel)Zenject.ProjectContext.Instance.Container.Resolve<zaltanix.corebase.IGameStaticModel>();
			foreach (string id in data.InApps)
			{
				var inApp = data.GetInApp(id);
				nativeInApps[inApp.Sku] = new NativeInApp(inApp.Sku, id, inApp.description, "$" + inApp.pseudoprice.ToString(System.Globalization.CultureInfo.InvariantCulture), "$", "USD", inApp.pseudoprice);
			}
			Debug.Log("#InApp# No store on this device: the game's " + nativeInApps.Count + " products at the game's prices");
			OnInAppsDataReceived(nativeInApps);
			areNativeInAppsLoaded = true;
		}

		protected abstract void OnInAppsDataReceived(Dictionary<string, NativeInApp> products);

		void Update()
		{
			if (lastPurchaseResult != PURCHASE_RESULT.IN_PROCESS)
				return;
			Debug.Log("#InApp# No store on this device: the purchase ends " + storeAnswer);
			if (storeAnswer == PURCHASE_RESULT.SUCCESS)
			{
				receiptId = "LOCAL-" + System.Guid.NewGuid();
				receipt = receiptId;
			}
			else
			{
				storePurchaseError = storeAnswer.ToString();
			}
			lastPurchaseResult = storeAnswer;
		}
	}
}
