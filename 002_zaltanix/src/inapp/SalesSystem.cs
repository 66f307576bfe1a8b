/*
 * Sells server-defined sales in three stages. First the sale's in-app is bought on the device
 * through the native purchase system. The resulting receipt is then sent to the server with
 * CallPurchaseSale, and finally the returned tid is checked with CallTestTid. A failure at any
 * stage sets LastOperationError, runs a virtual hook, sends a failure analytic and calls
 * onFailure; full success sends a purchase analytic and then calls onSuccess. Refresh and each
 * successful server purchase rebuild the sales warehouse from the player's dynamic model, removing
 * every sale first when the server reports noSales.
 */
using UnityEngine;
using Zenject;
using zaltanix.coreserver.calls;
using System;
using Zaltanix.Core.Game.Base.Model.Sales;
using zaltanix.coreserver.calls.inapp;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.corebase;
using Zaltanix.Core.Analytics;
using System.Collections.Generic;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;
using zaltanix.kernel;
using Zaltanix.Core.Game.Funnel;

namespace zaltanix.inapp
{
    public class SalesSystem : ISalesSystem, IInitializable
    {
        #region Errors

        /// <summary>
        /// Purchase stage that failed: INVALID_TOKEN for the tid check, NATIVE_CANCELED or
        /// NATIVE_ERROR for the device purchase, SERVER_ERROR for the server purchase.
        /// </summary>
        public enum EError
        {
            NONE,
            INVALID_TOKEN,
            NATIVE_CANCELED,
            NATIVE_ERROR,
            SERVER_ERROR
        }

