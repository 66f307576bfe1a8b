/*
 * A sliding on/off switch: the slider position and handle colour show the state, and each toggle
 * raises a bool event with the new value. Awake applies the inspector colours and the serialized
 * initial state instantly. OnClick tweens the slider to its max or min over SlideTime and flips
 * the state.
 */
using Zaltanix.Rings.UI;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

namespace Zaltanix.Rings.UI
{
	/// <summary>
	/// Serializable so that listeners can be assigned in the inspector.
	/// </summary>
	[Serializable]
	public class boolEvent : UnityEvent<bool> { }

	[RequireComponent(typeof(Button))]
	public class SwitchButon : MonoBehaviour {

		[SerializeField]
		private float SlideTime = 0.1f;

		[SerializeField]
		private Color backgroundColor;
		[SerializeField]
		private Color slideNotSelected;
		[SerializeField]
		private Color slideSelected;
		[SerializeField]
		private Color handleNotSelected;
		[SerializeField]
		private Color handleSelected;

		[SerializeField]
		private bool ChangeHandleColor = false;

		[SerializeField]
		private bool On;

		[SerializeField]
		private Slider slider = null;

		[SerializeField]
		private Image background = null;

		[SerializeField]
		private Image fillArea = null;

		[SerializeField]
		private Image handleArea = null;

		[SerializeField]
		private boolEvent onClick = null;

		private Button button;
		private void Awake()
		{
			background.color = backgroundColor;
			fillArea.color = slideSelected;
			button = GetComponent<Button>();
			SetOn(On);
		}

		/// <summary>
		/// Tweens toward the opposite state, then flips On and passes the new value to listeners,
		/// so they see the state after the click.
		/// </summary>
		public void OnClick()
		{
			if (!On)
			{
				slider.DOValue(slider.maxValue, SlideTime);
				handleArea.DOColor(handleSelected, SlideTime);
			}
			else
			{
				handleArea.DOColor(handleNotSelected, SlideTime);
				slider.DOValue(slider.minValue, SlideTime);
			}

			On = !On;

			if (onClick != null)
			{
				onClick.Invoke(On);
			}
		}

		/// <summary>
		/// Zero-duration tweens move the slider and recolour the handle at once. No event is
		/// raised, so setting the state from code does not notify listeners.
		/// </summary>
		public void SetOn(bool On)
		{
			if (On)
			{
				slider.DOValue(slider.maxValue, 0);
				handleArea.DOColor(handleSelected, 0);
			}
			else
			{
				slider.DOValue(slider.minValue, 0);
				handleArea.DOColor(handleNotSelected, 0);
			}
			this.On = On;
		}

		/// <summary>
		/// Only blocks clicks on the attached button; the shown state stays as it is.
		/// </summary>
		public void Enable(bool enable)
		{
			button.interactable = enable;
		}

        public void AddListener(UnityAction<bool> action)
        {
            onClick.AddListener(action);
        }

        internal void RemoveListener(UnityAction<bool> listener)
        {
            onClick.RemoveListener(listener);
        }

        internal void RemoveAllListeners()
        {
            onClick.RemoveAllListeners();
        }
    }
}
