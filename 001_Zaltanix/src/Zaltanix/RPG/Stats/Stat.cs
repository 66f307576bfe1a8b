using System;
using System.Collections.Generic;

namespace Zaltanix.RPG.Stats
{
	public class Stat : IStat
	{
		// Stands for a stat that is not there: it is worth 0 and ignores every change.
		public static readonly Stat NullStat = new Stat(StatType.NONE, 0);

		private StatType type;
		private float baseValue;
		private float currentValue;
		private List<IObserver<float>> observers = new List<IObserver<float>>();

		public Stat(StatType type, float baseValue)
		{
			this.type = type;
			this.baseValue = baseValue;
			currentValue = baseValue;
		}

		public StatType Type
		{
			get { return type; }
		}

		public float GetBaseValue()
		{
			return baseValue;
		}

		public float GetCurrentValue()
		{
			return currentValue;
		}

		public void AddModifier(StatModifier modifier)
		{
			modifier.ApplyTo(this);
		}

		public float ChangeValue(float baseAmount, float currentAmount)
		{
			if (this == NullStat)
			{
				return 0;
			}

			baseValue += baseAmount;
			currentValue += currentAmount;

			if (currentAmount != 0)
			{
				foreach (IObserver<float> observer in observers.ToArray())
				{
					observer.OnNext(currentValue);
				}
			}

			return currentAmount;
		}

		public IObservable<float> SubscribeOnValueChange()
		{
			return this;
		}

		public IDisposable Subscribe(IObserver<float> observer)
		{
			observers.Add(observer);
			return new Unsubscriber(observers, observer);
		}

		private class Unsubscriber : IDisposable
		{
			private List<IObserver<float>> observers;
			private IObserver<float> observer;

			public Unsubscriber(List<IObserver<float>> observers, IObserver<float> observer)
			{
				this.observers = observers;
				this.observer = observer;
			}

			public void Dispose()
			{
				observers.Remove(observer);
			}
		}
	}
}
