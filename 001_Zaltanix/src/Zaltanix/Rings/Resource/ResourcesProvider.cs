/*
 * Drives resource-spending purchases behind confirmation popups. PurchaseIngame and
 * CheckHaveResources compare the player's balance with the cost. If the balance covers it, the
 * popup's accept runs the purchase or reports success. If not, accepting buys the smallest
 * suitable in-app pack first, then retries the in-game purchase. The current item, the missing
 * amount and the result callbacks live in fields, so only one flow runs at a time. A new call
 * overwrites the state of any earlier one. A successful in-game purchase is reported to analytics
 * as an economy transaction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using zaltanix.resources;
using zaltanix.inapp;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zaltanix.ExtensionMethods;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Config;
using Zaltanix.Rings.UI;
using global::Assets.Zaltanix.Kongregate.Analytics.Collectors;

namespace Zaltanix.Rings.Resource
{
    public class ResourcesProvider : MonoBehaviour
    {
        /// <summary>
        /// Created lazily by the resources getter or by OnInject, so conversion lookups never hit
        /// null.
        /// </summary>
        private ResourcesWarehouse _resources;
        [Inject]
        private IInGameSystem _inGameSystem;
        [Inject]
        public EconomyTransactionsCollector economyTransactionsCollector;
        [Inject]
        public KongregateRingsController kongregateController;
        [Inject]
        private IInAppSystem _inAppSystem;
        [Inject]
        private UserController _userController;

        private string _currentResource;
        private int _currentAmount;
        /// <summary>
        /// The shortfall between owned and required amounts, set by both entry points and read by
        /// OnPurchaseGemsAccepted.
        /// </summary>
        private int _neededAmount;
        private InGameStaticModel _currentIngame;
        private InAppStaticModel _currentInapp;
        /// <summary>
        /// Stored callbacks that report the flow's outcome. They stay null when the caller passes
        /// none, and every invocation checks for that.
        /// </summary>
        private Action<bool> finishPurchaseIngameCallback;
        private Action<bool> finishCheckResourcesCallback;

        public ResourcesWarehouse resources
        {
            get
            {
                if (_resources == null)
                {
                    _resources = new ResourcesWarehouse();
                }
                return _resources;
            }
            set
            {
                _resources = value;
            }
        }

        private string gems
        {
            get
            {
                return RESOURCE_TYPE.GEMS.Description();
            }
        }

        [Inject]
        public IGameStaticModel _gameStaticModel { get; private set; }

        private RingsGameStaticModel ringsStaticModel
        {
            get
            {
                return (RingsGameStaticModel) _gameStaticModel;
            }
        }

        [Inject]
        private void OnInject()
        {
            if (_resources == null)
            {
                _resources = new ResourcesWarehouse();
            }
        }

        public void PurchaseIngame(InGameStaticModel currentIngame, Action<bool> _finishCallback = null)
        {
            // A null item ends at once with false and opens no popup.
            if (currentIngame == null)
            {
                if (_finishCallback != null)
                {
                    _finishCallback(false);
                }
                return;
            }

            _currentIngame = currentIngame;
            finishPurchaseIngameCallback = _finishCallback;
            int ownedAmount = _userController.GetResourceAmount(currentIngame.resource);
            // Example: owning 80 of a cost of 50 opens the plain confirmation. Owning 30 stores 20
            // as the shortfall and routes accept into the in-app pack path.
            if (ownedAmount >= currentIngame.amount)
            {
                MenuProvider.EnableResourcePopup(_currentIngame.resource, currentIngame.amount, _currentIngame.result_resource, _currentIngame.amount_result, OnPurchaseIngameAccepted, null, null);
            }
            else
            {
                int missingAmount = currentIngame.amount - ownedAmount;
                _neededAmount = missingAmount;
                MenuProvider.EnableResourcePopup(_currentIngame.resource, currentIngame.amount, _currentIngame.result_resource, _currentIngame.amount_result, OnPurchaseGemsAccepted, null, null);
            }
        }

        /// <summary>
        /// Picks the pack that covers _neededAmount, using InApps in list order.
        /// </summary>
        public void OnPurchaseGemsAccepted()
        {
            int previousAmount = -1;
            _currentInapp = null;
            foreach (string inAppId in ringsStaticModel.InApps)
            {
                InAppStaticModel inApp = ringsStaticModel.GetInApp(inAppId);
                // In effect, this takes the first pack whose amount1 is at least the shortfall.
                // Example: a need of 120 with packs 100, 500, 1200 skips 100 and picks 500.
                if (previousAmount < _neededAmount && inApp.amount1 >= _neededAmount)
                {
                    _currentInapp = inApp;
                    break;
                }
                previousAmount = inApp.amount1;
            }

            // If no pack is large enough, nothing is bought and no callback fires.
            if (_currentInapp != null)
            {
                OnPurchaseInappAccepted();
            }
        }

        public void OnPurchaseInappAccepted()
        {
            _inAppSystem.Purchase(_currentInapp, "ShopSectionWidget", OnPurchaseInappFinished);
        }

        public void OnPurchaseIngameAccepted()
        {
            // Re-checks the balance because an in-app purchase may have just topped it up. If it
            // is still short, nothing happens and no callback fires.
            if (_userController.GetResourceAmount(_currentIngame.resource) >= _currentIngame.amount)
            {
                MenuProvider.LoadingOn();
                // The loading overlay stays on until the in-game system answers.
                _inGameSystem.Purchase(_currentIngame, "ShopSectionWidget", result =>
                {
                    MenuProvider.LoadingOff();
                    OnPurchaseFinished(result);
                });
            }
        }

        /// <summary>
        /// Only success continues to the in-game purchase. Errors and cancels report false to the
        /// purchase callback, and errors also show a popup.
        /// </summary>
        private void OnPurchaseInappFinished(PURCHASE_RESULT result)
        {
            bool succeeded = result == PURCHASE_RESULT.SUCCESS;
            switch (result)
            {
                case PURCHASE_RESULT.ERROR:
                    OnPurchaseError();
                    if (finishPurchaseIngameCallback != null)
                    {
                        finishPurchaseIngameCallback(succeeded);
                    }
                    break;
                case PURCHASE_RESULT.CANCEL:
                    if (finishPurchaseIngameCallback != null)
                    {
                        finishPurchaseIngameCallback(succeeded);
                    }
                    break;
                case PURCHASE_RESULT.SUCCESS:
                    OnPurchaseIngameAccepted();
                    break;
            }
        }

        private void OnPurchaseFinished(PURCHASE_RESULT result)
        {
            bool succeeded = false;
            switch (result)
            {
                case PURCHASE_RESULT.ERROR:
                    OnPurchaseError();
                    break;
                case PURCHASE_RESULT.CANCEL:
                    break;
                case PURCHASE_RESULT.SUCCESS:
                    succeeded = true;
                    break;
            }

            // The caller hears the outcome before analytics are sent.
            if (finishPurchaseIngameCallback != null)
            {
                finishPurchaseIngameCallback(result == PURCHASE_RESULT.SUCCESS);
            }

            if (succeeded)
            {
                List<EconomyTransactionsCollector.resourceDigest> digests = new List<EconomyTransactionsCollector.resourceDigest>();
                // The spent resource is logged as a negative change.
                EconomyTransactionsCollector.resourceDigest digest = economyTransactionsCollector.GetResourceDigest("resource", _currentIngame.resource, -_currentIngame.amount);
                digests.Add(digest);

                string resultType = "resource";
                // The result's type comes from a substring of its id: "fragment", then "rune",
                // otherwise "resource".
                if (_currentIngame.result_resource.Contains("fragment"))
                {
                    resultType = "fragment";
                }
                else if (_currentIngame.result_resource.Contains("rune"))
                {
                    resultType = "rune";
                }

                int goldChange = 0;
                if (_currentIngame.result_resource == "gold")
                {
                    goldChange = -_currentIngame.amount_result;
                }
                int gemsChange = -_currentIngame.amount;

                digest = economyTransactionsCollector.GetResourceDigest(resultType, _currentIngame.result_resource, _currentIngame.amount_result);
                digests.Add(digest);

                // Example: a cost of 50 for 1000 gold gives "-50 gems, 1000 gold".
                string description = -_currentIngame.amount + " gems, " + _currentIngame.amount_result + " " + _currentIngame.result_resource;
                Dictionary<string, object> economyData = economyTransactionsCollector.CollectEconomy("Ingame Purchase", description, gemsChange, goldChange, economyTransactionsCollector.GetDigestList(digests), "Ingame Purchase");
                // A null result from the collector means no analytics event is sent.
                if (economyData != null)
                {
                    kongregateController.API.Analytics.AddEvent("economy_transactions", economyData);
                }
            }
        }

        private void OnPurchaseError()
        {
            string title = LanguageWrapper.Get("ME_ERROR_PURCHASE_TITLE", LanguageSheetType.MESSAGES);
            string message = LanguageWrapper.Get("ME_ERROR_PURCHASE_MSG", LanguageSheetType.MESSAGES);
            MenuProvider.EnablePopup(title, message, null, null);
        }

        private void OnHaveResources()
        {
            if (finishCheckResourcesCallback != null)
            {
                finishCheckResourcesCallback(true);
            }
        }

        /// <summary>
        /// Works like PurchaseIngame for an arbitrary resource. If the balance is short, the popup
        /// shows the gem cost of the shortfall rather than the resource amount.
        /// </summary>
        public void CheckHaveResources(string _resource, int _amount, string _resourceResult, int _amountResult, Action<bool> _finishCallback = null)
        {
            _currentResource = _resource;
            _currentAmount = _amount;
            finishCheckResourcesCallback = _finishCallback;
            int ownedAmount = _userController.GetResourceAmount(_resource);
            bool hasEnough = ownedAmount >= _currentAmount;
            if (hasEnough)
            {
                // Accepting here reports true at once. It does not deduct anything.
                MenuProvider.EnableResourcePopup(_resource, _amount, _resourceResult, _amountResult, OnHaveResources, null, null);
            }
            else
            {
                int missingAmount = _amount - ownedAmount;
                _neededAmount = missingAmount;
                // The shortfall is converted to premium currency using the resource's range table.
                int premiumCost = CalculateConversionToPremium(_currentResource, _neededAmount);
                MenuProvider.EnableResourcePopup(gems, premiumCost, _resourceResult, _amountResult, OnPurchaseGemsAccepted, null, null);
            }
        }

        /// <summary>
        /// Re-reads the balance with the amount stored by CheckHaveResources and reports whether it
        /// now suffices.
        /// </summary>
        public void OnCheckResourcesAccepted()
        {
            int ownedAmount = _userController.GetResourceAmount(_currentResource);
            bool hasEnough = ownedAmount >= _currentAmount;
            if (finishCheckResourcesCallback != null)
            {
                finishCheckResourcesCallback(hasEnough);
            }
        }

        private int CalculateConversionToPremium(string _resource, int _amount)
        {
            // The resource's interpolate_conversion flag chooses between interpolated and
            // range-step conversion.
            ResourceStaticModel resourceModel = _gameStaticModel.GetResource(_resource);
            if (resourceModel.interpolate_conversion)
            {
                return resources.InterpolatedValueByRange(_amount, resourceModel.premium_conversion_range, resourceModel.premium_conversion_value);
            }
            return resources.ValueByRange(_amount, resourceModel.premium_conversion_range, resourceModel.premium_conversion_value);
        }
    }
}
