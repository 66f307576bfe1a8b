/*
 * Specialises the base sales system. Hooks around each purchase start the in-app attempt with the
 * "SALE" context and report outcomes to analytics with a status string, the inherited native
 * system's receipt or error, and a collector event keyed by the in-app system's LastAttempId.
 * RefreshWarehouses rebuilds the sales warehouse from scratch out of the player's regular and
 * custom sales.
 */
using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.corebase;
using zaltanix.inapp;
using Zaltanix.Kernel;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Sales;
using UnityEngine;
using Zenject;
using Assets.Zaltanix.Kongregate.Analytics.Collectors;
using Zaltanix.Rings.InApp;

namespace Zaltanix.Rings.Systems.RingsSalesSystem
{
    public class RingsSalesSystem : SalesSystem
    {
        [Inject] private IWarehouse<ISale> _salesWarehouse;
        [Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;
        [Inject] private SaleFactory _saleFactory;
        
        [Inject] private RingsInAppSystem _ringsInAppSystem;

		[Inject]
		private KongregateRingsController kongregateController;

		[Inject]
		private IAPAttempCollector iapAttempCollector;
		[Inject]
		private IAPFailsCollector iapFailsCollector;
		[Inject]
     	private IAPTransactionCollector iapTransactionCollector;


        /// <summary>
        /// On success the transaction event is built for the sale's in-app model and reported as
        /// "SUCCESS" with the native receipt.
        /// </summary>
        protected override void OnPurchaseCompleted(ISale sale)
        {
			Dictionary<string,object> analyticsEvent = iapTransactionCollector.CollectFromInApp(_ringsInAppSystem.LastAttempId,(RingsInAppStaticModel)sale.InApp,0,"SALE",_nativeInAppSystem.receiptId, null);

			kongregateController.API.Analytics.FinishPurchase("SUCCESS", _nativeInAppSystem.receipt, analyticsEvent);
        }
		
		
        protected override void OnPurchaseReceiptFail(ISale sale)
        {
			Dictionary<string,object> analyticsEvent = iapFailsCollector.Collect(_ringsInAppSystem.LastAttempId);
			// A receipt failure is reported only when the collector returns an event, while
			// OnPurchaseFail reports even when it returns null.
			if(analyticsEvent != null){
				kongregateController.API.Analytics.FinishPurchase("RECEIPT_FAIL", _nativeInAppSystem.receipt, analyticsEvent);
			}
        }

		
        protected override void OnPurchaseFail(ISale sale)
        {
			Dictionary<string,object> analyticsEvent = iapFailsCollector.Collect (_ringsInAppSystem.LastAttempId);
			// A plain failure sends the store's purchase error instead of a receipt.
			kongregateController.API.Analytics.FinishPurchase ("FAIL", _nativeInAppSystem.storePurchaseError, analyticsEvent);
        }

        protected override void OnBeforeStartPurchase(ISale sale)
        {
            // The in-app static model and context are set before StartPurchase begins the attempt.
            _ringsInAppSystem.inAppStatic = sale.InApp;
            _ringsInAppSystem.context = "SALE";
            _ringsInAppSystem.StartPurchase(sale.InApp,"SALE");
        }

        /// <summary>
        /// Finishes pending native transactions first, then turns automatic confirmation back on.
        /// </summary>
        protected void FinishIos()
        {
            _nativeInAppSystem.FinishTransactions();
            _nativeInAppSystem.EnableAutoConfirm();
        }

        /// <summary>
        /// Clearing first drops sales that are no longer in the dynamic model. Regular sales go
        /// through AssignSale, custom sales are only registered, and references are resolved once
        /// after both passes.
        /// </summary>
        public override void RefreshWarehouses()
        {
            //remove all sales to avoid conflicts
            _salesWarehouse.Clear();

            //iterate all sales
            foreach (string saleId in _gameDynamicModel.Sales)
            {
                // Ids with no dynamic sale are skipped, so they get no warehouse entry.
                var saleDyn = _gameDynamicModel.GetSale(saleId);

                if (saleDyn == null)
                {
                    continue;
                }

                //create a new sale instance
                var sale = _saleFactory.Create();
                sale.AssociateWith(saleDyn);

               //register sale in warehouse
                _salesWarehouse.Register(saleId, sale);

                //append sale to knownSaleIds if needed
                AssignSale(sale);
            }
			

			//append custom sales
			var dynamicModel = (RingsGameDynamicModel)_gameDynamicModel;
			// Custom sales come from a dictionary on the game-specific dynamic model, keyed by the
			// id they are registered under.
			foreach (string customSaleId in dynamicModel.customSales.Keys)
			{
				RingsSaleDynamicModel customSaleDynamicModel = dynamicModel.customSales[customSaleId];
			
				if (customSaleDynamicModel == null)
				{
					continue;
				}
			
				//create a new sale instance
				var sale = _saleFactory.Create();

				sale.AssociateWith(customSaleDynamicModel);
			
				//register sale in warehouse
				_salesWarehouse.Register(customSaleId, sale);
			}

            //resolve all references in all new sales
            _salesWarehouse.ResolveAllReferences();
        }
    }
}
