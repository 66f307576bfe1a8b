using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Zaltanix.Core.Analytics;
using Zaltanix.Kongregate.Analytics.Collectors;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.inapp;

namespace zaltanix.inapp
{
	// Buys a pack: the device's store takes the payment, then the server checks the receipt and gives the pack.
	// The game's subclass adds its analytics around each step.
	public abstract class InAppSystem : MonoBehaviour, IInAppSystem
	{
		public enum EServerCheckError
		{
			NO_RECEIPT,
			SERVER_REJECTED
		}

		[Inject] protected IAnalyticsProvider _analyticsProvider;
		[Inject] protected INativeInAppSystem _nativeInAppSystem;
		[Inject] private CallFactory callFactory;

		private bool purchasing;

		public static string GetIDFA()
		{
			return CommonPropsCollector.GetIDFA();
		}

		public virtual void Purchase(InAppStaticModel inApp, string context, OnPurchase purchaseFinishedAction)
		{
			DoPurchase(inApp, (result, call) =>
			{
				if (purchaseFinishedAction != null)
					purchaseFinishedAction(result);
			});
		}

		public virtual void Purchase(InAppStaticModel inApp, string context, OnPurchaseEnds onPurchaseEnds)
		{
			DoPurchase(inApp, (result, call) =>
			{
				if (onPurchaseEnds != null)
					onPurchaseEnds(result, call);
			});
		}

		private void DoPurchase(InAppStaticModel inApp, OnPurchaseEnds finish)
		{
			if (purchasing)
			{
				finish(PURCHASE_RESULT.IN_PROCESS, null);
				return;
			}
			purchasing = true;
			_nativeInAppSystem.Purchase(inApp.Sku, result =>
			{
				if (result != PURCHASE_RESULT.SUCCESS)
				{
					if (result == PURCHASE_RESULT.ERROR)
						SendErrorBeforeValidationPurchaseEvent();
					End(finish, result, null);
					return;
				}
				if (string.IsNullOrEmpty(_nativeInAppSystem.receipt))
				{
					SendServerCheckFailedAnalytic(inApp, EServerCheckError.NO_RECEIPT);
					End(finish, PURCHASE_RESULT.ERROR, null);
					return;
				}
				CallInApp call = callFactory.Create<CallInApp>();
				call.inApp = inApp.id;
				call.receipt = _nativeInAppSystem.receipt;
				call.key = _nativeInAppSystem.signature;
				call.Call(callObject =>
				{
					SendServerCheckSuccessAnalytic(inApp, call);
					_nativeInAppSystem.FinishTransactions();
					End(finish, PURCHASE_RESULT.SUCCESS, call);
				}, callObject =>
				{
					SendServerCheckFailedAnalytic(inApp, EServerCheckError.SERVER_REJECTED);
					End(finish, PURCHASE_RESULT.ERROR, call);
				});
			});
		}

		private void End(OnPurchaseEnds finish, PURCHASE_RESULT result, CallInApp call)
		{
			purchasing = false;
			finish(result, call);
		}

		protected virtual void SendServerCheckSuccessAnalytic(InAppStaticModel inApp, CallInApp callInApp)
		{
			_analyticsProvider.SendEvent(new DesignEvent(inApp.id, null, new[] { "InApps", "Server", "Success" }));
		}

		protected virtual void SendServerCheckFailedAnalytic(InAppStaticModel inApp, EServerCheckError error)
		{
			var parameters = new Dictionary<string, string> { { "error", error.ToString() } };
			_analyticsProvider.SendEvent(new DesignEvent(inApp.id, parameters, new[] { "InApps", "Server", "Failed" }));
		}

		public virtual void SendErrorBeforeValidationPurchaseEvent()
		{
			var parameters = new Dictionary<string, string> { { "error", _nativeInAppSystem.storePurchaseError ?? string.Empty } };
			_analyticsProvider.SendEvent(new DesignEvent("PurchaseError", parameters, new[] { "InApps", "Native", "Failed" }));
		}
	}
}
