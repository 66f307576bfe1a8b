/*
 * Popup view for MultiPopupData. Initialize rewires every button and then fills the view. Refresh
 * sets the title and message and turns on one of three button groups according to the data type.
 * For resource popups it also fills two resource widgets, with a fallback chain for the result
 * icon. Accept and cancel close the popup first and then run the callback read beforehand, and
 * FreeResources removes all button listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DoozyUI;
using zaltanix.corebase;
using zaltanix.coreserver.calls.gachas;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.UI;
using Zenject;

namespace Zaltanix.Rings.UI
{
    public class MultiPopupUI : BasePopupUI
    {
        public TMP_Text titleLabel;
        public TMP_Text messageLabel;
        public ResourceWidget resourceWidget;
        public ResourceWidget resourceWidgetResult;
        public Button acceptConfirmationButton;
        public Button cancelConfirmationButton;
        public Button acceptResourcesButton;
        public Button cancelResourcesButton;
        public Button acceptAlertButton;

        public GameObject buttonsResources;
        public GameObject buttonsConfirmation;
        public GameObject buttonsAlert;
        [Inject]private IAssetProvider _assetProvider;

        /// <summary>
        /// Explicit cast of the base data: data of another type throws, and null stays null.
        /// </summary>
        private MultiPopupData data { get { return (MultiPopupData)baseData; } set { baseData = value; } }

        public override void Initialize()
        {
            base.Initialize();
            DoButtons();
            Refresh();
        }

        /// <summary>
        /// Each listener list is cleared before adding, so repeated Initialize calls leave exactly
        /// one handler per button.
        /// </summary>
        void DoButtons()
        {
            if(closeButton!=null)
            {
                closeButton.onClick.RemoveAllListeners();
                // The close button runs the accept path, so closing also invokes the accept
                // callback.
                closeButton.onClick.AddListener(OnAccept);
            }
            if (acceptConfirmationButton != null)
            {
                acceptConfirmationButton.onClick.RemoveAllListeners();
                acceptConfirmationButton.onClick.AddListener(OnAccept);
            }
            if (cancelConfirmationButton != null)
            {
                cancelConfirmationButton.onClick.RemoveAllListeners();
                cancelConfirmationButton.onClick.AddListener(OnCancel);
            }
            if (acceptResourcesButton != null)
            {
                acceptResourcesButton.onClick.RemoveAllListeners();
                acceptResourcesButton.onClick.AddListener(OnAccept);
            }
            if (cancelResourcesButton != null)
            {
                cancelResourcesButton.onClick.RemoveAllListeners();
                cancelResourcesButton.onClick.AddListener(OnCancel);
            }
            if (acceptAlertButton != null)
            {
                acceptAlertButton.onClick.RemoveAllListeners();
                acceptAlertButton.onClick.AddListener(OnAccept);
            }
        }

        void Refresh()
        {
            // With no data, the error is logged and the labels and buttons keep whatever they
            // showed before.
            if(data==null)
            {
                Debug.LogError("DATA NULL");
                return;
            }

           
            titleLabel.text = data.title;
            messageLabel.text = data.message;

            // A type matching none of the cases, such as MAX, leaves all three button groups as
            // they were.
            switch(data.type)
            {
                case MultiPopupData.TYPE_POPUP.CONFIRMATION:
                    buttonsResources.SetActive(false);
                    buttonsConfirmation.SetActive(true);
                    buttonsAlert.SetActive(false);
                    break;
                case MultiPopupData.TYPE_POPUP.ALERT:
                    buttonsResources.SetActive(false);
                    buttonsConfirmation.SetActive(false);
                    buttonsAlert.SetActive(true);
                    break;
                case MultiPopupData.TYPE_POPUP.RESOURCES:
                    // The first widget uses the crafting icon of resourceID with its amount.
                    var _wdata=new ResourceWidgetData(WidgetHelpers.GetCraftingIcon(data.resourceID,_assetProvider), data.amount, 0);
                    resourceWidget.Initialize(_wdata);

                    // The result icon tries the resource sprite first, then a hexagon character
                    // icon for "fragment_" ids, then the default big icon.
                    var _icon = WidgetHelpers.GetResourceSprite(data.resourceIDResult, _assetProvider);
                    if (_icon == null)
                    {
                        if (data.resourceIDResult.Contains("fragment_"))
                        {
                            // Drops the first nine characters, the length of "fragment_"; for
                            // example "fragment_hero1" becomes "hero1".
                            var _idChar = data.resourceIDResult.Remove(0, 9);
                            _icon = WidgetHelpers.GetCharacterIcon(_idChar, _assetProvider, ConfigResources.TYPE_ICON.HEXAGON);
                        }

                        //Default Icons
                        if (_icon == null)
                            _icon = WidgetHelpers.GetDefaultBigIcon(data.resourceIDResult, _assetProvider);
                    }
                    _wdata = new ResourceWidgetData(_icon, data.amountResult, 0);
                    resourceWidgetResult.Initialize(_wdata);

                    buttonsResources.SetActive(true);
                    buttonsConfirmation.SetActive(false);
                    buttonsAlert.SetActive(false);
                    break;
            }

            // Labels for the confirmation and resource buttons are set whatever the type. The
            // alert button's label is not set here.
            acceptConfirmationButton.gameObject.GetComponent<ButtonWidget>().textLabel.text = data.acceptText;
            cancelConfirmationButton.gameObject.GetComponent<ButtonWidget>().textLabel.text = data.cancelText;

            acceptResourcesButton.gameObject.GetComponent<ButtonWidget>().textLabel.text = data.acceptText;
            cancelResourcesButton.gameObject.GetComponent<ButtonWidget>().textLabel.text = data.cancelText;
        }

        /// <summary>
        /// Plays the confirm sound only when the audio collection exists. The callback is read
        /// before GoBackMenu and called after it, so it runs once this popup has closed.
        /// </summary>
        void OnAccept()
        {
            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play("ui_confirm");
            }

            var _callback = data.acceptCallback;
            GoBackMenu();
            if (_callback != null)
                _callback();
        }

        /// <summary>
        /// Same order as OnAccept, without the sound.
        /// </summary>
        void OnCancel()
        {
            var _callback = data.cancelCallback;
            GoBackMenu();
            if (_callback != null)
                _callback();
        }

        protected override void BlockingMenu()
        {
        }

        protected override void UnBlockingMenu()
        {
        }

        /// <summary>
        /// Listeners are removed after the base cleanup; Initialize adds them again.
        /// </summary>
        public override void FreeResources()
        {
            base.FreeResources();

            FreeButtons();
        }

        void FreeButtons()
        {
            if (closeButton != null)
            {
                closeButton.onClick.RemoveAllListeners();
            }
            if (acceptConfirmationButton != null)
            {
                acceptConfirmationButton.onClick.RemoveAllListeners();
            }
            if (cancelConfirmationButton != null)
            {
                cancelConfirmationButton.onClick.RemoveAllListeners();
            }
            if (acceptResourcesButton != null)
            {
                acceptResourcesButton.onClick.RemoveAllListeners();
            }
            if (cancelResourcesButton != null)
            {
                cancelResourcesButton.onClick.RemoveAllListeners();
            }
            if (acceptAlertButton != null)
            {
                acceptAlertButton.onClick.RemoveAllListeners();
            }
        }
    }
}
