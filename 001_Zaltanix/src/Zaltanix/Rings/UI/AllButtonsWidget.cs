/*
 * Fills a fixed, inspector-set list of button widgets in one of two modes. In the default mode
 * each button gets a localized label for its configured function, and clicks return to the data's
 * callback as that function. In the custom mode the supplied button data is handed out in order
 * and leftover buttons are disabled. Blocking and unblocking are passed on to every button.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Core.Game.AssetsProviders;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    /// <summary>
    /// The constructor chosen sets the mode: callback mode leaves buttonsData null, and custom mode
    /// leaves buttonCallback null.
    /// </summary>
    public class AllButtonsWidgetData : BaseWidgetData
    {
        public bool usingCustomData;
        public Action<ConfigUI.GAME_MENU_BUTTON_FUNCIONS> buttonCallback;
        public List<ButtonWidgetData> buttonsData;
        public IAssetProvider assetProvider;

        public AllButtonsWidgetData(IAssetProvider _assetProvider, Action<ConfigUI.GAME_MENU_BUTTON_FUNCIONS> _buttonCallback)
        {
            usingCustomData = false;
            buttonCallback = _buttonCallback;
            assetProvider = _assetProvider;
            buttonsData = null;
        }

        public AllButtonsWidgetData(List<ButtonWidgetData> _buttonsData, IAssetProvider _assetProvider)
        {
            usingCustomData = true;
            buttonsData = _buttonsData;
            assetProvider = _assetProvider;
            buttonCallback = null;
        }
    }

    public class AllButtonsWidget : BaseWidget
    {
        private AllButtonsWidgetData data
        {
            get { return (AllButtonsWidgetData) baseData; }
            set { baseData = value; }
        }

        /// <summary>
        /// Serializable so each button can be paired with its function in the inspector.
        /// </summary>
        [Serializable]
        public struct ButtonWithFunction
        {
            public ButtonWidget button;
            public ParticleSystem particleMore;
            public ConfigUI.GAME_MENU_BUTTON_FUNCIONS function;
        }

        public List<ButtonWithFunction> buttonWidgets;
        public string loadedId;

        /// <summary>
        /// Refresh runs right after the base stores the data, so the buttons are filled as soon as
        /// the widget is initialized.
        /// </summary>
        public override void Initialize(BaseWidgetData _data)
        {
            base.Initialize(_data);
            Refresh();
        }

        public override void FreeResources()
        {
            base.FreeResources();
        }

        public override void Refresh()
        {
            if (data.usingCustomData)
            {
                RefreshCustomData();
                return;
            }

            foreach (var buttonWidget in buttonWidgets)
            {
                // The label comes from the function's localization key in the builder sheet, and
                // the icons are left null.
                var text = LanguageWrapper.Get(ConfigLanguage.GetButtonFunctionLocalization(buttonWidget.function), LanguageSheetType.BUILDER);
                var widgetDataToSend = new ButtonWidgetData(null, null, text,
                    (int) buttonWidget.function,
                    OnButtonClickExecuted);

                // A function whose value is -1 marks a button with no action, so that button is
                // disabled and not initialized.
                if (widgetDataToSend.function == -1)
                {
                    buttonWidget.button.Disable();
                    continue;
                }
                buttonWidget.button.Initialize(widgetDataToSend);
                buttonWidget.button.Enable();
            }
        }

        /// <summary>
        /// The data is applied in list order. With 3 entries and 5 buttons, buttons 0 to 2 are
        /// filled and 3 and 4 are disabled. Extra entries beyond the button count are ignored, and
        /// a null list disables every button.
        /// </summary>
        private void RefreshCustomData()
        {
            int count = 0;
            if (data.buttonsData != null)
            {
                foreach (var buttonData in data.buttonsData)
                {
                    if (count < buttonWidgets.Count)
                    {
                        buttonWidgets[count].button.Initialize(buttonData);
                        buttonWidgets[count].button.Enable();
                        count++;
                    }
                }
            }

            for (int i = count; i < buttonWidgets.Count; i++)
            {
                buttonWidgets[i].button.Disable();
            }
        }

        /// <summary>
        /// Casts the int back to the enum. In custom mode the callback is null, so the click goes
        /// no further here.
        /// </summary>
        public void OnButtonClickExecuted(int _function)
        {
            ConfigUI.GAME_MENU_BUTTON_FUNCIONS function = (ConfigUI.GAME_MENU_BUTTON_FUNCIONS) _function;

            if (data.buttonCallback != null)
            {
                data.buttonCallback(function);
            }
        }

        protected override void BlockingWidget()
        {
            for (int i = 0; i < buttonWidgets.Count; i++)
            {
                buttonWidgets[i].button.BlockWidget();
            }
        }

        protected override void UnBlockingWidget()
        {
            for (int i = 0; i < buttonWidgets.Count; i++)
            {
                buttonWidgets[i].button.UnBlockWidget();
            }
        }
    }
}
