/*
 * Data for the multi-purpose popup. Each constructor fixes one of three types (CONFIRMATION, ALERT
 * or RESOURCES) and fills the title, message, callbacks and button texts. Default texts come from
 * the BUILDER language sheet. MultiPopupUI chooses which button group to show by this type.
 */
using UnityEngine;
using zaltanix.corebase;

namespace Zaltanix.Rings.UI
{
    public class MultiPopupData : BasePopupData
    {
        public enum TYPE_POPUP
        {
            RESOURCES = 0,
            CONFIRMATION,
            ALERT,
            MAX
        }

        public TYPE_POPUP type;
        public string title;
        public string message;
        /// <summary>
        /// Resource pair shown in the popup's first resource widget, with a crafting icon.
        /// </summary>
        public string resourceID;
        public int amount;
        /// <summary>
        /// Resource pair shown in the result widget. It is set only by the RESOURCES constructor
        /// and stays null for the other types.
        /// </summary>
        public string resourceIDResult;
        public int amountResult;
        public string acceptText;
        public string cancelText;
        public System.Action acceptCallback;
        public System.Action cancelCallback;

        public MultiPopupData(string _title, string _message, System.Action _acceptCallback, System.Action _cancelCallback)
        {
            type = TYPE_POPUP.CONFIRMATION;
            title = _title;
            message = _message;
            resourceID = string.Empty;
            // Non-resource popups mark the amount as -1.
            amount = -1;
            acceptCallback = _acceptCallback;
            cancelCallback = _cancelCallback;
            acceptText = LanguageWrapper.Get("BU_POPUP_ACCEPT", LanguageSheetType.BUILDER);
            cancelText = LanguageWrapper.Get("BU_POPUP_CANCEL", LanguageSheetType.BUILDER);
        }

        public MultiPopupData(string _title, string _message, System.Action _acceptCallback, System.Action _cancelCallback, string _acceptText, string _cancelText)
        {
            type = TYPE_POPUP.CONFIRMATION;
            title = _title;
            message = _message;
            resourceID = string.Empty;
            amount = -1;
            acceptCallback = _acceptCallback;
            cancelCallback = _cancelCallback;
            acceptText = _acceptText;
            cancelText = _cancelText;
        }

        /// <summary>
        /// An alert has only an accept action. The cancel text is still filled, but cancelCallback
        /// is null.
        /// </summary>
        public MultiPopupData(string _title, string _message, System.Action _callback)
        {
            type = TYPE_POPUP.ALERT;
            title = _title;
            message = _message;
            resourceID = string.Empty;
            amount = -1;
            acceptCallback = _callback;
            cancelCallback = null;
            acceptText = LanguageWrapper.Get("BU_POPUP_ACCEPT", LanguageSheetType.BUILDER);
            cancelText = LanguageWrapper.Get("BU_POPUP_CANCEL", LanguageSheetType.BUILDER);
        }

        /// <summary>
        /// The result pair comes first and the other pair last; MenuProvider.EnableResourcePopup
        /// reorders its arguments to match.
        /// </summary>
        public MultiPopupData(string _resourceIDResult, int _amountResult, System.Action _acceptCallback, System.Action _cancelCallback, string _resourceID, int _amount)
        {
            type = TYPE_POPUP.RESOURCES;
            resourceID = _resourceID;
            amount = _amount;
            resourceIDResult = _resourceIDResult;
            amountResult = _amountResult;
            acceptCallback = _acceptCallback;
            cancelCallback = _cancelCallback;
            acceptText = LanguageWrapper.Get("BU_POPUP_ACCEPT", LanguageSheetType.BUILDER);
            cancelText = LanguageWrapper.Get("BU_POPUP_CANCEL", LanguageSheetType.BUILDER);
            // _resourceIDResult must be non-null, because ToUpper is called on it.
            var resultName = _amountResult + " " + LanguageWrapper.Get("BU_" + resourceIDResult.ToUpper(), LanguageSheetType.BUILDER);
            // The title and message come from the MESSAGES sheet, not from caller arguments.
            title = LanguageWrapper.Get("ME_CONFIRMATION_BUY_TITLE", LanguageSheetType.MESSAGES);
            message = string.Format(LanguageWrapper.Get("ME_CONFIRMATION_BUY_MSG", LanguageSheetType.MESSAGES), "...");
        }
    }
}
