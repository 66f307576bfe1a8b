using System;

namespace Zaltanix.RPG.Stats
{
	// Wraps a stat and keeps its current value inside a bound: every change is cut at the bound before it reaches the stat.
	public abstract class StatLockerDecorator : IStat
	{
		protected IStat stat;

		protected StatLockerDecorator(IStat stat)
		{
			this.stat = stat;
		}

		public StatType Type
		{
			get { return stat.Type; }
		}

		public float GetBaseValue()
		{
			return stat.GetBaseValue();
		}

		public float GetCurrentValue()
		{
			return stat.GetCurrentValue();
		}

		public float ChangeValue(float baseAmount, float currentAmount)
		{
			float current = stat.GetCurrentValue();
			float locked = Lock(current + currentAmount, stat.GetBaseValue() + baseAmount);
			return stat.ChangeValue(baseAmount, locked - current);
		}

		public IObservable<float> SubscribeOnValueChange()
		{
			return stat.SubscribeOnValueChange();
		}

		public IDisposable Subscribe(IObserver<float> observer)
		{
			return stat.Subscribe(observer);
		}

		// The value the stat may take instead of value, its base value being baseValue.
		protected abstract float Lock(float value, float baseValue);
	}
}