        public EError LastOperationError { get; private set; }
        /// <summary>
        /// Set from failing server replies; Refresh also sets it from successful replies.
        /// </summary>
        public int LastServerErrorCode { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Subclass hooks. Each runs before LastOperationError is set, before the analytic is sent
        /// and before the caller's callback.
        /// </summary>
        protected virtual void OnPurchaseCompleted(ISale sale)
        {
        }        
        protected virtual void OnPurchaseReceiptFail(ISale sale)
        {
        }
        protected virtual void OnPurchaseFail(ISale sale)
        {
        }
        protected virtual void OnBeforeStartPurchase(ISale sale)
        {
        }

        #endregion

        #region Injection

        [Inject] private CallTestTid.Factory _testInAppFactory;
        [Inject] private CallRefreshSales.Factory _refreshFactory;
        [Inject] private CallPurchaseSale.Factory _purchaseSaleFactory;
        [Inject] private SaleFactory _saleFactory;
        [Inject] private IWarehouse<ISale> _salesWarehouse;
        [Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;
        [Inject] private IGameStaticModel _gameStaticModel;
        [Inject] private IAnalyticsProvider _analyticsProvider;
        [Inject] private AnalyticsSettings _analyticsSettings;
        [Inject] private RestartManager _restartManager;
        [Inject] protected INativeInAppSystem _nativeInAppSystem;
        [Inject(Id = "localplayer")] private UserModel _userModel;
        [Inject] private FunnelSystem _funnelSystem;

        #endregion

        #region Public API

        /// <summary>
        /// An unknown id calls onFailure at once without resetting the error fields, so they keep
        /// their previous values.
        /// </summary>
        public void Purchase(string id, Action<CallPurchaseSale> onSuccess, Action onFailure)
        {
            var sale = _salesWarehouse.Find(id);
            {
                if (sale == null)
                {
                    onFailure();

                    return;
                }
            }
            LastOperationError = EError.NONE;
            LastServerErrorCode = 0;

            OnBeforeStartPurchase(sale);

            // The nested lambdas run in order: device purchase, then server purchase, then tid
            // check. A CANCEL result maps to NATIVE_CANCELED and any other non-success result to
            // NATIVE_ERROR. The receipt-fail hook runs for both a server error and an invalid
            // token.
            PurchaseInAppInDevice(sale.InApp, () => PurchaseSaleInServer(sale,
                (purchase) => CheckInAppPurchaseValidity(purchase.tid, () => { OnPurchaseCompleted(sale); LastOperationError = EError.NONE; SendPurchaseAnalytic(sale); onSuccess(purchase); },
                                                                       () => { OnPurchaseReceiptFail(sale); LastOperationError = EError.INVALID_TOKEN; SendPurchaseFailedAnalytic(sale, LastOperationError); onFailure(); }),
                                                             () => { OnPurchaseReceiptFail(sale); LastOperationError = EError.SERVER_ERROR; SendPurchaseFailedAnalytic(sale, LastOperationError); onFailure(); }),
                                           (canceled) => { OnPurchaseFail(sale); LastOperationError = canceled ? EError.NATIVE_CANCELED : EError.NATIVE_ERROR; SendPurchaseFailedAnalytic(sale, LastOperationError); onFailure(); });
        }
        public void Refresh(Action onSuccess, Action onFailure)
        {
            var call = _refreshFactory.Create() as CallRefreshSales;
            // When the server reports noSales, sale keys are copied to a list first so that
            // RemoveSale does not change the collection being enumerated. The warehouse is rebuilt
            // in both branches before onSuccess.
            call.Call((reply) => { LastServerErrorCode = reply.errorCode; var refreshSales = reply as CallRefreshSales; if (refreshSales.noSales) { List<string> keys = new List<string>(); foreach (var key in _gameDynamicModel.Sales) { keys.Add(key); } for (int i = 0; i < keys.Count; i++) { _gameDynamicModel.RemoveSale(keys[i]); } } RefreshWarehouses(); onSuccess(); },
                             (reply) => { LastServerErrorCode = reply.errorCode; onFailure(); });
        }

        #endregion

        #region SaleBusinessLogic

        /// <summary>
        /// A null in-app fails as not canceled, which becomes NATIVE_ERROR. Pending store
        /// transactions are finished first, and the inactivity check stays disabled until the
        /// native callback runs.
        /// </summary>
        protected void PurchaseInAppInDevice(InAppStaticModel inApp, Action onSuccess, Action<bool> onFailure)
        {
            if (inApp == null)
            {
                onFailure(false); return;
            }
            _nativeInAppSystem.FinishTransactions();
            _restartManager.isInactivityCheckDisabled = true;
            // If the native system is already IN_PROCESS, it drops this request, so neither
            // success nor failure runs here.
            _nativeInAppSystem.Purchase(inApp.Sku, (PURCHASE_RESULT result) => { _restartManager.isInactivityCheckDisabled = false; if (result == PURCHASE_RESULT.SUCCESS) { onSuccess(); } else { onFailure(result == PURCHASE_RESULT.CANCEL); } });
        }

        protected void PurchaseSaleInServer(ISale sale, Action<CallPurchaseSale> onSuccess, Action onFailure)
        {
            if (sale == null) { onFailure(); return; }
 
            // The call reads the native system's latest receipt, receipt id and signature, so it
            // must be built after the device purchase succeeded.
            var call = _purchaseSaleFactory.Create() as CallPurchaseSale;
            {
                call.saleId = sale.Id;
                call.inApp = sale.InAppId;
                call.inApp = sale.InApp.id;
                call.receipt = _nativeInAppSystem.receipt;
                call.PurchaseID = _nativeInAppSystem.receiptId;
                // The indexer throws if the sku is not in nativeInApps, so product data for it
                // must already be loaded.
                NativeInApp inApp= _nativeInAppSystem.nativeInApps [sale.InApp.Sku];
                call.Idfa = InAppSystem.GetIDFA();
                call.Quantity = inApp.priceValue. ToString();
                call.QuantityStrign = inApp.price;
                call.CurrencyCode = inApp.currencyCode;
                call.PackName = sale.InApp.id;

                // The key is sent only when the store supplied a signature.
                if (!string.IsNullOrEmpty(_nativeInAppSystem.signature))
                {
                    call.key = _nativeInAppSystem.signature;
                }
            }
            call.Call((reply) =>
                      {
                          var purchase = reply as CallPurchaseSale;
                          if (purchase.noSales)
                          {
                              List<string> keys = new List<string>();
                              foreach (var key in _gameDynamicModel.Sales)
                              {
                                  keys.Add(key);
                              }
                              for(int i = 0; i < keys.Count; i++)
                              {
                                  _gameDynamicModel.RemoveSale(keys[i]);
                              }
                          }
                          // The warehouse is rebuilt before onSuccess, so the caller sees the
                          // updated sales.
                          RefreshWarehouses();

                          onSuccess(purchase);
                      },

                      (reply) => { LastServerErrorCode = reply.errorCode; onFailure(); });
        }

        /// <summary>
        /// The server check runs for real accounts, or for test accounts when test purchase
        /// analytics are enabled. A test account with that setting off succeeds without a server
        /// call.
        /// </summary>
        protected void CheckInAppPurchaseValidity(string serverToken, Action onSuccess, Action onFailure)
        {
            // check validity
            if (!_nativeInAppSystem.isTestAccount || _analyticsSettings.areTestPurchaseAnalyticsEnabled)
            {
                var call = _testInAppFactory.Create();
                call.tid = serverToken;
                call.Call((reply) => { onSuccess(); },
                          (reply) => { LastServerErrorCode = reply.errorCode; onFailure(); });
            }
            else
            {
                onSuccess();
            }
        }

        #endregion

        #region Warehouses

        /// <summary>
        /// Clears and re-registers a sale wrapper for each id in the dynamic model, skipping ids
        /// with no model. References are resolved only after all sales are registered, so sales can
        /// point at each other.
        /// </summary>
        public virtual void RefreshWarehouses()
        {
            _salesWarehouse.Clear();
            foreach (string saleId in _gameDynamicModel.Sales)
            {
                SaleDynamicModel sale = _gameDynamicModel.GetSale(saleId);
                if (sale == null)
                    continue;
                ISale instance = _saleFactory.Create();
                instance.AssociateWith(sale);

                _salesWarehouse.Register(saleId, instance);

                AssignSale(instance);
            }
            _salesWarehouse.ResolveAllReferences();
        }

        /// <summary>
        /// PlayerPrefs "CURRENT_SALE" holds the last sale id that was reported. With sales A and B,
        /// a refresh reports A, stores A, then reports B and stores B; the next refresh reports A
        /// again because the stored id is now B.
        /// </summary>
        protected void AssignSale(ISale sale)
        {
            string lastOfferedId = PlayerPrefs.GetString("CURRENT_SALE");
            if(lastOfferedId != sale.Id)
            {
                SendSaleAssignedAnalytic(sale);
                PlayerPrefs.SetString("CURRENT_SALE", sale.Id);
            }
        }

        #endregion

        #region Analytics

        /// <summary>
        /// Sends a business event with the native price data, a funnel "Purchased" event when
        /// funnel is 0 or more, and one addition event for each resource index of the in-app.
        /// </summary>
        protected void SendPurchaseAnalytic(ISale sale)
        {
            var nativeInApp = _nativeInAppSystem.nativeInApps[sale.InApp.Sku];
            var businessEvent = new BusinessEvent(sale.InApp.code, sale.InApp.id, nativeInApp.priceValue, nativeInApp.price, nativeInApp.currencyCode, "SALE", _nativeInAppSystem.receipt, _nativeInAppSystem.signature);
            _analyticsProvider.SendEvent(businessEvent);

            if (_userModel.funnel >= 0)
            {
                var designEvent = new DesignEvent(sale.Id, null, new string[] { "Sales", _funnelSystem.FunnelId, "Purchased" });
                _analyticsProvider.SendEvent(designEvent);
            }

            int n = sale.InApp.GetResourcesCount();
            for (int i = 0; i < n; i++)
            {
                var resourceType = sale.InApp.GetResourceType(i);
                var resourceAmount = sale.InApp.GetResourceAmount(i);

                var receiveResourceEvent = new ResourceEvent(ResourceEvent.EType.Addition, sale.InApp.code, sale.InApp.id, resourceAmount, resourceType);
                _analyticsProvider.SendEvent(receiveResourceEvent);
            }
        }

        /// <summary>
        /// A cancel sends "Sales/Canceled" plus a funnel event when funnel is 0 or more. Any other
        /// error sends an error event whose id is built from the enum name, for example
        /// "SALE_ERROR_SERVER_ERROR".
        /// </summary>
        protected void SendPurchaseFailedAnalytic(ISale sale, EError error)
        {
            if (error == EError.NATIVE_CANCELED)
            {
                var canceledEvent = new DesignEvent(sale.Id, null, new string[] { "Sales", "Canceled" });
                _analyticsProvider.SendEvent(canceledEvent);

                if (_userModel.funnel >= 0)
                {
                    var designEvent = new DesignEvent(sale.Id, null, new string[] { "Sales", _funnelSystem.FunnelId, "Canceled" });
                    _analyticsProvider.SendEvent(designEvent);
                }
            }
            else
            {
                var errorEvent = new ErrorEvent("SALE_ERROR_" + error, ErrorEvent.ESeverity.Error, "Failed to purchase sale with error " + error);
                _analyticsProvider.SendEvent(errorEvent);
            }
        }

        protected void SendSaleAssignedAnalytic(ISale sale)
        {
            var segments = new string[] { "Sales", "Assigned" };
            var designEvent = new DesignEvent(sale.Id, null, segments);
            _analyticsProvider.SendEvent(designEvent);
        }

        #endregion

        public void Initialize()
        {
            LastOperationError = EError.NONE;
        }
    }


}
