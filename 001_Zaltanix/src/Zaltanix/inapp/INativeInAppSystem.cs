using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace zaltanix.inapp
{
	// The device's store: started once (its settings and products), its products, a purchase and the proof of the last
	// one (receipt and signature).
	public interface INativeInAppSystem
	{
		Dictionary<string, NativeInApp> nativeInApps { get; }
		bool areNativeInAppsLoaded { get; }
		PURCHASE_RESULT lastPurchaseResult { get; }
		string receipt { get; }
		string receiptId { get; }
		string signature { get; }
		string storePurchaseError { get; }
		ObscuredBool isTestAccount { get; }

		void Initialize();
		void Purchase(string sku, OnPurchase newPurchaseCallback);
		void FinishTransactions();
		void EnableAutoConfirm();
	}
}
