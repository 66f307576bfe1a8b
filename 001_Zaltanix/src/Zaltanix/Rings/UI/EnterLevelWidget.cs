/*
 * Sets up a level entry button of the chapter map, with its index, click callback and colour. It
 * shows or hides the entry together with its path line. A click plays the click sound and passes
 * the stored index to the callback. When the Doozy button's punch-scale animation is on, the click
 * goes through LaunchFunction, which delays only for a positive duration.
 */
using System;
using System.Collections;
using Zaltanix.Rings.Utils.Localization;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class EnterLevelWidget : MonoBehaviour
    {
        public Button button;

        /// <summary>
        /// Set in the inspector and read through IsLeft to tell on which side of the path this
        /// entry sits.
        /// </summary>
        [SerializeField]
        private bool leftPlaceholder = true;
        [SerializeField]
        private Image buttonColorImage;
        [SerializeField]
        private TextMeshProUGUI levelText;
        [SerializeField]
        private GameObject pathLineImage;
        private int index;
        private Action<int> onButtonClick;

        public DoozyUI.UIButton uiButton;

        public bool IsLeft()
        {
            return leftPlaceholder;
        }

        public void Setup(int index, Action<int> onButtonClick, Color color)
        {
            this.index = index;
            this.onButtonClick = onButtonClick;
            // The label shows the index counted from one, so index 0 reads as the localized level
            // word followed by " 1".
            levelText.text = LocalizationSystem.Localize("BU_CHAPTERMENU_LEVEL", LocalizationSystem.ECategory.BUILDER) + " " + (index + 1);
            this.gameObject.SetActive(true);
            if (pathLineImage != null)
            {
                pathLineImage.SetActive(true);
            }

            buttonColorImage.color = color;
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
            if (pathLineImage != null)
            {
                pathLineImage.SetActive(false);
            }
        }

        private void ExecuteClick()
        {
            if (onButtonClick != null)
            {
                onButtonClick(index);
            }
        }

        public void ExecuteButtonClick()
        {
            AudioCollection._instance.Play("ui_click");
            if (uiButton != null && uiButton.onClickAnimationSettings.punchScaleEnabled)
            {
                float duration = uiButton.onClickAnimationSettings.punchScaleDuration;
                // A zero delay makes LaunchFunction run the click at once, without a coroutine.
                LaunchFunction(0, ExecuteClick);
            }
            else
            {
                ExecuteClick();
            }
        }

        /// <summary>
        /// A positive duration waits on a coroutine, which needs an active GameObject; otherwise
        /// the function runs at once. A null function does nothing.
        /// </summary>
        protected void LaunchFunction(float _duration, Action _function)
        {
            if (_duration > 0)
            {
                StartCoroutine(LaunchFunctionRoutine(_duration, _function));
            }
            else
            {
                if (_function != null)
                {
                    _function();
                }
            }
        }

        private IEnumerator LaunchFunctionRoutine(float _duration, Action _function)
        {
            yield return new WaitForSeconds(_duration);
            if (_function != null)
            {
                _function();
            }
        }
    }
}
