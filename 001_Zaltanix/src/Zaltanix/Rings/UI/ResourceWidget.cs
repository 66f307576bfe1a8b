/*
 * Displays one resource entry, either as an icon with an amount (optionally amount/max) or as a
 * text-only label, and forwards clicks to the callbacks in its ResourceWidgetData. Awake captures
 * the background and label colors set in the scene, so ShowAsEnabled can restore them after
 * ShowAsDisabled paints everything with the inactive color. Initialize runs Awake first if it has
 * not run, then wires the button, refreshes, restores the enabled colors and applies the data's
 * image scale. When the linked DoozyUI button has click animations on, the callbacks are delayed
 * by the animation's duration.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Zaltanix.ExtensionMethods;

namespace Zaltanix.Rings.UI
{
    public class ResourceWidget : BaseWidget
    {
        private Color currentBackgroundColor;
        private Color currentLabelColor;
        private ResourceWidgetData data { get { return (ResourceWidgetData)baseData; } set { baseData = value; } }

        public Image background;
        public Image image;
        public TMP_Text amountLabel;
        public TMP_Text onlyTextLabel;
        public Button button;
        public DoozyUI.UIButton uiButton;
        public System.Collections.Generic.List<TMP_Text> moreTexts;

        public bool dontShowMaxValue;

        /// <summary>
        /// Ensures the colors are captured only once. Capturing again after ShowAsDisabled would
        /// record the inactive color as the original.
        /// </summary>
        bool executedAwake;

        public void Awake()
        {
            if (!executedAwake)
            {
                executedAwake = true;
                if (background != null)
                {
                    currentBackgroundColor = background.color;
                }
                else
                {
                    // This fallback is stored but never painted, because ShowAsEnabled applies the
                    // background color only when a background exists.
                    currentBackgroundColor = ConfigUI.activeColor;
                }
                currentLabelColor = amountLabel.color;
            }
        }

        public override void Initialize(BaseWidgetData _data)
        {
            if (!executedAwake)
            {
                // Initialize may be called before Unity has run Awake, so the color capture
                // happens here in that case.
                Awake();
            }
            base.Initialize(_data);
            DoButton();
            Refresh();
            ShowAsEnabled();
            image.rectTransform.localScale = data.localImageScale;
        }

        private void DoButton()
        {
            if (button != null)
            {
                // Clearing the listeners first stops repeated Initialize calls from stacking
                // duplicate OnClickWidget handlers.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(OnClickWidget);
                if (uiButton != null)
                {
                    // This listener is added after OnClickWidget, so the widget's own handler runs
                    // first on each click.
                    button.onClick.AddListener(uiButton.ExecuteButtonClick);
                }
            }
        }

        public void OnClickWidget()
        {
            // Delays the callbacks by the DoozyUI click animation's duration so that the animation
            // can play first.
            if (uiButton != null && uiButton.AreOnClickAnimationsEnabled)
            {
                var time = uiButton.GetOnClickAnimationsDuration;
                LaunchFunction(time, ClickedWidget);
            }
            else
            {
                ClickedWidget();
            }
        }

        /// <summary>
        /// If both callbacks are set, both fire: first the plain Action, then the string callback
        /// with sFunction.
        /// </summary>
        private void ClickedWidget()
        {
            if (data.onClickCallback != null)
            {
                data.onClickCallback();
            }

            if (data.onClickStringCallback != null)
            {
                data.onClickStringCallback(data.sFunction);
            }
        }

        public virtual void ShowAsDisabled()
        {
            // The chained assignment gives the image and the amount label the same inactive color.
            image.color = amountLabel.color = ConfigUI.deactiveColor;
            if (onlyTextLabel != null)
            {
                onlyTextLabel.color = ConfigUI.deactiveColor;
            }
            if (background != null)
            {
                background.color = ConfigUI.deactiveColor;
            }
            if (moreTexts != null && moreTexts.Count > 0)
            {
                foreach (var item in moreTexts)
                {
                    item.color = ConfigUI.deactiveColor;
                }
            }
        }

        public virtual void ShowAsEnabled()
        {
            // The image always goes back to ConfigUI.activeColor, while the labels get the label
            // color captured in Awake.
            image.color = ConfigUI.activeColor;
            amountLabel.color = currentLabelColor;
            if (onlyTextLabel != null)
            {
                onlyTextLabel.color = currentLabelColor;
            }
            if (background != null)
            {
                background.color = currentBackgroundColor;
            }
            if (moreTexts != null && moreTexts.Count > 0)
            {
                foreach (var item in moreTexts)
                {
                    item.color = currentLabelColor;
                }
            }
        }

        public override void Refresh()
        {
            image.sprite = data.icon;
            // Hides the image when there is no icon, though the branches below can change this.
            image.gameObject.SetActive(data.icon != null);

            // Text mode with an onlyTextLabel shows only that label. Without one, the text goes
            // into amountLabel and the icon check above still decides whether the image shows.
            if (data.isText == true)
            {
                amountLabel.text = data.text;
                if (onlyTextLabel != null)
                {
                    onlyTextLabel.gameObject.SetActive(true);
                    amountLabel.gameObject.SetActive(false);
                    image.gameObject.SetActive(false);
                    onlyTextLabel.text = data.text;
                }
            }
            else
            {
                // For example, amount 5 and maxAmount 20 show the formatted 5/20 unless
                // dontShowMaxValue is set. A maxAmount of 0 shows the amount alone.
                amountLabel.text = data.amount.ToResource();
                if (data.maxAmount > 0 && !dontShowMaxValue)
                {
                    amountLabel.text += "/" + data.maxAmount.ToResource();
                }

                if (onlyTextLabel != null)
                {
                    onlyTextLabel.gameObject.SetActive(false);
                    amountLabel.gameObject.SetActive(true);
                    // When onlyTextLabel is assigned, amount mode shows the image even with a null
                    // icon, overriding the check above.
                    image.gameObject.SetActive(true);
                    onlyTextLabel.text = data.text;
                }
            }
        }

        public override void FreeResources()
        {
            base.FreeResources();
            // Restores the enabled colors so the widget does not keep the disabled look into its
            // next use.
            ShowAsEnabled();
        }

        protected override void BlockingWidget()
        {
        }

        protected override void UnBlockingWidget()
        {
        }

        /// <summary>
        /// Changes only the amount; the max and the text keep their earlier values.
        /// </summary>
        public void UpdateData(int _amount)
        {
            data.amount = _amount;
            Refresh();
        }
    }
}
