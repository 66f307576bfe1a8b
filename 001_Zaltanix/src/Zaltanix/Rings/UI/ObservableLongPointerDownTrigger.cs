using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
	// Tells how a press on its object ended: true once it was held for holdTime, false for a short press (the
	// Button's click when the object has one).
	public class ObservableLongPointerDownTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public float holdTime = 0.6f;

		private readonly List<IObserver<bool>> observers = new List<IObserver<bool>>();
		private Button button;
		private bool pressed;
		private bool fired;
		private float downTime;

		void Awake()
		{
			button = GetComponent<Button>();
			if (button != null)
				button.onClick.AddListener(OnClick);
		}

		public IObservable<bool> OnLongPointerDownAsObservable()
		{
			return new Observable(this);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			pressed = true;
			fired = false;
			downTime = Time.realtimeSinceStartup;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			pressed = false;
			if (!fired && button == null)
				Push(false);
		}

		void Update()
		{
			if (pressed && !fired && Time.realtimeSinceStartup - downTime >= holdTime)
			{
				fired = true;
				Push(true);
			}
		}

		private void OnClick()
		{
			if (!fired)
				Push(false);
			fired = false;
		}

		private void Push(bool longTap)
		{
			foreach (IObserver<bool> observer in observers.ToArray())
				observer.OnNext(longTap);
		}

		private class Observable : IObservable<bool>
		{
			private readonly ObservableLongPointerDownTrigger trigger;

			public Observable(ObservableLongPointerDownTrigger trigger)
			{
				this.trigger = trigger;
			}

			public IDisposable Subscribe(IObserver<bool> observer)
			{
				trigger.observers.Add(observer);
				return new Unsubscriber(() => trigger.observers.Remove(observer));
			}
		}

		private class Unsubscriber : IDisposable
		{
			private Action dispose;

			public Unsubscriber(Action dispose)
			{
				this.dispose = dispose;
			}

			public void Dispose()
			{
				if (dispose != null)
					dispose();
				dispose = null;
			}
		}
	}
}
