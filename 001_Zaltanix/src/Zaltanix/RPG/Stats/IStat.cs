using System;

namespace Zaltanix.RPG.Stats
{
	// A stat pushes its current value to its subscribers each time it changes.
	public interface IStat : IObservable<float>
	{
		StatType Type { get; }

		float GetBaseValue();

		float GetCurrentValue();

		IObservable<float> SubscribeOnValueChange();

		// Changes the base and the current value; returns how much the current value really changed.
		float ChangeValue(float baseAmount, float currentAmount);
	}
}
