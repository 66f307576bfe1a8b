/*
 * Asks for a nickname and submits it through CallUserController; an empty entry shows a localized
 * error and sends no request. On success, or when the server reports that the user already has a
 * nick, it posts OnChangeNick, closes, and runs the callback given to Setup.
 */
using Zaltanix.Messaging;
using Zaltanix.Rings.Base;
using DoozyUI;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using zaltanix.coreserver.controllers;

namespace Zaltanix.Rings.UI
{
    public class LoginPopupUI : BasePopupUI
    {
        #region Attributes
        [Inject] private ICallUserController _callUserController;
        [Inject] private IMessageBus bus;  
        [SerializeField] TextMeshProUGUI errorLabel;
        [SerializeField] InputField inputField;
        private Action acceptCallback;
        #endregion

        #region Inicialization
        public override void Initialize()
        {
            base.Initialize();
            errorLabel.text = string.Empty;
        }

        /// <summary>
        /// Must be called before a change succeeds, because without a callback OnChangeNickOK does
        /// nothing and the popup stays open.
        /// </summary>
        public void Setup(Action OnAcceptCallback)
        {
            acceptCallback = OnAcceptCallback;
        }

        public void OnAcceptButton()
        {
            string _nick = inputField.text;
            if (string.IsNullOrEmpty(_nick))
            {
                errorLabel.text = LanguageWrapper.Get("NOT_CHANGE_NICK_EMPTY", LanguageSheetType.NOTIFICATIONS);
            }
            else
            {
                // The injected interface is cast to the concrete class, which throws if another
                // implementation is bound.
                CallUserController tmpConnection = (CallUserController)this._callUserController;
                tmpConnection.ChangeNick(_nick, OnChangeNickOK, OnChangeNickError);
            }
        }

        void OnChangeNickOK()
        {
            if (acceptCallback != null)
            {
                bus.Notify(new OnChangeNick());
                GoBackMenu();
                acceptCallback();
            }
        }

        /// <summary>
        /// Error codes other than the two handled here leave the label and the popup as they are.
        /// </summary>
        void OnChangeNickError(int errorNumber)
        {
            if (errorNumber == zaltanix.ErrorCodes.UsedOrInvalidNick)
            {
                errorLabel.text = LanguageWrapper.Get("NOT_CHANGE_NICK_ERROR_900", LanguageSheetType.NOTIFICATIONS);
            }
            else if (errorNumber == zaltanix.ErrorCodes.UserAlreadyHasNick)
            {
                OnChangeNickOK();
            }
        }
        #endregion
    }
}
